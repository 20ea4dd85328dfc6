/*
 * Registers its object as a radar target by messaging the main camera, and shows or hides the icon
 * as the object is enabled, disabled or destroyed. isAdded_to_radar guards registration, so
 * repeated add or remove calls send nothing. Hide and unhide messages go out only while the object
 * is registered.
 */
using UnityEngine;

public class Radar_target : MonoBehaviour {
	public Radar_Source radar_source;
	public bool isAddInStart;
	[HideInInspector]
	public bool isAdded_to_radar;
	[HideInInspector]
	public int map_status;
	void Awake () {
		radar_source.target=transform;
		if(isAddInStart){
			Add_Remove_Target(true);
		}
	}
	public void Add_Remove_Target (bool isAdd) {
		if(isAdd){
			if(!isAdded_to_radar){
				if(Camera.main){
					Camera.main.SendMessage("Add_Radar_Target", this);
				}
				isAdded_to_radar=true;
				// The icon keeps the object's x and z but is placed at height -255.
				radar_source.radar_icon.position=new Vector3(transform.position.x,-255,transform.position.z);
			}
		}else{
			if(isAdded_to_radar){
				if(Camera.main){
					Camera.main.SendMessage("Remove_Radar_Target", radar_source.id_radar);
				}
				isAdded_to_radar=false;
			}
		}
	}
	void OnEnable () {
		Enable();
	}
	void OnDestroy () {
		if(Camera.main){
			Add_Remove_Target(false);
		}
	}
	public void Enable () {
		if(isAdded_to_radar){
			Camera.main.SendMessage("Unhide_Radar_Target", radar_source.id_radar);
		}
	}
	public void Disable () {
		if(isAdded_to_radar){
			Camera.main.SendMessage("Hide_Radar_Target", radar_source.id_radar);
		}
		gameObject.SetActive(false);
	}
	public void Disable_non_deactive () {
		if(isAdded_to_radar){
			Camera.main.SendMessage("Hide_Radar_Target", radar_source.id_radar);
		}
	}
	public void Hide (bool isHide) {
		// Unhiding changes state only when map_status is 0. Hiding shows the icon half transparent
		// for status 0, and opaque and in-border otherwise.
		if(!isHide){
			if(map_status==0){
				radar_source.isInBorder=false;
			}
		}else{
			if(map_status==0){
				radar_source.radar_icon.GetComponent<SpriteRenderer>().enabled=true;
				radar_source.radar_icon.GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.5f);
				radar_source.isInBorder=false;
			}else{
				radar_source.radar_icon.GetComponent<SpriteRenderer>().enabled=true;
				radar_source.radar_icon.GetComponent<SpriteRenderer>().color=new Color(1,1,1,1);
				radar_source.isInBorder=true;
			}
		}
	}
}
