/*
 * Each requirement is a bool followed by its own data: two characteristics with a key, a name and
 * a needed amount, a licence with a sprite, a level in another job, a vehicle name, and two
 * clothes items with a key, description and name.
 */
using UnityEngine;

// Требования для перехода на следующий уровень работы
[System.Serializable]
public class Work_lvl_demands {
	public bool b_char;
	public string pPrefs_key_char;
	public string lk_name_char;
	public float f_need_char;

	public bool b_char2;
	public string pPrefs_key_char2;
	public string lk_name_char2;
	public float f_need_char2;

	public bool b_licence;
	public string pPrefs_key_licencies;
	public string name_licence;
	public Sprite sprite_licencies;

	public bool b_work_lvl;
	public string pPrefs_key_work;
	public string name_work;
	public int need_work_lvl;
	public Sprite sprite_work;

	public bool b_vehicle;
	public string name_vehicle;

	public bool b_clothes;
	public string pPrefs_key_clothes;
	public string descrc_closes;
	public string name_clothes;

	public bool b_clothes2;
	public string pPrefs_key_clothes2;
	public string descrc_closes2;
	public string name_clothes2;
}
