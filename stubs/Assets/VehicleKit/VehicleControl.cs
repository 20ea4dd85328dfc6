// Stand-in for the vehicle kit's VehicleControl (a car's drive state and dashboard values), written from the game's callers.
using UnityEngine;

public enum VehicleStatus { Player, AI, EmptyOff }

public enum PlayerCarStatus { Idle, OpenDoor, inCar, RollDoor, Sit, OutCar, CloseDoor }

public class VehicleControl : VehicleGauges {

	[System.Serializable]
	public class CarSounds {
		public AudioSource openDoor;
		public AudioSource closeDoor;
	}

	public VehicleStatus vehicleStatus = VehicleStatus.EmptyOff;
	public CarSounds carSounds = new CarSounds();
}

// what the dashboard shows, read from the vehicle's Rigidbody
public class VehicleGauges : MonoBehaviour {

	public int currentGear;
	public bool neutralGear = true;
	public float vehicleSpeed;
	public bool automaticGear = true;
	public float motorRPM;
	public float powerShift = 100f;

	void Update () {
		Rigidbody body = GetComponent<Rigidbody>();
		if(!body) return;
		vehicleSpeed = body.velocity.magnitude * 3.6f;
		neutralGear = vehicleSpeed < 1f;
		currentGear = transform.InverseTransformDirection(body.velocity).z < 0f ? 0 : Mathf.Min(1 + (int)(vehicleSpeed / 40f), 5);
		motorRPM = 1000f + vehicleSpeed % 40f / 40f * 5000f;
	}
}
