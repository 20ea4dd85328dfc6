/*
 * Inspector data for one radar-tracked transform: its icon sprite, sorting order and scale.
 */
using UnityEngine;

[System.Serializable]
public class Radar_Source {
	public Transform target;
	[HideInInspector]
	public Transform radar_icon;
	public bool isInBorder;
	[HideInInspector]
	public int id_radar;
	public Sprite sprite;
	public int sortingOrder;
	public Vector3 scale = Vector3.one;
}
