/*
 * Shows or hides each sms entry's object from a PlayerPrefs status saved under its key: 0 hidden,
 * 1 newly shown with its `image_new` badge, 2 shown without the badge. Awake copies the inspector
 * arrays into static fields. The static methods that change or read a status therefore work only
 * after an instance has woken.
 */
using UnityEngine;

public class App_SMS : MonoBehaviour 
{
	public SMS[] sms;
	public GameObject[] go_new_sms_ident;
	/// <summary>
	/// Static copies filled by Initialization; all three static methods index these, so `id_sms`
	/// must be a valid index into `sms`.
	/// </summary>
	static SMS[] s_sms;
	static GameObject[] s_go_new_sms_ident;
	bool isInitialize;
	void OnEnable()
	{
		int get_pprefs_key = 0;
		for(int s = 0; s < sms.Length; s++)
		{
			get_pprefs_key = PlayerPrefs.GetInt(sms[s].pprefs_key);
			if(get_pprefs_key == 0)// status = disable
			{
				if(sms[s].gameObject.activeSelf)
					sms[s].gameObject.SetActive(false);
			}
			else
			if(get_pprefs_key == 1)// status = enable
			{
				if(!sms[s].gameObject.activeSelf)
					sms[s].gameObject.SetActive(true);
				if(!sms[s].image_new.gameObject.activeSelf)
					sms[s].image_new.gameObject.SetActive(true);
				// Status 1 is shown with the badge only once. Example: Active_SMS writes 1, the
				// next OnEnable shows the badge and writes 2, and the enable after that hides it.
				PlayerPrefs.SetInt(sms[s].pprefs_key,2);
			}
			else
			if(get_pprefs_key == 2)
			{
				if(!sms[s].gameObject.activeSelf)
					sms[s].gameObject.SetActive(true);
				if(sms[s].image_new.gameObject.activeSelf)
					sms[s].image_new.gameObject.SetActive(false);
			}
		}
		// The new-sms indicators are cleared whenever this object is enabled, and switched back on
		// by Active_SMS.
		for(int d = 0; d < go_new_sms_ident.Length; d++)
		{
			go_new_sms_ident[d].SetActive(false);
		}
	}
	void Awake()
	{
		if(!isInitialize)
			Initialization();
	}
	public void Initialization()
	{
		s_sms = sms;
		s_go_new_sms_ident = go_new_sms_ident;
		isInitialize = true;
	}
	public static void Active_SMS(int id_sms)
	{
		s_sms[id_sms].gameObject.SetActive(true);
		PlayerPrefs.SetInt(s_sms[id_sms].pprefs_key,1);
		for(int d = 0; d < s_go_new_sms_ident.Length; d++)
		{
			s_go_new_sms_ident[d].SetActive(true);
		}
	}
	public static void Deactive_SMS(int id_sms)
	{
		s_sms[id_sms].gameObject.SetActive(false);
		PlayerPrefs.SetInt(s_sms[id_sms].pprefs_key,0);
		for(int d = 0; d < s_go_new_sms_ident.Length; d++)
		{
			s_go_new_sms_ident[d].SetActive(false);
		}
	}
	public static int Check_sms_status(int id_sms)
	{
		// A key that was never written reads as 0, PlayerPrefs' default, which is the hidden
		// status.
		return PlayerPrefs.GetInt(s_sms[id_sms].pprefs_key);
	}
}
