/*
 * Drives the options menu, which reads and writes three PlayerPrefs keys: "option_sound",
 * "language" and "option_traf_dencity". Start initializes the localization modules and copies the
 * stored values into the sound icon, the language label and the traffic slider. Each button
 * handler changes the stored value and refreshes its widget at once. Switching language also
 * re-initializes the localization modules held by the Main_Menu component on the main camera, so
 * that menu relabels as well. Traffic density is stored as a whole number from 5 to 40, while the
 * slider works in the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
	public Image image_sound;
	public GameObject panel_image_sound;

	[Space]
	public Text text_id_language;
	public Slider slider_traffic_dencity;

	[Space]
	public Localization_module[] localization_modules;

	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < localization_modules.Length; i++){localization_modules[i].Initialization();}
		int _option_sound = PlayerPrefs.GetInt("option_sound");
		// A sound value of 0 means off, and it is also what an unset key returns. Off dims the
		// icon to alpha 0.3 and shows the covering panel.
		if(_option_sound == 0) {image_sound.color = new Color(0, 0, 0, 0.3f); panel_image_sound.SetActive(true);}else{image_sound.color = new Color(0, 0, 0, 1); panel_image_sound.SetActive(false);}

		text_id_language.text = localization_modules[0].name;
		// InverseLerp maps the stored count onto the slider's 0 to 1 range. For example, 22 gives
		// (22-5)/35 ≈ 0.486, and an unset key's 0 clamps to 0.
		slider_traffic_dencity.value = Mathf.InverseLerp(5, 40, PlayerPrefs.GetInt("option_traf_dencity"));
	}

	public void Button_language()
	{
		int _language = PlayerPrefs.GetInt("language");
		// Only the values 0 and 1 are swapped; any other stored value is written back unchanged.
		if(_language == 0) _language = 1;
		else if(_language == 1) _language = 0;
		PlayerPrefs.SetInt("language", _language);

		// Load_language runs once, through the first module, before every module is
		// re-initialized.
		localization_modules[0].Load_language();
		for(int i = 0; i < localization_modules.Length; i++){localization_modules[i].Initialization();}

		Main_Menu Main_Menu_script = Camera.main.GetComponent<Main_Menu>();
		for(int j = 0; j < Main_Menu_script.localization_modules.Length; j++)
		{
			Main_Menu_script.localization_modules[j].Initialization();
		}

		text_id_language.text = localization_modules[0].name;
	}

	public void Button_Sounds()
	{
		int _option_sound = PlayerPrefs.GetInt("option_sound");
		if(_option_sound == 0) {_option_sound = 1;}else{_option_sound = 0;}
		PlayerPrefs.SetInt("option_sound", _option_sound);
		if(_option_sound == 0) {image_sound.color = new Color(0, 0, 0, 0.3f); panel_image_sound.SetActive(true);}else{image_sound.color = new Color(0, 0, 0, 1); panel_image_sound.SetActive(false);}
	}

	public void Button_Trafic_dencity()
	{
		// Lerp followed by the int cast truncates, so a slider value of 0.5 gives 22.5, which is
		// stored as 22.
		PlayerPrefs.SetInt("option_traf_dencity", (int)Mathf.Lerp(5, 40, slider_traffic_dencity.value));
	}
}
