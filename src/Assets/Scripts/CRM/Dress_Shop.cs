/*
 * Runs a clothing shop. Take_Message("dress") parks the camera and player at fixed transforms,
 * blocks input and moves the shop panel onto the UI canvas, and "exit" undoes this. Panel buttons
 * switch between category panels: 0 is the default panel, 1 shirts, 2 pants, 4 caps and 5 hats.
 * Open categories show prices only for items not yet owned in PlayerPrefs. Picking an item tries
 * it on and moves the buy/wear button beside it. Button_buy then deducts money and unlocks the
 * item, or just equips an owned one, and returns to panel 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dress_Shop : MonoBehaviour
{

	public GameObject panel_Dress;
	public GameObject pointer_dress;
	public GameObject mirror;
	public Transform pos_camera;
	public Transform pos_player;
	public Transform pos_player_buy;

	/// <summary>
	/// Indexed by the category id given to Button_Switch_panel, which deactivates all of them
	/// before activating one.
	/// </summary>
	public GameObject[] panels_shop_type;									//панели разных типов одетых
	public Text[] text_shop_type;
	/// <summary>
	/// Parallel to text_shop_type: entry i is the key whose localized text Start writes into
	/// text_shop_type[i].
	/// </summary>
	public string[] names_shop_type_key_localization;
	/// <summary>
	/// Open category: 0 is the default panel, and any other value v selects shops[v - 1]. It starts
	/// at 0, so Back from a fresh shop exits.
	/// </summary>
	private int id_change_shop;                                             //атаулт - не будет активным ничего
	/// <summary>
	/// Index of the last picked item within the open category; Button_buy reads it together with
	/// id_change_shop.
	/// </summary>
	private int id_change_order;											//атаулт - натянутая одежда

	private PlayerCamera scr_PlayerCamera;
	private Player_body scr_Player_body;
	private ThirdPersonUserControl scr_ThirdPersonUserControl;

	public Mission_Cameras camera_manager;

	/// <summary>
	/// Offset by one from the category id: shops[0] holds shirts (1) and shops[4] holds hats (5).
	/// </summary>
	public Drees_shop_types[] shops;
	[System.Serializable]
	public class Drees_shop_types
	{
		public string name_shop;
		public Drees_shop_source[] shop_sources;
	}
	[System.Serializable]
	public class Drees_shop_source
	{
		public string name;
		public int cost;
		public Text text_name;
		public Text text_cost;
	}

	public Animator anim_button_buy;
	public Image buy_icon;
	public Text buy_text;
	/// <summary>
	/// Set by a purchase. On exit it sends the player to pos_player_buy with the longer warp
	/// animation, and then it is cleared.
	/// </summary>
	private bool isBuy_some;
	/// <summary>
	/// Parallel to dress_Curtains_off; Start moves exactly one curtain of each pair to the world
	/// origin.
	/// </summary>
	public GameObject[] dress_Curtains_on;          //шторка
	public GameObject[] dress_Curtains_off;         //шторка
	public Localization_module[] localization_modules;
	public Sprite[] buy_sprites;

	void Start()
	{
		// The player body and controller are read from the main camera's PlayerCamera target, so
		// that target must be set before Start runs.
		camera_manager.Initialization(null, this);
		scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
		scr_Player_body = scr_PlayerCamera.target.GetComponent<Player_body>();
		scr_ThirdPersonUserControl = scr_PlayerCamera.target.GetComponent<ThirdPersonUserControl> ();
		for (int i = 0; i < localization_modules.Length; i++) {
			localization_modules [i].Initialization ();
		}
		for (int a = 0; a < shops.Length; a++) {
			for (int i = 0; i < shops [a].shop_sources.Length; i++) {                          //присвоение названий
				shops [a].shop_sources [i].text_name.text = shops[a].shop_sources [i].name; 
			}
		}
		for (int i = 0; i < text_shop_type.Length; i++) {
			text_shop_type [i].text = SmartLocalization.LanguageManager.Instance.GetTextValue (names_shop_type_key_localization [i]);
		}
		for (int i = 0; i < dress_Curtains_on.Length; i++) {								//хиден шторок
			// The integer Range returns 0, 1 or 2, so the "on" curtain moves with 1-in-3 odds and
			// the "off" curtain otherwise.
			if (UnityEngine.Random.Range (0, 3) == 1) {
				dress_Curtains_on [i].transform.position = Vector3.zero;
			} else {
				dress_Curtains_off [i].transform.position = Vector3.zero;
			}
		}
	}

	void Update() {
		// Once the pointer is hidden and the shop is closed, it reappears only after the player is
		// more than 1 unit away from it.
		if (!pointer_dress.activeSelf && !panel_Dress.activeSelf && Vector3.Distance(scr_Player_body.transform.position, pointer_dress.transform.position) > 1f)
			pointer_dress.SetActive (true);								//если дистанция больше чем предопределено, то активируем указатель магазина
	}

	/// <summary>
	/// With true, the panel goes under the money text's parent as the first sibling, so it draws
	/// behind later siblings, with unit scale and a zero anchored position. With false, it goes
	/// back under this object.
	/// </summary>
	void Transform_UI(bool isTransform_To_Canvas) {
		if (isTransform_To_Canvas) {
			//закабаним
			panel_Dress.transform.SetParent(camera_manager.scr_UI_element.text_player_money.transform.parent);
			panel_Dress.transform.SetSiblingIndex(0);
			panel_Dress.transform.localScale = new Vector3 (1, 1, 1);
			panel_Dress.transform.position = Vector3.zero;
			panel_Dress.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0, 0);
		} else {
			//раскабаним
			panel_Dress.transform.SetParent(transform);
		}
	}

	/// <summary>
	/// Only "dress" and "exit" do anything. Disabling PlayerCamera keeps it from overriding the
	/// forced pose. Zeroing Forward and Turn stops the walk animation once input is off.
	/// </summary>
	public void Take_Message(string id_name) {						//вход/выход в/из магазин одежды
		if (id_name == "dress") {
			mirror.SetActive (true);
			scr_PlayerCamera.enabled = false;
			scr_PlayerCamera.transform.position = pos_camera.position;
			scr_PlayerCamera.transform.rotation = pos_camera.rotation;
			scr_PlayerCamera.target.position = pos_player.position;
			scr_PlayerCamera.target.rotation = pos_player.rotation;

			Camera.main.GetComponent<GameUI> ().isHide_Controls = true;
			Camera.main.GetComponent<UI_element>().anim_image_warp.Play("Locate_Disable");
			scr_ThirdPersonUserControl.isCanInput = false;
			scr_ThirdPersonUserControl.GetComponent<Animator> ().SetFloat ("Forward", 0);
			scr_ThirdPersonUserControl.GetComponent<Animator> ().SetFloat ("Turn", 0);
			scr_ThirdPersonUserControl.Restore_fatigue_value (0);
			Transform_UI (true);

			panel_Dress.gameObject.SetActive (true);
		}
		if (id_name == "exit") {
			mirror.SetActive (false);
			scr_PlayerCamera.enabled = true;
			panel_Dress.gameObject.SetActive (false);
			Camera.main.GetComponent<GameUI> ().isHide_Controls = false;
			// A purchase moves the player to a separate spot after leaving; otherwise the player
			// stays at pos_player.
			if (isBuy_some) {
				Camera.main.GetComponent<UI_element>().anim_image_warp.Play("Location_very_long_disable");
				scr_Player_body.transform.position = pos_player_buy.position;
				scr_Player_body.transform.rotation = pos_player_buy.rotation;
				isBuy_some = false;
			} else {
				Camera.main.GetComponent<UI_element>().anim_image_warp.Play("Locate_Disable");
			}
			Transform_UI (false);
			scr_ThirdPersonUserControl.isCanInput = true;
		}
	}

	/// <summary>
	/// A negative id means Back. From panel 0 it leaves the shop. From a category it hides the buy
	/// button, reloads the saved outfit to drop any try-on, and recurses with 0. A non-negative id
	/// opens that panel and refreshes its prices.
	/// </summary>
	public void Button_Switch_panel(int id_button)
	{
		if (id_button < 0) {
			if (id_change_shop == 0) {                                              //если активен атаулт
				Take_Message ("exit");                                              //выходим с магазина
			} else {
				
				if (anim_button_buy.gameObject.activeSelf) {
					anim_button_buy.gameObject.SetActive (false);		//выключаем кнопку покупки / одеть
				}
				scr_Player_body.Load_Clothes ();								//загружаем одетость
				Button_Switch_panel (0);									//вызываем заново атаулт панели
			}

		} else {
			for (int i = 0; i < panels_shop_type.Length; i++) {
				if (panels_shop_type [i].activeSelf) {
					panels_shop_type [i].SetActive (false);                             //выключаем активные панели
				}
			}
			panels_shop_type [id_button].SetActive (true);                              //активируем панель под индексом
			id_change_shop = id_button;                                                 //записываем, что индекс активен
			//рассчитаем цены
			string types = id_button == 1 ? "shirt" : id_button == 2 ? "pant" : id_button == 4 ? "cap" : id_button == 5 ? "hat" : string.Empty;
			if (types != string.Empty) {
				//hack для рубашки
				if (id_button == 1) {														//если рубашечная панелька
					// Shirt items are counted from the panel's first child, while other categories
					// count the panel's own children. Each count is an item index into shops[id -
					// 1]. For example, 3 shirt children check "shirt0" to "shirt2".
					for (int a = 0; a < panels_shop_type [id_button].transform.GetChild(0).childCount; a++) {						//считам количество другого шоппа
						// A key is the type name plus the item index. A key never set reads as 0,
						// which means not bought, so the price is shown.
						if (PlayerPrefs.GetInt (types + a) == 0) {								//если мы еще не покупали
							if (!shops [id_change_shop - 1].shop_sources [a].text_cost.gameObject.activeSelf) {
								shops [id_change_shop - 1].shop_sources [a].text_cost.gameObject.SetActive (true);
							}
							shops [id_change_shop - 1].shop_sources [a].text_cost.text = shops [id_change_shop - 1].shop_sources [a].cost + "$";			//показываем цены
						} else {
							if (shops [id_change_shop - 1].shop_sources [a].text_cost.gameObject.activeSelf) {
								shops [id_change_shop - 1].shop_sources [a].text_cost.gameObject.SetActive (false);
							}
						}
					}
				} else {
					for (int i = 0; i < panels_shop_type [id_button].transform.childCount; i++) {						//считам количество другого шоппа
						if (PlayerPrefs.GetInt (types + i) == 0) {								//если мы еще не покупали
							if (!shops [id_change_shop - 1].shop_sources [i].text_cost.gameObject.activeSelf) {
								shops [id_change_shop - 1].shop_sources [i].text_cost.gameObject.SetActive (true);
							}
							shops [id_change_shop - 1].shop_sources [i].text_cost.text = shops [id_change_shop - 1].shop_sources [i].cost + "$";			//показываем цены
						} else {
							if (shops [id_change_shop - 1].shop_sources [i].text_cost.gameObject.activeSelf) {
								shops [id_change_shop - 1].shop_sources [i].text_cost.gameObject.SetActive (false);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Tries the item on through Player_body. It labels the button Buy (module 3, sprite 0) if not
	/// owned, or Wear (module 4, sprite 1) if owned. It then lines the button up with the item's
	/// row.
	/// </summary>
	public void Button_Switch_clothe(int id_button)
	{
		id_change_order = id_button;                                                        //записываем, что одежда в индексе направлена на натягивание
		// The non-short-circuit | gives the same result here as ||.
		if (id_change_shop == 1 | id_change_shop == 2) {
			scr_Player_body.Clothe (id_change_shop, id_button);								//одеваем игрока под индекс
			if (PlayerPrefs.GetInt((id_change_shop == 1 ? "shirt" : "pant") + id_button) == 0) {
				buy_text.text = localization_modules [3].name;								//купить
				buy_icon.sprite = buy_sprites [0];
			} else {
				buy_text.text = localization_modules [4].name;							//одеть
				buy_icon.sprite = buy_sprites [1];
			}
		}
		if (id_change_shop == 4 | id_change_shop == 5) {
			// Caps are passed as slot 0 and hats as slot 1.
			scr_Player_body.Clothe_caps(id_change_shop == 4 ? 0 : 1, id_button);
			//изменение кнопки покупки
			if (PlayerPrefs.GetInt((id_change_shop == 4 ? "cap" : "hat") + id_button) == 0) {
				buy_text.text = localization_modules [3].name;								//купить
				buy_icon.sprite = buy_sprites [0];
			} else {
				buy_text.text = localization_modules [4].name;							//одеть
				buy_icon.sprite = buy_sprites [1];
			}
		}
		//создаем локальную позицию кнопки покупки в правильном порядке детей сана
		anim_button_buy.transform.SetParent(shops[id_change_shop - 1].shop_sources[id_button].text_name.transform.parent);
		anim_button_buy.transform.position = new Vector3(anim_button_buy.transform.position.x,shops[id_change_shop - 1].shop_sources[id_button].text_name.transform.position.y,anim_button_buy.transform.position.z);
		//включим обьект или проиграем анимацию кнопки
		if (!anim_button_buy.gameObject.activeSelf) {
			anim_button_buy.gameObject.SetActive(true);
		} else {
			anim_button_buy.Play ("buy_button_anim");
		}
	}

	/// <summary>
	/// If the item is not owned and money is at least its cost, it pays and unlocks. For example,
	/// 500 money with cost 120 leaves 380. It then records the item as equipped: "id_body1" or
	/// "id_body2" hold the item index, and "id_header" holds "Cap_n" or "Hat_n". An owned item is
	/// only equipped. Both paths hide the button and open panel 0.
	/// </summary>
	public void Button_buy()
	{
		string types = id_change_shop == 1 ? "shirt" : id_change_shop == 2 ? "pant" : id_change_shop == 4 ? "cap" : id_change_shop == 5 ? "hat" : string.Empty;
		if (PlayerPrefs.GetInt(types + id_change_order) == 0) {										//если мы еще не покупали
			if (PlayerPrefs.GetInt ("player_money") >= shops [id_change_shop - 1].shop_sources [id_change_order].cost) {	//если мы можем купить товар
				PlayerPrefs.SetInt ("player_money", PlayerPrefs.GetInt ("player_money") - shops [id_change_shop - 1].shop_sources [id_change_order].cost);   //снимаем деньги
				if (id_change_shop == 1) {
					PlayerPrefs.SetInt ("shirt" + id_change_order, 1);                      //открываем шмотки
					PlayerPrefs.SetInt ("id_body" + 1, id_change_order);
				} else if (id_change_shop == 2) {
					PlayerPrefs.SetInt ("pant" + id_change_order, 1);                      //открываем шмотки
					PlayerPrefs.SetInt ("id_body" + 2, id_change_order);
				} else if (id_change_shop == 4) {
					PlayerPrefs.SetInt ("cap" + id_change_order, 1);                      //открываем шмотки
					PlayerPrefs.SetString ("id_header", "Cap_" + id_change_order);
				} else if (id_change_shop == 5) {
					PlayerPrefs.SetInt ("hat" + id_change_order, 1);                      //открываем шмотки
					PlayerPrefs.SetString ("id_header", "Hat_" + id_change_order);
				}
				PlayerPrefs.SetString ("id_complete_aim", "0400");                  //выполняем требшку
				anim_button_buy.gameObject.SetActive (false);						//выключаем кнопку покупки / одеть

				isBuy_some = true;                                                          //открыта покупка
				//покупка прошла успешно переходим на атаулт панель
				Button_Switch_panel(0);
			} else {
				// The main camera's components receive the message by method name.
				Camera.main.SendMessage("Not_enough_player_money");                         //если нам не хватает денег, то сообщаем об этом
			}
		} else {																			//одеваем уже купленную вещь
			if (id_change_shop == 1) {
				PlayerPrefs.SetInt ("id_body" + 1, id_change_order);
			} else if (id_change_shop == 2) {
				PlayerPrefs.SetInt ("id_body" + 2, id_change_order);
			} else if (id_change_shop == 4) {
				PlayerPrefs.SetString ("id_header", "Cap_" + id_change_order);
			} else if (id_change_shop == 5) {
				PlayerPrefs.SetString ("id_header", "Hat_" + id_change_order);
			}
			anim_button_buy.gameObject.SetActive (false);										//выключаем кнопку покупки / одеть
			Button_Switch_panel(0);																//выходим на атаулта
		}
	}
}
