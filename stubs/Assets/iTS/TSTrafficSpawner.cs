// Stand-in for iTS traffic's TSTrafficSpawner (how many traffic cars the city keeps; the scene holds the cars), written from the game's callers.
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour {

	public int Amount;
}
