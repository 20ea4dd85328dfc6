/*
 * Fills UI texts from SmartLocalization. The manager initializes each module, and each module
 * looks up its key, stores the result in name and writes it into every assigned Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SmartLocalization;

[Serializable]
public class Localization_manager
{
    public Localization_module[] translates;

	public Localization_manager(){}

    public void Initialization()
    {
        for (int i = 0; i < translates.Length;i++)
        {
            translates[i].Initialization();
        }
    }

}



[Serializable]
public class Localization_module
{
    public string name;

    public string key_localization;

    [Tooltip("Если указать то будет заменять текст при initialization")]
    public Text[] text_target;

    string[] langs = new string[2] { "en", "ru" };

	public Localization_module(){}

	public void Initialization()
	{
	    // With an empty key, name keeps its inspector value, and that value is written out
	    // instead.
	    if (key_localization != string.Empty)
	    {
	        name = LanguageManager.Instance.GetTextValue(key_localization);
	    }

	    for (int i = 0; i < text_target.Length; i++)
	    {
	        if (text_target[i])
	        {
	            text_target[i].text = name;
	        }
	    }
    }

    public void Load_language()
    {
        // The stored "language" preference indexes langs, so 0 selects "en" and 1 selects "ru";
        // any other stored value is outside the array.
        LanguageManager.Instance.ChangeLanguage(langs[PlayerPrefs.GetInt("language")]);
    }

}
