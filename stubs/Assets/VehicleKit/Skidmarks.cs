// Stand-in for the vehicle kit's Skidmarks (vehicles that leave skid marks; nothing is drawn), written from the game's callers.
using UnityEngine;
using System.Collections.Generic;

public class Skidmarks : MonoBehaviour {

	public List<GameObject> vehicles = new List<GameObject>();

	public void Take_vehicle (GameObject vehicle) {
		vehicles.Add(vehicle);
	}
}
