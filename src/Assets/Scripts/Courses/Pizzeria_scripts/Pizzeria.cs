/*
 * Runs a restaurant scene. On start it moves the food menu panel into the money HUD, fills each
 * menu row from the meal data, and randomly switches on idle visitor characters. Trigger messages
 * ("eating", "working", "Hand_up") open the menu with a fixed camera, start a pizza delivery
 * mission, or animate the waiter. Menu buttons call Button_message with a meal index, which makes
 * the waiter crouch and hold that meal, or with negative codes to decline, buy, cancel or finish.
 * Buying charges the stored money, adds hunger and energy, slows world time and starts camera 0's
 * move; Update finishes the meal once that move stops lerping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Pizzeria : MonoBehaviour {
	/// <summary>
	/// Purchase divides UI_element.speed_time by this and finishing multiplies it back, so the two
	/// steps must stay paired and the value must be nonzero.
	/// </summary>
	public float time_multiplier;
	 UI_element scr_UI_element;
	 PlayerCamera scr_PlayerCamera;

	Transform player;
	/// <summary>
	/// Index 0 is the counter marker, which Update shows again once the player walks away. Index 1
	/// is hidden during missions. Index 2 carries a Warp_Room whose Point2 children supply camera
	/// and vehicle positions.
	/// </summary>
	public Transform[] pointers;
	public Animator anim_officiant;
	IK_Manager_AI scr_IK_Manager_AI;
	public Transform camera_eat;
	public Transform pos_player_after_eating;
	public Transform pos_food_after_eating;
	public Transform pizza_point;

	public Pizzeria_meal[] pizzeria_meals;
	public Pizzeria_meal_UI pizzeria_meals_UI_change;

	public Pizzeria_words pizzeria_words;

	public Mission_Cameras camera_manager;
	/// <summary>
	/// True from a confirmed purchase until Button_message(-4); while it is set, Update watches
	/// camera 0's lerp.
	/// </summary>
	bool isEating = false;
	AudioListener pizzeria_AudioListener;
	AudioListener player_AudioListener;

	public Animator[] anim_visitors;
	public Animator anim_worker;

	public Animator anim_button_buy;

	public Localization_module[] localization_modules;

	/// <summary>
	/// Stored when a meal is selected, so "yes" (-2) charges that meal and -4 picks its
	/// completed-aim code.
	/// </summary>
	public int cur_id_meal = 0;
	// Use this for initialization
	void Start () {
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
		player = scr_UI_element.player.transform;
		scr_IK_Manager_AI = anim_officiant.GetComponent<IK_Manager_AI>();
		pizzeria_AudioListener = camera_eat.GetComponent<AudioListener>();
		player_AudioListener = Camera.main.GetComponent<AudioListener>();

		//create text food 
		pizzeria_words.text_food.transform.parent.parent.SetParent( scr_UI_element.text_player_money.transform.parent );
		pizzeria_words.text_food.transform.parent.parent.SetSiblingIndex(0);
		pizzeria_words.text_food.transform.parent.parent.position = new Vector3(1, 1, 1);
		pizzeria_words.text_food.transform.parent.parent.localScale = new Vector3(1, 1, 1);
		// Applied last so the panel sits on its anchor whatever world position was set just above.
		pizzeria_words.text_food.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		for(int i = 0; i < localization_modules.Length; i++){
			localization_modules[i].Initialization();
		}

		if(scr_UI_element.isMission){
			pointers[1].gameObject.SetActive(false);
		}

		// Each row gets its sprite, localized name, cost with a "$" suffix, and energy text taken
		// from the meal's hungry value.
		for(int i = 0; i < pizzeria_meals.Length; i++){
			pizzeria_meals[i].UI_sources.image_meal.sprite = pizzeria_meals[i].sprite_meal;
			pizzeria_meals[i].UI_sources.text_name.text = LanguageManager.Instance.GetTextValue(pizzeria_meals[i].key_localization);
			pizzeria_meals[i].UI_sources.text_energy.text = pizzeria_meals[i].hungry + "";
			pizzeria_meals[i].UI_sources.text_cost.text = pizzeria_meals[i].cost + "$";
		}

		camera_manager.Initialization(null, this);
		// Camera 0 moves between children 2 and 3 of the warp destination.
		camera_manager.cameras[0].transforms[0] = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(2).transform;
		camera_manager.cameras[0].transforms[1] = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(3).transform;

		// Random.Range with ints excludes the maximum, so Range(0,3) != 0 passes two times in
		// three. The inner Range(0,2) then picks one of two alternate characters with equal
		// chance, here 0 or 6.
		if(Random.Range(0,3) != 0){
			if(Random.Range(0,2) == 0){
				anim_visitors[0].gameObject.SetActive(true);
				anim_visitors[0].SendMessage("Take_message","OfficeSittingReadingLeanBackIdle");
			}
			else{
				anim_visitors[6].gameObject.SetActive(true);
				anim_visitors[6].SendMessage("Take_message","OfficeSittingReadingLeanBackIdle");
			}
		}

		if(Random.Range(0,3) != 0){
			if(Random.Range(0,2) == 0){
				anim_visitors[1].gameObject.SetActive(true);
				anim_visitors[1].SendMessage("Take_message","BenchSittingIdle2");
				anim_visitors[1].SendMessage("Take_message","CoffeeIdle");
			}
			else{
				anim_visitors[7].gameObject.SetActive(true);
				anim_visitors[7].SendMessage("Take_message","BenchSittingIdle2");
				anim_visitors[7].SendMessage("Take_message","CoffeeIdle");
			}
		}

		// Visitors 2 and 3 appear together as a talking pair.
		if(Random.Range(0,3) != 0){
			anim_visitors[2].gameObject.SetActive(true);
			anim_visitors[3].gameObject.SetActive(true);
			anim_visitors[2].SendMessage("Take_message","OfficeSittingHandRestFingerTap2");
			anim_visitors[3].SendMessage("Take_message","BenchSittingIdle");
			anim_visitors[3].SetBool("IsTalking",true);
		}

		// Visitor 4 and the worker appear together half the time, with visitor 4 talking.
		if(Random.Range(0,2) == 0){
			anim_visitors[4].gameObject.SetActive(true);
			anim_worker.gameObject.SetActive(true);
			anim_visitors[4].SetBool("IsTalking",true);
		}

		if(Random.Range(0,2) != 0){
			if(Random.Range(0,2) == 0){
				anim_visitors[5].gameObject.SetActive(true);
				anim_visitors[5].SendMessage("Take_message","PhoneIdle");
			}
			else{
				anim_visitors[8].gameObject.SetActive(true);
				anim_visitors[8].SendMessage("Take_message","PhoneIdle");
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// When camera 0 stops lerping during a meal, this finishes it. Button_message(-4) clears
		// isEating, so the finish runs once.
		camera_manager.Comparison(); 
		if(isEating){
			if(!camera_manager.cameras[0].isCanLerp){
				Button_message(-4);
			}
		}	
		// Once hidden, the counter marker comes back only after the player is more than 2 units
		// from it, so standing at the counter cannot fire it again.
		if(!pointers[0].gameObject.activeSelf){
			if((Vector3.Distance(player.position, pointers[0].position)) > 2){
				pointers[0].gameObject.SetActive(true);
			}
		}	
	}
	/// <summary>
	/// The menu panel was reparented into the HUD in Start, so it is no longer under this object
	/// and is destroyed here instead. The Unity null checks skip objects already destroyed.
	/// </summary>
	void OnDisable(){
		if(pizzeria_words.text_food){
			if(pizzeria_words.text_food.transform.parent.parent.gameObject){
				Destroy(pizzeria_words.text_food.transform.parent.parent.gameObject);
			}
		}
	}
	/// <summary>
	/// Only the three ids below do anything; any other string is ignored.
	/// </summary>
	public void Take_Message (string id_name) {
		if(id_name == "eating"){

			// Shows the menu and parks the main camera at camera_eat with player camera control
			// off. Control comes back only through Button_message -3 (cancel) or -4 (finish).
			pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(true);
			pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
			scr_PlayerCamera.enabled = false;
			Camera.main.transform.position = camera_eat.position;
			Camera.main.transform.rotation = camera_eat.rotation;
			camera_manager.scr_GameUI.isHide_Controls = true;
			camera_manager.scr_GameUI.panels.playerControl.SetActive(false);

			player.GetComponent<ThirdPersonUserControl>().Restore_fatigue_value(0);
			scr_UI_element.Camera_render_mask(1);//выключаем камеры
			anim_officiant.Play("Hands_empty");//играет анимацию

		}
		if(id_name == "working"){
			scr_UI_element.anim_image_warp.Play("Locate_Disable");

			// Places the first player vehicle at child 1 of the warp destination, then hides the
			// warp marker, flags a mission and spawns the mission prefab from Resources.
			Transform warp_start_state = pointers[2].GetComponent<Warp_Room>().Point2.transform.GetChild(1).transform;

			scr_UI_element.player_vehicles[0].transform.position = warp_start_state.position;
			scr_UI_element.player_vehicles[0].transform.rotation = warp_start_state.rotation;

			pointers[2].gameObject.SetActive(false);
			scr_UI_element.isMission = true;
			Instantiate((GameObject)Resources.Load("Prefabs/Missions/Pizza_mission"), Vector3.zero, Quaternion.identity);
		}	
		if(id_name == "Hand_up"){
			anim_officiant.Play("Hand_up");//играет анимацию
		}	
	}
	/// <summary>
	/// Codes 0 and up select that meal and must be valid indices into pizzeria_meals. Then -1
	/// declines, -2 confirms purchase, -3 cancels the menu and -4 finishes eating.
	/// </summary>
	public void Button_message(int id_button){
		if(id_button >= 0){
			cur_id_meal = id_button;

			pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);

			pizzeria_meals_UI_change.image_meal.sprite = 	pizzeria_meals[id_button].sprite_meal;
			pizzeria_meals_UI_change.text_name.text =  		LanguageManager.Instance.GetTextValue(pizzeria_meals[id_button].key_localization);
			pizzeria_meals_UI_change.text_energy.text = 	pizzeria_meals[id_button].hungry + ""; 
			pizzeria_meals_UI_change.text_cost.text = 		pizzeria_meals[id_button].cost + "$";
			// The waiter crouches and comes back holding the chosen meal, and the buy button then
			// moves to that meal's row.
			Switch_food(id_button);
			return;
		}
		if(id_button == -1){//no
			pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
			Switch_food(-1);//nothing
		}
		if(id_button == -2){//yes
			// With 30 stored and a cost of 25, 5 remains and eating begins. With a cost of 40,
			// only the not-enough-money notice runs and nothing else changes.
			if(PlayerPrefs.GetInt("player_money") >= pizzeria_meals[cur_id_meal].cost){
				PlayerPrefs.SetInt("player_money",PlayerPrefs.GetInt("player_money") - pizzeria_meals[cur_id_meal].cost);
				pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
			
				pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(false);
				// The two audio listeners are swapped so only one is active while the eating
				// camera is in use.
				pizzeria_AudioListener.enabled = true;
				player_AudioListener.enabled = false;

				camera_manager.cameras[0].isCanLerp = true;
				isEating = true;

				scr_UI_element.speed_time /= time_multiplier;
				// Hunger and energy are stored as percentages, so a hungry value of 40 adds 0.4.
				camera_manager.scr_GameUI.scr_Objectives_manager.Add_hungry(pizzeria_meals[cur_id_meal].hungry / 100f);
				camera_manager.scr_GameUI.scr_Objectives_manager.Add_energy(pizzeria_meals[cur_id_meal].energy / 100f);
			}
			else{
				scr_UI_element.Not_enough_player_money();
			}
		}
		if(id_button == -3){//cancel
			pizzeria_words.text_are_you_shure.transform.parent.gameObject.SetActive(false);
			pizzeria_words.text_food.transform.parent.parent.gameObject.SetActive(false);//cancel
			// Drop_obj is only sent to the waiter when the IK manager has an object in hand.
			if(scr_IK_Manager_AI.t_obj){
				Switch_food(-1);//nothing
			}
			scr_PlayerCamera.enabled = true;
			camera_manager.scr_GameUI.isHide_Controls = false;
			scr_UI_element.Camera_render_mask(0);
		}
		if(id_button == -4){
			isEating = false;
			scr_PlayerCamera.enabled = true;
			scr_IK_Manager_AI.Drop_obj(true);
			// After the waiter lets go, the first meal's parent object is placed at the table and
			// reparented to this pizzeria.
			pizzeria_meals[0].meal.transform.parent.position = pos_food_after_eating.position;
			pizzeria_meals[0].meal.transform.parent.rotation = pos_food_after_eating.rotation;
			pizzeria_meals[0].meal.transform.parent.SetParent(this.transform);
			for(int i = 0; i < pizzeria_meals.Length; i++){
				pizzeria_meals[i].meal.gameObject.SetActive(false);
			}

			// Resets camera 0 so the next meal starts from its first camera position.
			camera_manager.cameras[0].cur_camera = 0;
			camera_manager.cameras[0].is_rec_cam_pos = false;
			camera_manager.cameras[0].is_Come_Back = false;
			pizzeria_AudioListener.enabled = false;
			player_AudioListener.enabled = true;
			player.position = pos_player_after_eating.position;
			player.rotation = pos_player_after_eating.rotation;
			camera_manager.scr_GameUI.isHide_Controls = false;



			// Undoes the purchase-time division. With speed_time 1 and multiplier 4, it runs at
			// 0.25 during the meal and returns to 1 here.
			scr_UI_element.speed_time *= time_multiplier;
			scr_UI_element.Camera_render_mask(0);
			// Meal indices 0 to 6 map to aim ids "0200" to "0206". Any other index leaves
			// id_complete_aim unchanged.
			if(cur_id_meal == 0){
				PlayerPrefs.SetString("id_complete_aim","0200");
			}
			if(cur_id_meal == 1){
				PlayerPrefs.SetString("id_complete_aim","0201");
			}
			if(cur_id_meal == 2){
				PlayerPrefs.SetString("id_complete_aim","0202");
			}
			if(cur_id_meal == 3){
				PlayerPrefs.SetString("id_complete_aim","0203");
			}
			if(cur_id_meal == 4){
				PlayerPrefs.SetString("id_complete_aim","0204");
			}
			if(cur_id_meal == 5){
				PlayerPrefs.SetString("id_complete_aim","0205");
			}
			if(cur_id_meal == 6){
				PlayerPrefs.SetString("id_complete_aim","0206");
			}
		}
	}
	/// <summary>
	/// Hides the buy button and crouches the waiter. The coroutine stands him up after 0.5 s
	/// holding the meal, or empty-handed for a negative id, and 0.2 s later brings the button back
	/// beside the chosen row.
	/// </summary>
	public void Switch_food(int id_food){
		if(anim_button_buy.gameObject.activeSelf){
			anim_button_buy.gameObject.SetActive(false);
		}
		anim_officiant.SetBool("Crouch",true);
		StartCoroutine(switch_food_complete(id_food));
	}
	IEnumerator switch_food_complete(int id_food){
		yield return new WaitForSeconds(0.5f);
		anim_officiant.SetBool("Crouch",false);
		if(id_food >= 0){
			// The waiter takes the meal's parent object, and only the selected meal model is left
			// visible under it.
			scr_IK_Manager_AI.Take_obj(pizzeria_meals[id_food].meal.transform.parent.gameObject);
			for(int i = 0; i < pizzeria_meals.Length; i++){
				pizzeria_meals[i].meal.gameObject.SetActive(false);
			}
			pizzeria_meals[id_food].meal.gameObject.SetActive(true);
		}
		else{
			scr_IK_Manager_AI.Drop_obj(false);
		}
		yield return new WaitForSeconds(0.2f);
		if(id_food >= 0){
			anim_button_buy.transform.SetParent(pizzeria_meals[id_food].UI_sources.text_cost.transform.parent);
			// Keeps the button's own x and takes the cost text's y and z, lining it up with the
			// selected row.
			anim_button_buy.transform.position = new Vector3(anim_button_buy.transform.position.x, pizzeria_meals[id_food].UI_sources.text_cost.transform.position.y, pizzeria_meals[id_food].UI_sources.text_cost.transform.position.z);
			if(!anim_button_buy.gameObject.activeSelf){
				anim_button_buy.gameObject.SetActive(true);
			}
			else{
				// If the button is already visible, its animation replays instead of re-enabling
				// it.
				anim_button_buy.Play("buy_button_anim");
			}
		}
	}

	/// <summary>
	/// hungry and energy are percentages, divided by 100 before they are added. cost is in the same
	/// whole units as the "player_money" pref.
	/// </summary>
	[System.Serializable]
	public class Pizzeria_meal{
		public string name;
		public int hungry;
		public int energy;
		public int cost;
		public int language_link;
		public Sprite sprite_meal;
		public GameObject meal;

		public Pizzeria_meal_UI UI_sources;
		public string key_localization;
	}

}

/// <summary>
/// Widgets for one menu row. The same type also backs the larger selected-meal display,
/// pizzeria_meals_UI_change.
/// </summary>
[System.Serializable]
public class Pizzeria_meal_UI{
	public string name;
	public Image image_meal;
	public Text text_name;
	public Text text_energy;
	public Text text_cost;
}

/// <summary>
/// text_food's grandparent is the whole menu panel and text_are_you_shure's parent is the
/// confirmation box. Both are shown and hidden through those ancestors.
/// </summary>
[System.Serializable]
public class Pizzeria_words{
	public Text text_food;
	public Text text_are_you_shure;
	public Text text_yes;
	public Text text_no;

	public Text[] text_meal;
	public Text[] text_energy;
	public Text[] text_cost;

}
