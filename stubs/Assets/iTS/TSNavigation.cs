// Stand-in for iTS traffic's TSNavigation (a car's or walker's waypoints; the next one is taken when the current one is reached), written from the game's callers.
using UnityEngine;

public class TSNavigation : MonoBehaviour {

	[System.Serializable]
	public class Waypoint {
		public Vector3 point;
	}

	public Waypoint[] waypoints;
	public int currentWaypoint;

	void Update () {
		if(waypoints == null || waypoints.Length == 0) return;
		Vector3 to_point = waypoints[currentWaypoint].point - transform.position;
		to_point.y = 0f;
		if(to_point.magnitude < 2f) currentWaypoint = (currentWaypoint + 1) % waypoints.Length;
	}
}
