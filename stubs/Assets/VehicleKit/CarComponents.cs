// Stand-in for the vehicle kit's CarComponents (a car's doors, seats and points), written from the game's callers.
using UnityEngine;

public class CarComponents : MonoBehaviour {

	public Transform handleTrigger;
	public Transform handleTrigger_right;
	public Transform getIn_trigger;
	public Transform sitPoint;
	public Transform sitPoint_right;
	public Transform camera_get_in_left;
	public Transform[] path_points;
	public Material material_car;
	public bool driving;
}
