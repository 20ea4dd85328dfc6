/*
 * Inspector-set texts and images for a job's requirement view: phone time, jobs, promotion with
 * its arrow sprites, two characteristics each with a bar and value, a licence, a job level, a
 * vehicle and two clothes items, plus the localization modules in the order the tooltip gives.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Work_info_source_demands {
	public Text text_time_mobile;
	public Text text_works;
	public Text text_promo_needed;
	public Image image_promo_up;
	public Sprite[] sprites_promo_up;
	public Text text_characteristic_needed;
	public Image image_char_line_needed;
	public Text text_characteristic_value_needed;
	public Text text_characteristic2_needed;
	public Image image_char2_line_needed;
	public Text text_characteristic2_value_needed;
	public Text text_licence_needed;
	public Image image_licence_needed;
	public Text text_work_lvl_needed;
	public Image image_work_lvl_needed;
	public Text text_vehicle_needed;
	public Image image_vehicle_needed;
	public Text text_clothes_needed;
	public Image image_clothes_needed;
	public Text text_clothes2_needed;
	public Image image_clothes2_needed;
	[Tooltip("0 - лицензия, 1 - транспорт, 2 - одежда, 3 - требования к повышению, 4 - работы")]
	public Localization_module[] localization_modules;
}
