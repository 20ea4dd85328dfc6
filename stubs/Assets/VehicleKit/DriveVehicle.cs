// Stand-in for the vehicle kit's DriveVehicle (on the player: whether it may get into vehicles), written from the game's callers.
using UnityEngine;

public class DriveVehicle : MonoBehaviour {

	internal bool canDrive = true;

	public void CanDrive (bool value) {
		canDrive = value;
	}
}
