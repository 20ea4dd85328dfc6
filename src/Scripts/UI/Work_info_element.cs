/*
 * Fills one job's card. Show reads the level and experience saved under pprefs_key_job and writes
 * the level, progress text and fill bar into source.
 */
using UnityEngine;

[System.Serializable]
public class Work_info_element {
	public string name;
	public string name_localize_key;
	public string pprefs_key_job;
	public Sprite sprite_icon_work;
	public float experiense_start;
	public float experiense_multipler;
	[HideInInspector]
	public int cur_lvl;
	public Work_lvl_demands[] lvl_demands;
	public Work_info_source source;

	public void Show () {
		cur_lvl = PlayerPrefs.GetInt(pprefs_key_job + "lvl");
		float cur_exp = PlayerPrefs.GetFloat(pprefs_key_job + "exp");
		// The experience needed grows geometrically with level. For example, a start of 100 with a
		// multiplier of 1.5 at level 2 gives 225, so 90 experience shows "90/225" and fills 0.4.
		float exp_next_lvl = experiense_start;
		for (int i = 0; i < cur_lvl; i++) {
			exp_next_lvl *= experiense_multipler;
		}
		source.text_work_lvl.text = "LVL" + cur_lvl;
		source.text_work_progres.text = (int)cur_exp + "/" + (int)exp_next_lvl;
		source.image_cur_lvl.fillAmount = cur_exp / exp_next_lvl;
		// The not-received text shows only at level 0 with zero experience, and is skipped when
		// none is assigned.
		if (source.text_not_received) source.text_not_received.gameObject.SetActive(cur_lvl == 0 && cur_exp == 0);
	}
}
