/*
 * UI references for one job card; Work_info_element.Show writes the level, progress and
 * not-received texts and the fill image, and the rest are frame and icons.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Work_info_source {
	public GameObject panels_father;
	public Outline fon_outline;
	public Image image_arrow;
	public Image image_work_icon;
	public Text text_work_name;
	public Text text_work_lvl;
	public Text text_work_progres;
	public Image image_cur_lvl;
	public Text text_not_received;
}
