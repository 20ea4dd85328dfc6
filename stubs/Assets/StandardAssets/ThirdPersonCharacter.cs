// Stand-in for Standard Assets' ThirdPersonCharacter (turns and walks the player), written from the game's callers.
using UnityEngine;

public class ThirdPersonCharacter : MonoBehaviour {

	public bool isApplyRootMotion;
	public float m_MovingTurnSpeed = 360f;
	public float m_StationaryTurnSpeed = 180f;
	public float m_RunCycleLegOffset = 0.2f;
	public float m_MoveSpeedMultiplier = 1f;

	internal void Move (Vector3 move) {
		Animator anim = GetComponent<Animator>();
		if(anim) anim.SetFloat("Forward", move.magnitude);
		if(isApplyRootMotion || move == Vector3.zero) return;
		float turn_speed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, move.magnitude);
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(move), turn_speed * Time.deltaTime);
		// Moves the transform itself; the real class drives its Rigidbody by root motion.
		transform.position += move * 3f * m_MoveSpeedMultiplier * Time.deltaTime;
	}
}
