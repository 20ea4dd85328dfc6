/*
 * Binds the key pprefs_key to a progress image and a value text.
 */
using UnityEngine.UI;

[System.Serializable]
public class Stats_info_source {
	public string pprefs_key;
	public Image image_progres;
	public Text text_value;
}
