/*
 * Runs a purchasable building marker whose ownership state (0 unowned, 1 owned) is stored in
 * PlayerPrefs under pprefs_key. Entering with the reaction tag buys the building for costs[0] when
 * unowned, or opens a sale panel when owned; that panel's Button_action with id 1 sells it back
 * for costs[1]. The state indexes sprites and costs to show the next action's price, and
 * EnDis_objects toggles the objects that exist only while owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pointer_Buy_room : MonoBehaviour {
	public int[] costs;
	public string reaction_tag;
	public string pprefs_key;
	public MeshRenderer m_render;
	public Sprite[] sprites;
	public Image image_buy;
	public Text text_buy;
	int state = 0;
	public Transform panel_sale;
	public Sprite sprite_this_build;
	public Image image_icon_sale;

	public Localization_module[] localization_module;
	public GameObject[] Enable_objects;
	public Radar_target scr_Radar_target;

	void Start(){
		// A missing key reads as 0. The state must stay 0 or 1, because it indexes sprites and
		// costs.
		state = PlayerPrefs.GetInt(pprefs_key);
		image_buy.sprite = sprites[state];
		text_buy.text = "$" + costs[state];
		image_icon_sale.sprite = sprite_this_build;

		for(int i = 0; i < localization_module.Length; i++){
			localization_module[i].Initialization();
		}

		// The sale label shows the building name and its resale price, for example name + "
		// ($500)" when costs[1] is 500.
		localization_module[1].text_target[0].text = localization_module[1].name + " ($" + costs[1] + ")";
		
		if(state == 0){
			EnDis_objects(false);
		}
		else{
			EnDis_objects(true);
		}
	}
	void OnTriggerEnter (Collider other) {
		if(other.gameObject.tag == "" + reaction_tag){
			if(state == 0){
				int curr_money = PlayerPrefs.GetInt("player_money");
				if(curr_money >= costs[0]){
					PlayerPrefs.SetInt("player_money",curr_money - costs[0]);
					// The marker mesh is hidden after buying and shown again by OnTriggerExit.
					m_render.gameObject.SetActive(false);
					state = 1;
					PlayerPrefs.SetInt(pprefs_key, state);
					image_buy.sprite = sprites[state];
					text_buy.text = "$" + costs[state];

					UI_element scr_UI_element = Camera.main.GetComponent<UI_element>();
					scr_UI_element.driving_licence_sources.name_buy_building = localization_module[1].name;
					scr_UI_element.driving_licence_sources.sprite_buy_building = sprite_this_build;
					scr_UI_element.Congratulation(5,0,0);
					EnDis_objects(true);
				}
				else{
					Camera.main.SendMessage("Not_enough_player_money");
				}
			}
			else{
				// The sale panel is borrowed into the HUD and reset to fill its new parent.
				// Button_action returns it under this object.
				panel_sale.SetParent(Camera.main.GetComponent<UI_element>().text_player_money.transform.parent);
				panel_sale.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
				panel_sale.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
				panel_sale.rotation = Quaternion.identity;
				panel_sale.localScale = new Vector3(1.015f,1.015f,1);

				panel_sale.gameObject.SetActive(true);
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if(!m_render.gameObject.activeSelf){
			m_render.gameObject.SetActive(true);
		}
	}
	public void Button_action(int id_button)
	{
		if(id_button == 1)
		{
			int curr_money = PlayerPrefs.GetInt("player_money");
			PlayerPrefs.SetInt("player_money",curr_money + costs[1]);
			state = 0;
			PlayerPrefs.SetInt(pprefs_key, state);
			image_buy.sprite = sprites[state];
			text_buy.text = "$" + costs[state];
			EnDis_objects(false);
		}
		panel_sale.gameObject.SetActive(false);
		panel_sale.SetParent(this.transform);
	}
	/// <summary>
	/// Disabling also puts the radar target back to its visible map state and stores map_status_10
	/// as 1.
	/// </summary>
	void EnDis_objects(bool isEnable){
		if(!isEnable){
			if(scr_Radar_target){
				scr_Radar_target.Hide(false);
				scr_Radar_target.radar_source.isInBorder = true;
				scr_Radar_target.map_status = 1;
				PlayerPrefs.SetInt("map_status_" + 10, 1);
			}
			
		}
		for(int i = 0; i < Enable_objects.Length; i++){
			Enable_objects[i].SetActive(isEnable);
		}
	}
}
