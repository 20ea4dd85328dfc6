/*
 * Inspector-set references for the minimap and big map: their cameras, map plane, player icon, and
 * the radar's tracked sources.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class MapUI {
	public Camera miniMapView;
	public Camera bigMapView;
	public Transform mapPlane;
	public GameObject playerIcon;
	public Image mini_map_black;
	public float radar_border_dist;
	[HideInInspector]
	public Transform radar_helper;
	public List<Radar_Source> radar_source = new List<Radar_Source>();
}
