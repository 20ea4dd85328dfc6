/*
 * Component whose Start and Update methods are empty, adding no behaviour.
 */
using UnityEngine;

public class Objective : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
