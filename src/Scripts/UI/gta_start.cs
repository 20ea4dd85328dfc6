/*
 * Start_anim restarts animator state name_anim from its beginning.
 */
using UnityEngine;

public class gta_start : MonoBehaviour {
	public Animator anim;
	public string name_anim = "Start";

	public void Start_anim () {
		anim.Play(name_anim, -1, 0f);
	}
}
