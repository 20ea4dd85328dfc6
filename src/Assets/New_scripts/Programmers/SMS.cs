/*
 * Fills the sender and message text fields with localized strings, looked up by their keys when
 * the component starts.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class SMS : MonoBehaviour {
	public string key_loc_sender, key_loc_sms;
	public Text text_sender, text_sms;
	public Image image_new;
	public string pprefs_key;

	void Start () 
	{
		text_sender.text = LanguageManager.Instance.GetTextValue (key_loc_sender);
		text_sms.text = LanguageManager.Instance.GetTextValue (key_loc_sms);
	}
}
