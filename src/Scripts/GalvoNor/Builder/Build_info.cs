/*
 * Runs the building mission. Start reads the mission index from PlayerPrefs, loads the mission
 * prefab of that name from Resources and hands this object to it with
 * SendMessage("SetBuild_Info"). The prefab later calls Take_Messages("Start_mission"). That call
 * either starts the mission or shows a message that closes itself after 8 seconds. Start_mission
 * switches the player, the UI and the time speed into mission mode. Finish pays out, advances the
 * mission index and restores the saved time speed, so it relies on Start_mission having run first.
 * temp_Coroutine keeps at most one pending message-hide timer.
 */
using UnityEngine;
using System.Collections;

public class Build_info : MonoBehaviour {

    //этот скрипт отвечает за работу внутри миссии. Во всяком случае его основная часть.
    public int cur_mission; // текущая миссия (от неё завистят условия миссии и сами пути объектов)
    public string[] Mission_names;
    [Header("Resourses")]
    public GameObject player;
    public Build_Home scr_Build_Home;
    public Concrete_Mixer[]     concrete_Mixers;
    public Generator[] generators;

    /// <summary>
    /// One array per resource. Enable_Components shows or hides their counters and sets whether
    /// they can be picked up.
    /// </summary>
    [System.Serializable]
    public class Stocks {
        public Obj_stock[] cement;
        public Obj_stock[] sand;
        public Obj_stock[] stone;
        public Obj_stock[] water;
        public Obj_stock[] wood;
        public Obj_stock[] canisters;
	    
	     public Obj_stock[] garbage_container;
    }
    public Stocks stocks;
    public Transform mission_pointer;

    /// <summary>
    /// Time speed saved by Start_mission and restored by Finish.
    /// </summary>
    private float speed_time_normal;
    private GameObject mission_obj;
    private UI_element scr_UI_element;
    public Mission_Message message_manager;
    public Warp_Room scr_Warp_Room;
    public bool isTest;// для теста
    public int miss_numb;// для теста

    private Coroutine temp_Coroutine;

    private void Start() {
        if (isTest) {
            PlayerPrefs.SetInt("Build_mission", miss_numb);
        }
        player = scr_Warp_Room.player;
        cur_mission = PlayerPrefs.GetInt("Build_mission");
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        // From mission 1 onward, the first generator is placed at its spot right away.
        if (cur_mission > 0) {

            generators[0].plant_place.GetComponent<Plant_place>().Plant(generators[0].gameObject);
            generators[0].Plant_generator();
        }
		
		// Mission_names must hold an entry at index cur_mission. The prefab is parented to this
		// object.
		mission_obj = Instantiate(Resources.Load("Prefabs/Building/Missions/" + Mission_names[cur_mission]), transform) as GameObject;
		mission_obj.SendMessage("SetBuild_Info", this);
    }

    private void Update() {

        // Outside a mission, the pointer reappears once the player is more than 3 units away from
        // it. It is never hidden here.
        if (!scr_UI_element.isMission) {
            if (!mission_pointer.gameObject.activeSelf) {
                if (Vector3.Distance(player.transform.position, mission_pointer.position) > 3) {
                    mission_pointer.gameObject.SetActive(true);
                }
            }
        }
    }

    //при старте задания
    private void Start_mission() {
       
		        // Finish clears mission_obj, so the next start creates a new prefab, this time
		        // without a parent.
		        if (!mission_obj){			
					mission_obj = Instantiate(Resources.Load("Prefabs/Building/Missions/" + Mission_names[cur_mission])) as GameObject;
					mission_obj.SendMessage("SetBuild_Info", this);
		        }
				
            // далеть превидущие активные задания в неактивные
            scr_Build_Home.Complete_element();
            player.GetComponent<IK_Manager>().mission = true;
            scr_UI_element.isMission = true;
            mission_obj.SendMessage("Take_Message", "Start_mission");
            scr_Warp_Room.gameObject.SetActive(false);
            // The current speed is stored before it is replaced, so Finish can bring it back.
            speed_time_normal = scr_UI_element.speed_time;
            scr_UI_element.speed_time = 0.5f;
            player.SendMessage("Active_Mission", true);

    }

    /// <summary>
    /// The bonus is 20 per builder level. For example, level 3 with a payment of 100 gives 160.
    /// </summary>
    public void Finish(int money) {
        int bl = PlayerPrefs.GetInt("Builderlvl");
        money += bl * 20;
        scr_UI_element.SendMessage("Take_message_phone_work", "02025");
        scr_UI_element.Congratulation(3, money, 0);
        PlayerPrefs.SetString("id_complete_aim", "0103");
        PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + money);
        // The index stops at 2, so finishing mission 2 keeps it at 2.
        if (cur_mission < 2) {
            cur_mission++;
            PlayerPrefs.SetInt("Build_mission", cur_mission);
        }
        bool isActive = !stocks.cement[0].text_count.transform.parent.parent.gameObject.activeSelf;
        Enable_Components(false);
        mission_obj = null;
        scr_UI_element.isMission = false;
        scr_Warp_Room.gameObject.SetActive(true);
        scr_UI_element.speed_time = speed_time_normal;
        player.SendMessage("Active_Mission", false);
        // If the clock reads 10 o'clock or earlier, it is moved forward to 11:59. That is past the
        // start window of 7 to 10 checked in Take_Messages.
        if (UI_element.time_world_h <= 10) {
            UI_element.time_world_h = 11;
            UI_element.time_world_m = 59;
        }


    }
	
	/// <summary>
	/// The counter panels of the mixers, generators and stocks are toggled. Water stocks are
	/// switched as whole objects instead, and garbage_container is not touched.
	/// </summary>
	public void Enable_Components(bool isEnable){
		   // активировать все бетономешалки
        for (int i = 0; i < concrete_Mixers.Length; i++) {
            concrete_Mixers[i].text_need_energy.transform.parent.parent.gameObject.SetActive(isEnable);
        }

        //для генераторов
        for (int i = 0; i < generators.Length; i++) {
            generators[i].fuel_Empty.transform.parent.gameObject.SetActive(isEnable);
        }

        //для стоков с цементом

        for (int i = 0; i < stocks.cement.Length; i++) {
            stocks.cement[i].text_count.transform.parent.parent.gameObject.SetActive(isEnable);
            stocks.cement[i].isPickable = isEnable;
        }
        //для стоков с песком
        for (int i = 0; i < stocks.sand.Length; i++) {
            stocks.sand[i].text_count.transform.parent.parent.gameObject.SetActive(isEnable);
            stocks.sand[i].isPickable = isEnable;
        }
        //для стоков с камнем
        for (int i = 0; i < stocks.stone.Length; i++) {
            stocks.stone[i].text_count.transform.parent.parent.gameObject.SetActive(isEnable);
            stocks.stone[i].isPickable = isEnable;
        }
        //для стоков с дровами
        for (int i = 0; i < stocks.wood.Length; i++) {
            stocks.wood[i].text_count.transform.parent.parent.gameObject.SetActive(isEnable);
            stocks.wood[i].isPickable = isEnable;
        }
        //для стоков с канистрами
        for (int i = 0; i < stocks.canisters.Length; i++) {
            stocks.canisters[i].text_count.transform.parent.parent.gameObject.SetActive(isEnable);
            stocks.canisters[i].isPickable = isEnable;
        }
		
		 //включить воду
        for (int i = 0; i < stocks.water.Length; i++) {
            stocks.water[i].gameObject.SetActive(isEnable);
        }
	}

    public void Take_Messages(string id_name) {
        if (id_name == "Start_mission") {
            // If the last building element is already in stage 3 or later, only message 0 is
            // shown. The array must hold at least one element.
            if (scr_Build_Home.state_element[scr_Build_Home.state_element.Length-1] >= 3) {
                message_manager.cur_id_text = 0; message_manager.SendMessage_text(false, this, 0);
                // The previous timer is stopped so that only the newest message's 8-second hide
                // runs.
                if (temp_Coroutine != null) {
                    StopCoroutine(temp_Coroutine);
                }
                temp_Coroutine = StartCoroutine(disable_message());                
            } else {
                                
                // The window is 7 to 10 inclusive, so an hour of 11 leads to message -1. At
                // builder level 0, Check_work_demands(2) must return false for the mission to
                // start; otherwise message 1 is shown.
                if (UI_element.time_world_h >= 7 & UI_element.time_world_h <= 10) {
                    if (PlayerPrefs.GetInt("Builderlvl") == 0) {
                        if (!scr_UI_element.GetComponent<GameUI>().Check_work_demands(2)) {
                            Start_mission();
                        } else {
                            message_manager.cur_id_text = 1; message_manager.SendMessage_text(false, this, 0);
                            if (temp_Coroutine != null) {
                                StopCoroutine(temp_Coroutine);
                            }
                            temp_Coroutine = StartCoroutine(disable_message());
                        }
                    }
                    else {
                        Start_mission();
                    }                    
                } else {
                    message_manager.cur_id_text = -1; message_manager.SendMessage_text(false, this, 0);
                    if (temp_Coroutine != null) {
                        StopCoroutine(temp_Coroutine);
                    }
                    temp_Coroutine = StartCoroutine(disable_message());
                }
                
            }
            
        }
    }

    /// <summary>
    /// If a hide timer is still pending, the message is hidden at once instead of staying on
    /// screen.
    /// </summary>
    private void OnDisable() {
        if (temp_Coroutine != null) {
            StopCoroutine(temp_Coroutine);
            scr_UI_element.text_message.transform.parent.GetComponent<Animator>().Play("Message_Disable");
        }
    }

    /// <summary>
    /// Waits 8 seconds, plays the hide animation and clears the handle so the next message does not
    /// try to stop it.
    /// </summary>
    IEnumerator disable_message() {
        yield return new WaitForSeconds(8);
        scr_UI_element.text_message.transform.parent.GetComponent<Animator>().Play("Message_Disable");
        temp_Coroutine = null;
    }
}
