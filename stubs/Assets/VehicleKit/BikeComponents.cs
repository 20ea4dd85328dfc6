// Stand-in for the vehicle kit's BikeComponents (a bike's sides to get on), written from the game's callers.
using UnityEngine;

public class BikeComponents : MonoBehaviour {

	public Transform handleTrigger;
	public Transform handleTriggerRight;
}
