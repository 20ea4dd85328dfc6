// Stand-in for Standard Assets' AICharacterControl (walks a character to its target), written from the game's callers.
using UnityEngine;

public class AICharacterControl : MonoBehaviour {

	public Transform target;

	void Update () {
		if(!target) return;
		Vector3 to_target = target.position - transform.position;
		to_target.y = 0f;
		if(to_target.magnitude < 0.5f) return;
		transform.rotation = Quaternion.LookRotation(to_target);
		transform.position = Vector3.MoveTowards(transform.position, transform.position + to_target, 1.5f * Time.deltaTime);
	}
}
