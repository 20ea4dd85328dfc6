// Stand-in for the vehicle kit's VehicleCamera (main camera, in a vehicle), written from the game's callers.
using UnityEngine;

public class VehicleCamera : MonoBehaviour {

	public Transform target;

	GameUI scr_GameUI;

	void LateUpdate () {
		if(!target) return;
		transform.position = target.position - target.forward * 6f + Vector3.up * 2.5f;
		transform.LookAt(target.position + Vector3.up);

		if(!scr_GameUI) scr_GameUI = GetComponent<GameUI>();
		if(scr_GameUI && scr_GameUI.isDriver && (target.GetComponent<VehicleControl>() || target.GetComponent<BikeControl>()))
			scr_GameUI.ShowVehicleUI();
	}
}
