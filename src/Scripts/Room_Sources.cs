/*
 * Fills a room's label and icon, using a localized name when a key is set, and registers the room
 * with Room_customizer when button 1 is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Room_Sources : MonoBehaviour {
	public string name_room,key_localization;
	public Text text_name_room;
	public GameObject flor,panel_object;
	public Image icon_room;
	public Sprite sprite_room;
	public Type_apartment_room type_room=Type_apartment_room.bedroom;
	public Transform instance_place,camera_rot_place;
	// Use this for initialization
	void Start () {
		if(key_localization!=string.Empty)
		name_room=LanguageManager.Instance.GetTextValue(key_localization);
		text_name_room.text=name_room;
		icon_room.sprite=sprite_room;
	}
	public void Button_event (int id_button) {
		// Other button ids are ignored.
		if(id_button==1){
			Room_customizer.Add_Room_Sources(this);
		}
	}
}
