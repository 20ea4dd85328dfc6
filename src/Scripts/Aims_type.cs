/*
 * Serializable inspector data grouping aims, each with text, sprite, localization key and mood
 * bonus.
 */
using UnityEngine;

[System.Serializable]
public class Aims_type {
	public string insp_name;
	public Aim[] aims;
}
[System.Serializable]
public class Aim {
	public string description;
	public Sprite sprite;
	[Range(0,1)]public float add_mood_value;
	public string key_localization;
}
