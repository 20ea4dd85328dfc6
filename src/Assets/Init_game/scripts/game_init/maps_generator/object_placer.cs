/*
 * Moves each configured object to one of its recorded local poses, chosen at random, one group per
 * timer tick, and disables itself after the last group. Generate_positions records poses from the
 * temp_obj copies, keeps the first copy as target_obj and destroys the others; ReGenerate_Objects
 * recreates copies from those poses and clears them. Update walks obj_place in order, waiting
 * add_time between groups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class object_placer : MonoBehaviour 
{
	/// <summary>
	/// One object and its candidate local poses; place is filled by Generate_positions.
	/// </summary>
	[Serializable]
	public class Object_place
	{
		public string name;
		[HideInInspector]
		public Transform target_obj;
		public Transform[] temp_obj;
		[HideInInspector]
		public List<Place> place = new List<Place>();
	}
	[Serializable]
	public class Place
	{
		public Vector3 position;
		public Quaternion rotation;
	}
	float timer;
	float add_time;
	int id_obj_gen;
	public List<Object_place> obj_place;

	void Start () 
	{
		timer = Time.time;
		// Drawn once, so every step waits the same delay of 1 to 2.5 seconds.
		add_time = UnityEngine.Random.Range (1.0f, 2.5f);
	}
	
	void Update () 
	{
		// Example with three groups: groups 0, 1 and 2 are placed on successive ticks, and the
		// component disables itself right after group 2.
		if (timer < Time.time) {
			timer = Time.time + add_time;
			Action_place (id_obj_gen);
			if (id_obj_gen < obj_place.Count-1) {
				id_obj_gen++;
			} else {
				this.enabled = false;
			}
		}
	}
	void Action_place(int id_obj)
	{
		// The integer Range excludes its maximum, giving an index from 0 to Count-1.
		int id_rand = UnityEngine.Random.Range (0, obj_place[id_obj].place.Count);
		obj_place [id_obj].target_obj.localPosition = obj_place[id_obj].place[id_rand].position;
		obj_place [id_obj].target_obj.localRotation = obj_place[id_obj].place[id_rand].rotation;
	}

	[ContextMenu("Generate_positions")]
	public void Generate_positions()
	{
		for (int i = 0; i < obj_place.Count; i++) {
			for (int i2 = 0; i2 < obj_place [i].temp_obj.Length; i2++) {

				obj_place [i].place.Add (new Place ());
				// Local values, so poses are relative to the parent of the copy.
				obj_place [i].place [obj_place [i].place.Count - 1].position = obj_place [i].temp_obj [i2].localPosition;
				obj_place [i].place [obj_place [i].place.Count - 1].rotation = obj_place [i].temp_obj [i2].localRotation;
				if (i2 == 0) {
					obj_place [i].target_obj = obj_place [i].temp_obj [i2];
				} else {
					DestroyImmediate (obj_place [i].temp_obj [i2].gameObject);
				}
			}
		}
	}
	[ContextMenu("ReGenerate_Objects")]
	public void ReGenerate_Objects()
	{
		for (int i = 0; i < obj_place.Count; i++) {
			for (int i2 = 1; i2 < obj_place [i].place.Count; i2++) {
				// Each clone copies target_obj's current pose before it moves on. Starting from
				// pose p0 with poses p0, p1, p2: clones end at p0 and p1, and target_obj ends at
				// p2.
				obj_place [i].temp_obj [i2] = Instantiate (obj_place [i].target_obj, obj_place [i].target_obj.parent);

				obj_place [i].target_obj.localPosition = obj_place [i].place [i2].position;
				obj_place [i].target_obj.localRotation = obj_place [i].place [i2].rotation;
			}
			obj_place [i].place = new List<Place> ();
		}
	}
}
