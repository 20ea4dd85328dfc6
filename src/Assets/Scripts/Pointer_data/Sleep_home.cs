/*
 * Handles sleeping at home or in a paid hotel. Take_message_sleep(0) opens the sleep panel, and
 * the next Update works out how many game hours remain until 7:00 and 19:00. sleep_time charges
 * cost_night away from home, sets an hour countdown, slows UI_element.speed_time, adds energy and
 * starts camera 0's move. Update then removes one hour each time 60 units of deltaTime /
 * speed_time build up. At zero it restores speed_time, zeroes the minute, stops the camera and
 * closes the panel through Button_menu(0).
 */
using UnityEngine;

public class Sleep_home : MonoBehaviour {

	public GameObject panel_sleep;
	public GameObject button_edit;
	public bool player_house = false;
	public int cost_night;//цена ночи в отеле (не дома)
	/// <summary>
	/// Fixed sleep length used by option 2.
	/// </summary>
	float price_7clock = 7;//время во сколько можно бесплатно сэкономить сна

	/// <summary>
	/// The normal time speed, captured in Start and restored when sleep ends.
	/// </summary>
	float speed_time;
	float price_7am;
	float price_7pm;

	float timer_sleep = 0;
	float timer_sleep_temp = 0;
	float time_sleep = 0;
	bool calc_price = false;

	UI_element UI_element_scr;
	Camera main_cam;

	public Mission_Cameras camera_manager;

	public Localization_module[] localization_module;
	Warp_Room scr_warp_room;
	PlayerCamera scr_PlayerCamera;
	// Use this for initialization
	void Start () {
		for(int i = 0; i < localization_module.Length; i++){
			localization_module[i].Initialization();
		}
		camera_manager.Initialization(null, this);
		UI_element_scr = Camera.main.GetComponent<UI_element>();
		scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
		speed_time = UI_element_scr.speed_time;
		main_cam = Camera.main;
		scr_warp_room = transform.GetComponentInChildren<Warp_Room>();
		camera_manager.cameras[0].isBlack_in_Start = true;
		camera_manager.cameras[0].isBlack_in_Finish = true;
		camera_manager.cameras[0].speed_camera = 0.2f;
		camera_manager.cameras[0].close_dist = 0.0001f;
		camera_manager.cameras[0].transforms[0] = scr_warp_room.Point2.transform.GetChild(1);
		camera_manager.cameras[0].transforms[1] = scr_warp_room.Point2.transform.GetChild(2);
	}
	void Update () {
		camera_manager.Comparison(); 
		if(!calc_price){
			// At hour 22 these give 24-22+7 = 9 and 24-22+19 = 21. At hour 5 they give 2 and 14.
			// Take_message_sleep clears calc_price, so each opening recomputes them.
			price_7am = (UI_element.time_world_h < 7) ? 7 - UI_element.time_world_h : 24 - UI_element.time_world_h + 7;
			price_7pm = (UI_element.time_world_h < 19) ? 19 - UI_element.time_world_h : 24 - UI_element.time_world_h + 19;
			calc_price = true;
		}
		// time_sleep is the chosen option plus one, so option 0 still counts as sleeping. With
		// speed_time 0.01 the accumulator grows 100 per real second, so one hour passes every 0.6
		// s.
		if(time_sleep != 0){
			timer_sleep_temp += Time.deltaTime / UI_element_scr.speed_time;
			if(timer_sleep_temp >= 60){
				timer_sleep_temp = 0;
				timer_sleep --;
			}
			if(timer_sleep <= 0){
				UI_element_scr.speed_time = speed_time;
				UI_element.time_world_m = 0;
				time_sleep = 0;
				camera_manager.Stop_Lerp_Camera(0);
				camera_manager.cameras[0].cur_camera = 0;
				camera_manager.cameras[0].is_rec_cam_pos = false;
				UI_element_scr.anim_image_warp.Play("Locate_Disable");
				scr_PlayerCamera.Look_camera_forward();
				Button_menu(0);
			}
			
		}
	}

	public void sleep_time(int id_time_sleep){/////////ФУНКЦИЯ СНА////////////
		if(!player_house){
			if(PlayerPrefs.GetInt("player_money") < cost_night){
				UI_element_scr.Not_enough_player_money();
				return;
			}
			PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") - cost_night);
		}
		if(id_time_sleep == 0){
			timer_sleep = price_7am;
			UI_element_scr.speed_time = 0.01f;
			// Energy is 1/14 per hour, so 7 hours adds 0.5 (matching option 2's fixed amount) and
			// 14 hours adds 1.
			UI_element_scr.GetComponent<GameUI>().scr_Objectives_manager.Add_energy(1f / 14f * price_7am);
		}
		if(id_time_sleep == 1){
			timer_sleep = price_7pm;
			UI_element_scr.speed_time = 0.01f;
			UI_element_scr.GetComponent<GameUI>().scr_Objectives_manager.Add_energy(1f / 14f * price_7pm);
		}
		if(id_time_sleep == 2){
			timer_sleep = price_7clock;
			UI_element_scr.speed_time = 0.017f;
			UI_element_scr.GetComponent<GameUI>().scr_Objectives_manager.Add_energy(0.5f);
		}
		time_sleep = id_time_sleep + 1;
		scr_PlayerCamera.enabled = false;
		panel_sleep.SetActive(false);
		Sleep_action(id_time_sleep);
	}
	/// <summary>
	/// Also reached from sleep_time after the panel is already hidden. It starts camera 0's move
	/// and records aim "0002".
	/// </summary>
	void Sleep_action(int id_time_sleep){
		time_sleep = id_time_sleep + 1;
		scr_PlayerCamera.enabled = false;
		panel_sleep.SetActive(false);

		camera_manager.Start_Lerp_Camera(0);//включаем элемент камеры, т.е. идет движение до нужного местоположения

		panel_sleep.SetActive(false);
		PlayerPrefs.SetString("id_complete_aim","0002");
	}
	/// <summary>
	/// Only id 0 acts. It opens the panel, clears the sleep state so prices are recomputed, and
	/// hides the game controls.
	/// </summary>
	public void Take_message_sleep(int id_message){//////////ПОЛУЧАЕМ СООБЩЕНИЕ ИЗ МЕТКИ
		if(id_message == 0){
			button_edit.SetActive(false);
			panel_sleep.SetActive(true);
			calc_price = false;
			timer_sleep_temp = 0;
			time_sleep = 0;
			Camera.main.GetComponent<GameUI>().isHide_Controls = true;
			scr_PlayerCamera.target.GetComponent<ThirdPersonUserControl>().Restore_fatigue_value(0);
		}
	}
	public void Button_menu(int id_button){
		if(id_button == 0){//эта функция используется для окна

			Debug.Log("exit");
			button_edit.SetActive(true);
			panel_sleep.SetActive(false);
			Camera.main.GetComponent<GameUI>().isHide_Controls = false;
		}
	}
}
