// Stand-in for the vehicle kit's GameControl (main camera: the player gets into and out of vehicles), written from the game's callers.
using UnityEngine;

public class GameControl : MonoBehaviour {

	// the player, standing at a vehicle's door trigger, gets in: as the driver by handleTrigger,
	// handleTrigger_right or a bike's side, as a passenger by a car's getIn_trigger (the host calls this)
	public bool GetInVehicle (Transform door) {
		PlayerCamera scr_PlayerCamera = GetComponent<PlayerCamera>();
		VehicleCamera scr_VehicleCamera = GetComponent<VehicleCamera>();
		Transform player = scr_PlayerCamera.target;
		DriveVehicle scr_DriveVehicle = player.GetComponent<DriveVehicle>();
		CarComponents car = door.GetComponentInParent<CarComponents>();
		BikeComponents bike = door.GetComponentInParent<BikeComponents>();
		if(scr_VehicleCamera.enabled || !door.gameObject.activeInHierarchy || !scr_DriveVehicle || !scr_DriveVehicle.enabled || !scr_DriveVehicle.canDrive || (!car && !bike))
			return false;

		bool isDriver = !car || door != car.getIn_trigger;
		Transform vehicle = car ? car.transform : bike.transform;
		Transform seat = !car ? vehicle : isDriver ? car.sitPoint : car.sitPoint_right;
		player.SetParent(seat);
		player.position = seat.position;
		player.rotation = seat.rotation;
		On_foot(player, false);
		Animator anim = player.GetComponent<Animator>();
		if(anim) {
			anim.SetBool(car ? "DriveCar" : "DriveBike", true);
			if(car) anim.SetFloat("CarStatus", 4f);
		}

		if(car) car.driving = isDriver;
		VehicleControl scr_VehicleControl = vehicle.GetComponent<VehicleControl>();
		if(scr_VehicleControl && isDriver) scr_VehicleControl.vehicleStatus = VehicleStatus.Player;
		GetComponent<GameUI>().isDriver = isDriver;
		scr_VehicleCamera.target = vehicle;
		scr_VehicleCamera.enabled = true;
		scr_PlayerCamera.enabled = false;
		return true;
	}

	public void GetOutVehicle () {
		PlayerCamera scr_PlayerCamera = GetComponent<PlayerCamera>();
		VehicleCamera scr_VehicleCamera = GetComponent<VehicleCamera>();
		Transform player = scr_PlayerCamera.target;
		Transform vehicle = scr_VehicleCamera.target;
		if(!scr_VehicleCamera.enabled || !vehicle) return;

		CarComponents car = vehicle.GetComponent<CarComponents>();
		BikeComponents bike = vehicle.GetComponent<BikeComponents>();
		Transform door = car ? ((player.parent == car.sitPoint_right && car.handleTrigger_right) ? car.handleTrigger_right : car.handleTrigger) : bike ? bike.handleTrigger : vehicle;
		player.SetParent(null);
		player.position = door.position;
		player.eulerAngles = new Vector3(0f, door.eulerAngles.y, 0f);
		On_foot(player, true);
		Animator anim = player.GetComponent<Animator>();
		if(anim) {
			anim.SetBool("DriveCar", false);
			anim.SetFloat("CarStatus", 0f);
			anim.SetBool("DriveBike", false);
			anim.SetFloat("BikeStatus", 0f);
			anim.Play("Grounded");
		}

		if(car) car.driving = false;
		VehicleControl scr_VehicleControl = vehicle.GetComponent<VehicleControl>();
		if(scr_VehicleControl && scr_VehicleControl.vehicleStatus == VehicleStatus.Player) scr_VehicleControl.vehicleStatus = VehicleStatus.EmptyOff;
		GetComponent<GameUI>().isDriver = false;
		scr_VehicleCamera.enabled = false;
		scr_PlayerCamera.enabled = true;
	}

	void On_foot (Transform player, bool active) {
		ThirdPersonUserControl scr_ThirdPersonUserControl = player.GetComponent<ThirdPersonUserControl>();
		if(scr_ThirdPersonUserControl) {
			scr_ThirdPersonUserControl.enabled = active;
			scr_ThirdPersonUserControl.isCanInput = active;
		}
		ThirdPersonCharacter scr_ThirdPersonCharacter = player.GetComponent<ThirdPersonCharacter>();
		if(scr_ThirdPersonCharacter) {
			scr_ThirdPersonCharacter.enabled = active;
			scr_ThirdPersonCharacter.isApplyRootMotion = false;
		}
		Rigidbody body = player.GetComponent<Rigidbody>();
		if(body) body.isKinematic = !active;
		CapsuleCollider capsule = player.GetComponent<CapsuleCollider>();
		if(capsule) capsule.enabled = active;
	}
}
