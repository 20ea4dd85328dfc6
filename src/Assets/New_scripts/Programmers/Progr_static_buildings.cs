/*
 * Lists buildings whose state is read from PlayerPrefs and lets the player place a chosen one on
 * the map or remove it. Start fills in the localized labels once. OnEnable recolours every row
 * each time the panel opens. Chose_build records the pressed index and opens a confirmation panel,
 * and Enable_in_minimap passes id_in_map for that index to Map_manager and then closes the panel.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class Progr_static_buildings : MonoBehaviour {
	public GameObject[] checks;
	public Image[] icons, image_bg;
	public Color[] colors;
	public Sprite[] sprites;
	public Image image_icon_question;
	public Text text_icon_question, text_your_buildings;
	public int[] get_money, id_in_map;
	public Localization_manager[] localization_manager;
	public Localization_module[] localization_module;
	public string[] pprefs_keys;
	int prefs_state;
    public Map_manager scr_Map_manager;
	public GameObject panel_choise;
	int choice;
	string name_get_money, name_day, name_your_buildings;

	void Start () 
	{
		// The name is null only before the first Start, so the income line, for example prefix + "
		// 50/" + day word, is built once.
		if(name_get_money == null)
		{
			name_get_money   = LanguageManager.Instance.GetTextValue ("You_get_money");
			name_day         = LanguageManager.Instance.GetTextValue ("Day");
			name_your_buildings = LanguageManager.Instance.GetTextValue ("Your_buildings");
			text_your_buildings.text = name_your_buildings;

			for(int i=0;i<localization_manager.Length;i++)
			{
				localization_manager [i].translates [1].name    =  name_get_money +" "+get_money[i]+"/"+name_day;
				localization_manager [i].Initialization();
			}
			for(int i=0;i<localization_module.Length;i++)
			{
				localization_module [i].Initialization ();
			}
		}
	}

	void OnEnable () 
	{
		for(int i=0;i<localization_manager.Length;i++)
		{
			// Colours come in pairs indexed by state: icons use 0–1, texts use 2–3 and backgrounds
			// use 4–5. State 0 hides the check mark and shows the hint text.
			prefs_state = PlayerPrefs.GetInt (pprefs_keys[i]);
			icons [i].color = colors[prefs_state];
			localization_manager [i].translates [0].text_target[0].color = colors[2+prefs_state];
			localization_manager [i].translates [1].text_target[0].color = colors[2+prefs_state];
			checks [i].SetActive (prefs_state==0?false:true);
			localization_module [0].text_target[i].gameObject.SetActive (prefs_state==0?true:false);
			image_bg[i].color = colors[4+prefs_state];
		}
	}

	void OnDisable () 
	{
		if(panel_choise)
		{
			panel_choise.SetActive (false);
		}
	}

	public void Chose_build (int id_button) 
	{
		// Remembered so that Enable_in_minimap acts on the building chosen here.
		choice = id_button;
		panel_choise.SetActive (true);
		image_icon_question.sprite = sprites [id_button];
		text_icon_question.text = localization_manager [id_button].translates [0].name;
	}

	public void Enable_in_minimap (bool isActive) 
	{
		if(isActive)
		{
			scr_Map_manager.Place_in_border (id_in_map [choice]);
		}
		else
		{
			scr_Map_manager.UnPlace_in_border (id_in_map [choice]);
		}
		panel_choise.SetActive (false);
	}
}
