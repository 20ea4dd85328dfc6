/*
 * Runs the main menu. On start it loads the language through the first localization module and
 * initializes every module. On the first launch only, it writes default settings and player stats
 * to PlayerPrefs. Button_enter then switches between the icons and options panels or loads scene
 * 1.
 */
using UnityEngine;

public class Main_Menu : MonoBehaviour 
{
	public Animator anim_start;
	public GameObject panel_icons;
	public GameObject panel_options;
	public Localization_module[] localization_modules;

	// Use this for initialization
	void Start () 
	{
		// Load_language is called only on element 0, and before any Initialization call, so the
		// array needs at least one element.
		localization_modules[0].Load_language();
		for(int i=0;i<localization_modules.Length;i++) localization_modules[i].Initialization();

		// GetInt returns 0 for a missing key, so this block runs on the first launch and is
		// skipped once the flag below is saved.
		if(PlayerPrefs.GetInt("First_start")==0)
		{
			//Внутренние параметры
			PlayerPrefs.SetInt("option_sound",1);
			PlayerPrefs.SetInt("option_traf_dencity",13);
			PlayerPrefs.SetFloat("Muscles",0.2f);
			PlayerPrefs.SetFloat("Fat",0.7f);
			PlayerPrefs.SetInt("pant0",1);
			PlayerPrefs.SetInt("shirt0",1);
			PlayerPrefs.SetFloat("amount_hungry",Random.Range(0.8f,0.96f));
			PlayerPrefs.SetFloat("amount_energy",Random.Range(0.98f,1.00f));
			PlayerPrefs.SetFloat("amount_mood",Random.Range(0.5f,0.82f));
			
			//Игровые параметры
			PlayerPrefs.SetInt("player_money",987987987);
			PlayerPrefs.SetFloat("time_world_h",7);
			PlayerPrefs.SetInt("map_status_"+0,1);
	
			PlayerPrefs.SetInt("First_start",1);
		}

	}


	public void Button_enter(int id_button)
	{
		// There is no return here, so the checks below still run in this call for id -1.
		if(id_button==(-1))	Application.LoadLevel(1);

		// Panel clicks are ignored while anim_start is enabled.
		if(!anim_start.enabled)
		{
			if(id_button==0)
			{
				// A second press of button 0, with the icons panel already shown, enables the
				// start animator, and that blocks later clicks.
				if(!panel_icons.activeSelf)
				{
					panel_options.gameObject.SetActive(false);
					panel_icons.gameObject.SetActive(true);
				}
				else anim_start.enabled=true;

			}
			if(id_button==1)
			{
				panel_options.gameObject.SetActive(true);
				panel_icons.gameObject.SetActive(false);

			}

		}

	}

}
