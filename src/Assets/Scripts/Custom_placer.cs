/*
 * At start, picks one entry of random_places at random and applies its position and Euler rotation
 * as the object's local transform.
 */
using System;
using UnityEngine;

[Serializable]
public class custom_place
{
	public Vector3 position;

	public Vector3 rotation;
}

public class Custom_placer : MonoBehaviour
{
	public custom_place[] random_places;

	private int random_value;

	private void Start()
	{
		// The integer Range excludes the max, so the index runs from 0 to Length-1.
		random_value = UnityEngine.Random.Range(0, random_places.Length);
		base.transform.localPosition = random_places[random_value].position;
		base.transform.localRotation = Quaternion.Euler(random_places[random_value].rotation);
	}
}
