using UnityEngine;

public class LookAtTargetController : MonoBehaviour
{
	public Transform Target; // IK target for look.

	public bool smooth = true; // extra smoot look on target.
	public float damping = 6.0f; // slera looking

	void LateUpdate()
	{
		if (Target != null) // looking on target
		{
			if (smooth)
			{
				Quaternion lookAtRotation = Quaternion.LookRotation(Target.position - transform.position);
				// Slerp factor is deltaTime * damping; at 60 fps with damping 6 each frame covers
				// 10% of the turn.
				transform.rotation = Quaternion.Slerp(transform.rotation, lookAtRotation, Time.deltaTime * damping);
			}
			else
			{
				transform.LookAt (Target);
			}
		}
	}
}
