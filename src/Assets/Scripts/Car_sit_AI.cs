/*
 * Moves an NPC into and out of a vehicle, one step at a time, with each step tied to an animation
 * clip. Sit_transition_right takes the seat and handle points from the given CarComponents and
 * starts the per-frame loop. Update then calls GetinCar while gettingOnCar is set. Each
 * ai_status++ advances to the next PlayerCarStatus value, so the flow depends on that enum's
 * declared order. Boarding pauses after RollDoor with the NPC seated. Out_Transition resumes from
 * Sit through the exit steps back to Idle, so it relies on fields that only Sit_transition_right
 * sets.
 */
using UnityEngine;

public class Car_sit_AI : MonoBehaviour {
	/// <summary>
	/// When false, once the door closes the NPC is moved to the car's main seat and handle points
	/// and the right-side flag is cleared, so the exit uses the main side.
	/// </summary>
	public bool isTaxi_passager = true;
	private PlayerCarStatus ai_status;
	private bool gettingOnCar;
	private Animator m_Animator;
	private CarComponents carComponents;

	private Transform handleTrigger;

	private Transform sitPoint;

	private VehicleControl m_VehicleControl;

	private void Start() {
		if (!m_Animator) {
			m_Animator = GetComponent<Animator>();
		}
	}

	private void Update() {
		if (gettingOnCar) {
			GetinCar();
		}
	}

	/// <summary>
	/// Arms the boarding sequence from Idle and stores the right-side targets that GetinCar moves
	/// toward.
	/// </summary>
	public void Sit_transition_right(CarComponents _carComponents) {
		if (!m_Animator) {
			m_Animator = GetComponent<Animator>();
		}
		gettingOnCar = true;
		m_Animator.SetBool("IsRight_side_Vehicle", true);
		ai_status = PlayerCarStatus.Idle;
		carComponents = _carComponents;
		m_VehicleControl = _carComponents.GetComponent<VehicleControl>();
		sitPoint = _carComponents.sitPoint_right;
		handleTrigger = _carComponents.handleTrigger_right;
	}

	/// <summary>
	/// Sets only the loop flag, so GetinCar continues from whatever ai_status was left at, which
	/// after boarding is Sit.
	/// </summary>
	public void Out_Transition() {
		gettingOnCar = true;
	}

	private void GetinCar() {
		switch (ai_status) {
			case PlayerCarStatus.Idle:
				// The collider stays off for the whole ride and is switched back on only in the
				// CloseDoor step.
				GetComponent<CapsuleCollider>().enabled = false;
				// Parenting to the car's sit point makes the NPC move with the car, even when the
				// right-side targets are used.
				base.transform.parent = carComponents.sitPoint.transform;
				// Moves at 3 units/s and turns at 250 deg/s. MoveTowards lands exactly on the
				// target, so the equality check below can pass.
				base.transform.position = Vector3.MoveTowards(base.transform.position, handleTrigger.position, Time.deltaTime * 3f);
				base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, handleTrigger.rotation, Time.deltaTime * 250f);
				if (base.transform.position == handleTrigger.position && base.transform.rotation == handleTrigger.rotation) {
					m_Animator.ForceStateNormalizedTime(0f);
					m_Animator.SetFloat("CarStatus", 1f);
					m_Animator.SetBool("DriveCar", true);
					if (m_Animator.GetBool("IsRight_side_Vehicle")) {
						m_Animator.Play("Drive Car Right", 0);
					}
					else {
						m_Animator.Play("Drive Car", 0);
					}

					m_VehicleControl.carSounds.openDoor.Play();
					ai_status++;
				}
				break;
			case PlayerCarStatus.OpenDoor:
				// Waits until the current clip reaches the end of one loop (normalized time 1)
				// before moving to the next animation stage.
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					m_Animator.SetFloat("CarStatus", 2f);
					m_Animator.ForceStateNormalizedTime(0f);
					ai_status++;
				}
				break;
			case PlayerCarStatus.inCar:
				// Reset on every frame of this step, not just once.
				carComponents.driving = false;
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					m_Animator.SetFloat("CarStatus", 3f);
					m_Animator.ForceStateNormalizedTime(0f);
					ai_status++;
				}
				else if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f) {
					base.transform.position = Vector3.MoveTowards(base.transform.position, sitPoint.position, Time.deltaTime * 3f);
					base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, sitPoint.rotation, Time.deltaTime * 250f);
				}
				else {
					base.transform.localRotation = Quaternion.RotateTowards(base.transform.localRotation, Quaternion.Euler(0f, 0f, 0f), Time.deltaTime * 500f);
				}
				break;
			case PlayerCarStatus.RollDoor:
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					if (!isTaxi_passager) {
						m_Animator.SetBool("IsRight_side_Vehicle", false);
						sitPoint = carComponents.sitPoint;
						handleTrigger = carComponents.handleTrigger;
						base.transform.position = sitPoint.position;
						base.transform.rotation = sitPoint.rotation;
					}
					m_Animator.SetFloat("CarStatus", 4f);
					m_Animator.ForceStateNormalizedTime(0f);
					m_VehicleControl.carSounds.closeDoor.Play();
					// Stops the per-frame loop while the NPC is seated; ai_status is left at Sit
					// for Out_Transition.
					gettingOnCar = false;
					ai_status++;
				}
				break;
			case PlayerCarStatus.Sit:
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					m_Animator.ForceStateNormalizedTime(0f);
					m_Animator.SetFloat("CarStatus", 5f);
					m_VehicleControl.carSounds.openDoor.Play();
					ai_status++;
				}
				break;
			case PlayerCarStatus.OutCar:
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
					m_Animator.SetFloat("CarStatus", 6f);
					m_Animator.ForceStateNormalizedTime(0f);
					ai_status++;
				}
				else if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f) {
					base.transform.position = Vector3.MoveTowards(base.transform.position, handleTrigger.position, Time.deltaTime * 3f);
					base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, handleTrigger.rotation, Time.deltaTime * 250f);
				}
				break;
			case PlayerCarStatus.CloseDoor:
				// At half of the close-door clip the NPC is unparented and restored, then the loop
				// stops at Idle.
				if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f) {
					gettingOnCar = false;
					base.transform.parent = null;
					m_VehicleControl.carSounds.closeDoor.Play();
					// Keeps only the yaw so the NPC stands upright after leaving a tilted car.
					base.transform.eulerAngles = new Vector3(0f, base.transform.eulerAngles.y, 0f);
					ai_status = PlayerCarStatus.Idle;
					m_Animator.SetBool("DriveCar", false);
					GetComponent<CapsuleCollider>().enabled = true;
				}
				else if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2f) {
					m_Animator.SetBool("DriveCar", false);
				}
				break;
		}
	}
}
