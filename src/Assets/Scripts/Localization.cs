/*
 * Sets the interface language at startup from the saved language index, 0 for en and 1 for ru, and
 * lets the UI switch and save it.
 */
using UnityEngine;

public class Localization : MonoBehaviour {
	private int language;
	public string[] langs ={"en","ru"};
	public static string[] text_menu_button;
	[Header("---- Only for TEST ---")]
	public bool isRu;
	public bool isEn;
	void Awake () {
		// In the Windows editor, the isRu and isEn flags override the saved choice, and isRu wins
		// if both are set.
		if(Application.platform == RuntimePlatform.WindowsEditor){
			
			if(isRu){
				PlayerPrefs.SetInt("language",1);
				
			}else if(isEn){
				PlayerPrefs.SetInt("language",0);
			}
		}
		
		
		text_menu_button = new string[2];

		// A key that was never saved reads as 0, so the first run starts in English.
		language = PlayerPrefs.GetInt("language");
		
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(langs[language]);
		
	}
	
	public void change_lang(int lang){
		SmartLocalization.LanguageManager.Instance.ChangeLanguage(langs[lang]);
		PlayerPrefs.SetInt("language",lang);
	}
	


}
