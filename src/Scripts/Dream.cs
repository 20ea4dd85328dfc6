/*
 * Tracks the player's current dream, a saved index into an array of goals that each have a money
 * cost, and shows it in the UI. Start reads the index and fills the text and image. Update
 * compares saved money against the cost each frame; once it is reached, Switch_money_dream
 * advances and saves the index, resets mood, shows a congratulation and calls Start again to
 * refresh or hide the panels. Money is compared but not deducted here.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[System.Serializable]
public class Dream_manager {
	public int cur_id_dream;
	public Image image_dream;
	public Text text_description;
	public Dream[] dreams;
	[HideInInspector]public Objectives_manager scr_base_Objectives_manager;

	public void Start () {
		cur_id_dream=PlayerPrefs.GetInt("id_dream");
		if(cur_id_dream<dreams.Length){
			// A cost of 500 shows the localized text followed by " 500$"; a cost of zero or less
			// adds nothing.
			text_description.text=LanguageManager.Instance.GetTextValue(dreams[cur_id_dream].localization.key_localization)+(dreams[cur_id_dream].cost>0?" "+dreams[cur_id_dream].cost+"$":string.Empty);
			image_dream.sprite=dreams[cur_id_dream].sprite;
		}else{
			text_description.transform.parent.parent.gameObject.SetActive(false);
			image_dream.transform.parent.gameObject.SetActive(false);
		}
	}

	public void Update () {
		if(cur_id_dream<dreams.Length && PlayerPrefs.GetInt("player_money")>=dreams[cur_id_dream].cost){
			Switch_money_dream();
		}
	}

	public void Switch_money_dream () {
		cur_id_dream++;
		PlayerPrefs.SetInt("id_dream",cur_id_dream);
		// The congratulation shows the dream just reached, at index minus one, and
		// scr_base_Objectives_manager must be set before this runs.
		if(cur_id_dream<=dreams.Length){
			scr_base_Objectives_manager.needs.amount_mood=1f;
			UI_element user_interface=Camera.main.GetComponent<UI_element>();
			user_interface.driving_licence_sources.name_buy_building=LanguageManager.Instance.GetTextValue("dream_congratulation");
			user_interface.driving_licence_sources.sprite_buy_building=dreams[cur_id_dream-1].sprite;
			user_interface.Congratulation(6,0,0);
		}
		Start();
	}
}
[System.Serializable]
public class Dream {
	public string name;
	public Localization_module localization;
	public Sprite sprite;
	public int cost;
}
