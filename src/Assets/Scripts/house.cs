/*
 * Lets the player buy furnishing objects for a house through a shop and shows the ones already
 * bought. Entering the trigger registers the house with the shop. A purchase starts
 * camerea_target, which shows a delivery from a fixed camera and reveals the hangar after 3.5 s.
 * When the hangar comes within 1 unit of Enter_Circle, Update marks the purchase done and
 * refreshes which objects are visible.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Describes one sellable item: its display name, the object shown in the house once bought, its
/// icon and its price.
/// </summary>
[System.Serializable]
public class product_info{
	[Header("Название продаваемого объекта")]
	public string name_product;
	[Header("Объекты в доме")]
	public GameObject house_product;
	[Header("Иконка покупаемого объекта")]
	public Sprite icon_product;
	[Header("Цена продаваемого объекта")]
	public int price_proguct;
	
}
public class house : MonoBehaviour {

	public int id_object;
	public Transform hangar;
	public Transform Enter_Circle;
	public Transform car_delivery;
	public Transform point_spawn_box;
	[HideInInspector]
	public Transform player;


	public product_info[] product ;

	private shop shop_scr;

	[HideInInspector]
	public bool player_buy;
	[HideInInspector]
	public string name_product_buy;//имя покупаемого объекта


	Camera Camera_main;
	Vector3 pos_hangar;
	void Start () {
		shop_scr = Camera.main.GetComponent<shop>();
		Camera_main = Camera.main;
		pos_hangar = this.hangar.position;
		
		for(int i = 0; i < this.product.Length; i++){
			// Each item's saved flag key is the house object's name, an underscore and the item
			// index, matching what product writes. For example, a house named House with item 2
			// uses House_2.
			if(PlayerPrefs.GetInt(""+name+"_"+i) == 1){
				product[i].house_product.SetActive(true);
			}else{
				product[i].house_product.SetActive(false);
			}
			
			
		}
		
	}
	
	
	void Update () {
		
		if(hangar.gameObject.activeInHierarchy){
			float hang_dist = Vector3.Distance(hangar.transform.position , Enter_Circle.transform.position);
			
			// Within 1 unit of the circle the delivery counts as arrived, and the hangar is
			// hidden.
			if(Mathf.Abs(hang_dist) < 1){
				player_buy = true;
				hangar.gameObject.SetActive(false);
			}
		}
		if(player_buy){
			
			for(int i = 0; i < this.product.Length; i++){
				if(PlayerPrefs.GetInt(""+name+"_"+i) == 1){
					product[i].house_product.SetActive(true);
				}else{
					product[i].house_product.SetActive(false);
				}
				
				
			}
			
			
			// After refreshing the items, sends Button_Down to the player, hides the circle and
			// moves the hangar back to its start position for the next delivery.
			player.SendMessage("Button_Down");
			
			Enter_Circle.gameObject.SetActive(false);
			player_buy = false;
			hangar.position = pos_hangar;
		}
		
		
		
	}
	/// <summary>
	/// Started by name from product.buy. The player camera stays disabled for 7 s while the fixed
	/// view from point_spawn_box shows the delivery.
	/// </summary>
	IEnumerator camerea_target(){
		car_delivery.gameObject.SetActive(true);
		shop_scr.panel_shop.SetActive(false);
		Camera_main.GetComponent<PlayerCamera>().enabled = false;
		Camera_main.transform.position = point_spawn_box.transform.position;
		Camera_main.transform.rotation = point_spawn_box.transform.rotation;
		StartCoroutine(active_hangar());
		
		Enter_Circle.gameObject.SetActive(true);
		yield return new WaitForSeconds(7);
		Camera_main.GetComponent<PlayerCamera>().enabled = true;
		car_delivery.gameObject.SetActive(false);
		
	}
	

	IEnumerator active_hangar(){
		yield return new WaitForSeconds(3.5f);
		hangar.gameObject.SetActive(true);
		
	}
	

	
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player"){
			player = col.transform;
			shop_scr.house_scr = this;
			shop_scr.player_enter = true;
			shop_scr.id_obj_enter = id_object;
			shop_scr.number_product = this.product.Length;
			
		}
		
	}
	
	/// <summary>
	/// Clears the shop's link to this house, but id_obj_enter still keeps this house's id.
	/// </summary>
	void OnTriggerExit(Collider col){
		if(col.tag == "Player"){
			shop_scr.house_scr = null;
			shop_scr.player_enter = false;
			shop_scr.id_obj_enter = id_object;
			shop_scr.number_product = 0;
		}
		
	}

	
}
