/*
 * Groups the UI roots that the game shows and hides: on-foot and vehicle controls, tachometer,
 * both maps, aim descriptions, each phone screen, and the animator for the phone icons.
 */
using UnityEngine;

[System.Serializable]
public class Panels {
	public GameObject playerControl;
	public GameObject vehicleControl;
	public GameObject button_get_in_vehicle;
	public GameObject tachometer;
	public GameObject miniMap;
	public GameObject bigMap;
	public GameObject aim_descriptions;
	public Animator phone_icons;
	public GameObject phone_loop_load;
	public GameObject phone_map;
	public GameObject phone_driving_licencies;
	public GameObject phone_works;
	public GameObject phone_stats;
	public GameObject phone_buildings;
	public GameObject phone_sms;
	public GameObject phone_bank;
}
