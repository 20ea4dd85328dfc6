// Stand-in for iTS traffic's TSTrafficAI (steers a traffic car toward its TSNavigation's current waypoint each physics step), written from the game's callers.
using UnityEngine;

public class TSTrafficAI : MonoBehaviour {

	public delegate void UpdateAI (float steering, float brake, float throttle, bool isUpSideDown);
	public delegate void CarSpeed (out float carSpeed);

	public event UpdateAI OnUpdateAI;
	public event CarSpeed UpdateCarSpeed;

	TSNavigation navigation;

	void FixedUpdate () {
		if(!navigation) navigation = GetComponent<TSNavigation>();
		if(OnUpdateAI == null || !navigation || !navigation.enabled || navigation.waypoints == null || navigation.waypoints.Length == 0) return;
		float speed = 0f;
		if(UpdateCarSpeed != null) UpdateCarSpeed(out speed);
		Vector3 local_point = transform.InverseTransformPoint(navigation.waypoints[navigation.currentWaypoint].point);
		float steering = Mathf.Clamp(Mathf.Atan2(local_point.x, local_point.z) * Mathf.Rad2Deg / 40f, -1f, 1f);
		float throttle = speed < 10f ? 1f : 0f;
		OnUpdateAI(steering, 0f, throttle, transform.up.y < 0f);
	}
}
