using UnityEngine;

public class shop : MonoBehaviour {
	public GameObject panel_shop;
	[HideInInspector]
	public house house_scr;
	[HideInInspector]
	public bool player_enter;
	[HideInInspector]
	public int id_obj_enter;
	[HideInInspector]
	public int number_product;
}
