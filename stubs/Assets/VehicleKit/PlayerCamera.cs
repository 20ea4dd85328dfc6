// Stand-in for the vehicle kit's PlayerCamera (main camera, on foot), written from the game's callers.
using UnityEngine;

public class PlayerCamera : MonoBehaviour {

	public Transform target;

	float angle_y;
	float angle_x = 20f;
	float distance = 4f;

	void Start () {
		Look_camera_forward();
	}

	void LateUpdate () {
		if(!target) return;
		transform.rotation = Quaternion.Euler(angle_x, angle_y, 0f);
		transform.position = target.position + Vector3.up * 1.5f - transform.forward * distance;
	}

	public void Look_camera_forward () {
		if(target) angle_y = target.eulerAngles.y;
	}

	// angle around the player from its forward, angle from above, distance
	public void Look_camera (int angle_around, int angle_above, int dist) {
		angle_y = target.eulerAngles.y + angle_around;
		angle_x = angle_above;
		distance = dist;
	}

	public void Button_look_camera_forward (int id_button) {
		Look_camera_forward();
	}
}
