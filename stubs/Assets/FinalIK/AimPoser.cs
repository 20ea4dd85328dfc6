// Stand-in for FinalIK's AimPoser (picks the pose whose direction is nearest), written from the game's callers.
using UnityEngine;

public class AimPoser : MonoBehaviour {

	[System.Serializable]
	public class Pose {
		public int id_pose;
		public Vector3 direction;
	}

	public Pose[] poses;

	public Pose GetPose (Vector3 localDirection) {
		Pose nearest = null;
		foreach(Pose pose in poses)
			if(nearest == null || Vector3.Angle(pose.direction, localDirection) < Vector3.Angle(nearest.direction, localDirection)) nearest = pose;
		return nearest;
	}
}
