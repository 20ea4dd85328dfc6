/*
 * Shows one shop item's price and buys it with the money saved in player_money.
 */
using UnityEngine;
using UnityEngine.UI;

public class product : MonoBehaviour {
	//Показать в UI название, цену, иконку
	public Text text_name;
	public Text text_price;
	public Image sptite_icon;
	public Button button_buy;
	
	[HideInInspector]
	public int id_obj;
	//Цена покупаемого транспорта
	[HideInInspector]
	public int price_obj;
	[HideInInspector]
	public house house_scr;
	
	void Start () {
	
		text_price.text = "$ " + price_obj;
	}
	void Update () {
	}
	/// <summary>
	/// Buys only if the balance covers the price. It then deducts the price, saves the flag that
	/// house reads as name_index, starts the house's delivery and moves Enter_Circle onto the
	/// bought object. If the balance is too low, nothing changes.
	/// </summary>
	public void buy(){
		int money = PlayerPrefs.GetInt("player_money");
		
		if(money >= price_obj){
			money -= price_obj;
			PlayerPrefs.SetInt("player_money" , money);
			
			house_scr.name_product_buy = this.text_name.text;
			
			
			
			PlayerPrefs.SetInt(""+house_scr.name+"_"+id_obj , 1);
			house_scr.StartCoroutine("camerea_target");
			house_scr.Enter_Circle.transform.position = house_scr.product[id_obj].house_product.transform.position;
		}
		
		
	}
}
