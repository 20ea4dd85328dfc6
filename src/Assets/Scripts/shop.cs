/*
 * Shows panel_shop while player_enter is set and rebuilds the product list from house_scr on each
 * entry; Update compares player_enter with player_enter_t, so this runs once per change, not every
 * frame.
 */
using UnityEngine;

public class shop : MonoBehaviour {
	public GameObject panel_shop;
	public Transform content_products;
	public product prefab_product;
	[HideInInspector]
	public house house_scr;
	[HideInInspector]
	public bool player_enter;
	[HideInInspector]
	public int id_obj_enter;
	[HideInInspector]
	public int number_product;
	private bool player_enter_t;

	void Update () {
		if(player_enter != player_enter_t){
			player_enter_t = player_enter;
			panel_shop.SetActive(player_enter);
			if(player_enter){
				for(int i = 0; i < content_products.childCount; i++){
					Destroy(content_products.GetChild(i).gameObject);
				}
				// house_scr.product must hold at least number_product entries; each product gets
				// its own index as id_obj.
				for(int i = 0; i < number_product; i++){
					product temp_product = Instantiate(prefab_product, content_products);
					temp_product.id_obj = i;
					temp_product.price_obj = house_scr.product[i].price_proguct;
					temp_product.house_scr = house_scr;
					temp_product.text_name.text = house_scr.product[i].name_product;
					temp_product.sptite_icon.sprite = house_scr.product[i].icon_product;
				}
			}
		}
	}
}
