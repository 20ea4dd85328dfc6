// Stand-in for Standard Assets' ThirdPersonUserControl (the player's walking input and strength), written from the game's callers.
using UnityEngine;

public class ThirdPersonUserControl : MonoBehaviour {

	public bool isCanInput = true;
	public float fatigue_value = 1f;
	public float move_multipler = 1f;

	void Update () {
		if(!isCanInput) return;
		Vector3 move = Vector3.ClampMagnitude(new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")), 1f);
		if(Camera.main) move = Quaternion.Euler(0f, Camera.main.transform.eulerAngles.y, 0f) * move;
		ThirdPersonCharacter scr_ThirdPersonCharacter = GetComponent<ThirdPersonCharacter>();
		// Jump and crouch are never passed, unlike Standard Assets, which reads both.
		if(scr_ThirdPersonCharacter && scr_ThirdPersonCharacter.enabled) scr_ThirdPersonCharacter.Move(move * move_multipler);
	}

	// fatigue left after resting: 0 is fully rested
	public void Restore_fatigue_value (float fatigue) {
		fatigue_value = 1f - fatigue;
	}

	public void Remove_fatigue_value (float value) {
		fatigue_value = Mathf.Max(fatigue_value - value, 0f);
	}
}
