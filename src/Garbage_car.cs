/*
 * Runs one garbage-collection mission as a state machine. Start gathers components from the main
 * camera and from the truck, moves the timer and failure panels onto the HUD, then calls Steps(-3)
 * for an intro that ends after six seconds or on Skip_talk. Steps sets cur_step and runs the entry
 * actions for that state. Update checks conditions every frame: whether the vehicle camera is
 * enabled, what parking.Update returns, and the pick-up flag. The fill of image_load stands for
 * the truck's load, and the dump turns it into money and extra time. Finish and Button_click hand
 * control back to the loader given through Take_Loader.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Garbage_car : MonoBehaviour
{

    /// <summary>
    /// One pickup site. An active parking_place marks the site as assigned in the current round.
    /// pos_container and rot_container hold the container pose captured by Take_resources, and each
    /// reset restores it.
    /// </summary>
    [System.Serializable]
    public class Garbage_work_point
    {
        public Transform container;
        public Radar_target radar_target;
        public GameObject garbage;
        public GameObject parking_place;

        /// <summary>
        /// Public fields marked HideInInspector are still serialized, so the poses captured in the
        /// editor persist with the scene.
        /// </summary>
        [HideInInspector]
        public Vector3 pos_container;

        [HideInInspector]
        public Quaternion rot_container;
    }

    [SerializeField]
    private Parking parking;
    [SerializeField]
    private Transform car;
    [SerializeField]
    private Radar_target car_radar_target;
    [SerializeField]
    private Transform[] car_ray_points;

    [SerializeField]
    private Garbage_work_point[] garbage_work_point;
    /// <summary>
    /// Index of the site being worked. It is set only through Take_Message, and steps 2 and 3 and
    /// Disable_garbage all read it.
    /// </summary>
    private int cur_id_point;

    [SerializeField]
    private Timer_manager time_manager;

    [SerializeField]
    private Mission_Message message_manager;

    [SerializeField]
    private LayerMask layer_mask;
    /// <summary>
    /// Current state. It is set to 100 when the mission ends so that no branch in Update matches
    /// again.
    /// </summary>
    private int cur_step;
    private int money;
    /// <summary>
    /// Pay for a full load. Step -2 adds 20 per level, so level 3 gives 260, and a half-full load
    /// then pays 130.
    /// </summary>
    private int addMoney = 200;

    [SerializeField]
    private Text text_cur_money;

    /// <summary>
    /// The fill amount is the truck's load. It runs from 0 to 1 in steps of 0.25.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image image_load;

    public Animator anim_timer_panel;
    public Animator anim_text_add_timer;
    public Animator anim_text_add_money;
    public Animator anim_Exam_failed;

    public Transform parking_place_container;

    private VehicleCamera scr_VehicleCamera;
    private IK_Manager scr_IK_Manager;
    private UI_element scr_UI_element;
    private GameControl scr_GameControl;
    private PlayerCamera scr_PlayerCamera;
    private GameUI scr_GameUI;

    public GameObject dump_parking_place;
    public GameObject[] car_enter_triggers;

    private Pool pool;

    private Look_at temp_arrow;
    private float test_timer;
    /// <summary>
    /// Set once the mission timer has expired. It stops Update from checking the timer again and
    /// sends step 0 and the dump visit onto the ending paths.
    /// </summary>
    private bool isTimeGone;
    private bool isStartMission;
    private Rigidbody car_Rigidbody;

    public Transform car_finish_point;
    public Transform player_finish_point;

    private int temp_lvl;
    /// <summary>
    /// Set when step 9 pays out, so that OnDisable does not add the same money a second time.
    /// </summary>
    private bool isAdded_money;

    public Radar_target radar_target_parking;

    public Localization_module[] localization_module;
    private Coroutine coroutine_start_timer;

    private GameObject loader;

    public Transform garbage_work_points_take;

    // Use this for initialization
    void Start()
    {

        // Localization is initialized first because localization_module[0].name later labels the
        // money text.
        foreach (Localization_module a in localization_module)
        {
            a.Initialization();
        }

        // Each of these components is expected on the main camera, and Start does not check for
        // missing ones.
        scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        scr_GameControl = Camera.main.GetComponent<GameControl>();
        scr_IK_Manager = Camera.main.GetComponent<PlayerCamera>().target.GetComponent<IK_Manager>();
        scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
        scr_GameUI = Camera.main.GetComponent<GameUI>();
        car_Rigidbody = car.GetComponent<Rigidbody>();
        // The values set in the inspector are overwritten here from the truck's children.
        // car_enter_triggers needs at least two slots and car_ray_points needs at least four.
        parking_place_container = car.FindChild("Parking_place");
        car_enter_triggers[0] = car.GetComponent<CarComponents>().handleTrigger.gameObject;
        car_enter_triggers[1] = car.GetComponent<CarComponents>().handleTrigger_right.gameObject;
        car_ray_points[0] = car.FindChild("Wheels").FindChild("Whell_lod_FR");
        car_ray_points[1] = car.FindChild("Wheels").FindChild("Whell_lod_FL");
        car_ray_points[2] = car.FindChild("Wheels").FindChild("Whell_lod_BR");
        car_ray_points[3] = car.FindChild("Wheels").FindChild("Whell_lod_BL");

        //Set IK
        scr_IK_Manager.Active_Mission(true);
        scr_UI_element.isMission = true;
        dump_parking_place.SetActive(false);

        pool = Camera.main.GetComponent<Pool>();
        // The arrow comes from the pool and stays hidden until a step points it at a target.
        temp_arrow = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
        if (temp_arrow.gameObject.activeSelf)
        { temp_arrow.gameObject.SetActive(false); }

        //set anim timer panel
        anim_timer_panel.transform.SetParent(Camera.main.GetComponent<UI_element>().text_player_money.transform.parent);
        anim_timer_panel.transform.localScale = new Vector3(1, 1, 1);
        anim_timer_panel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-145.0861f, -53.97824f);
        anim_timer_panel.gameObject.SetActive(true);

        anim_Exam_failed.transform.SetParent(Camera.main.GetComponent<UI_element>().text_player_money.transform.parent);
        anim_Exam_failed.transform.localScale = new Vector3(1.015f, 1.015f, 1);
        anim_Exam_failed.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        // Parking is initialized here, before any step hands it ray points.
        parking.Start();
        Steps(-3);
    }


    void OnDisable()
    {
        // Covers an exit before step 9. When the object is destroyed by Button_click or by Finish
        // called from it, any money earned so far is still added to the saved total.
        if(!isAdded_money  && money >0)
        PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + money);
    }

    // Update is called once per frame
    void Update()
    {
        test_timer += Time.deltaTime;

        // The timer is checked only after the intro. When time runs out with some load or money,
        // the run goes to step 7 (drive to the dump). With fill 0 and money 0 it goes to step 10
        // and fails at once.
        if (isStartMission)
        { 
        if (!isTimeGone && !time_manager.Update_timer())
        {
            if (image_load.fillAmount > 0 | money>0)
            { Steps(7); }
            else
            {
                Steps(10);
            }
        }
        }

        // Step 0 waits for the player to enter the truck. It then removes the truck's radar marker
        // and chooses the next state: 5 for a full load, 1 otherwise, or 7 once time is gone.
        if (cur_step == 0)
        {
            if (scr_VehicleCamera.enabled) {
                car_radar_target.Add_Remove_Target(false);
                if (!isTimeGone)
                {
                    if (image_load.fillAmount >= 1f)
                    { Steps(5); }
                    else
                    { Steps(1); }
                }
                else
                { Steps(7); }
                }
        }

        // Step 1 drives to a site using the wheel ray points. Getting out returns to step 0, and a
        // false result from parking.Update moves on to step 2.
        if (cur_step == 1)
        {
            if (!scr_VehicleCamera.enabled)
            { Steps(0); }
            if (!parking.Update())
            {
                Steps(2);
            }
        }
        // Step 2 waits until the player is carrying the container.
        if (cur_step == 2)
        {
            if (scr_IK_Manager.is_Pick_Up)
            { Steps(3); }
        }

        // Step 3 checks the container's own ray points against the truck slot. If the container is
        // dropped while not every ray point hits, the run goes back to step 2.
        if (cur_step == 3)
        {
            if (!parking.Update())
            {
                Steps(4);
            }
            if (!scr_IK_Manager.is_Pick_Up & parking.hit_count != parking.raycastPoint.Length)
            { Steps(2); }
        }

    //Последний мусор
        if (cur_step == 5)
        {
            // Steps 5 and 7 both move to step 6 once the truck is parked at the dump, and both
            // return to step 0 if the player leaves the truck.
            if (!parking.Update())
            {
                Steps(6);
            }
            if (!scr_VehicleCamera.enabled)
            { Steps(0); }
        }

        //время вышло
        if (cur_step == 7)
        {
            if (!parking.Update())
            {
                Steps(6);
            }
            if (!scr_VehicleCamera.enabled)
            { Steps(0); }
        }

        //Норм выполнил задание
        if (cur_step == 8 && scr_PlayerCamera.enabled)
        {
            // Steps 8 and 10 wait until the player camera is active, meaning the player is on
            // foot, before paying out in step 9.
            Steps(9);
        }
        //выполнил задание с нулём

        if (cur_step == 10 && scr_PlayerCamera.enabled)
        {
            Steps(9);
        }
    }

    /// <summary>
    /// Each block tests the field cur_step, not id_step. When a block calls Steps again, the blocks
    /// below it see the new state, which is why the chain -2 to -1 to 0 returns right after each
    /// call. Every call also resets test_timer.
    /// </summary>
    private void Steps(int id_step)
    {       
        cur_step = id_step;
        test_timer = 0f;

        //Запуск
        if (cur_step == -3)
        {
            //Hide control
            scr_UI_element.Enable_Warps(false);
            scr_UI_element.Enable_radar_vehicle(false);
            scr_GameUI.isHide_Controls = true;
            // Shows the intro message while the controls stay hidden. StartTimer or Skip_talk then
            // moves to step -2.
            message_manager.SendMessage_text(false, this, 0, true);
            coroutine_start_timer = StartCoroutine(StartTimer());
        }
        
        if (cur_step == -2)
        {
            // The saved level scales difficulty. Level 5 gives addMoney 300 and a starting timer
            // of 190 - 20 = 170 seconds. This block runs only once because step -2 is entered only
            // from StartTimer or Skip_talk.
            temp_lvl = PlayerPrefs.GetInt("Garbagerlvl");
            addMoney += (temp_lvl)*20;
            time_manager.StartTimer(true, 190- (temp_lvl) *4);
            anim_timer_panel.Play("Message_Enable");
            text_cur_money.text = localization_module[0].name + ": " + money + "$";
            image_load.fillAmount = 0;
            car_enter_triggers[0].SetActive(true);
            car_enter_triggers[1].SetActive(true);
            Steps(-1);
            return;
        }

        //Сброс
        if (cur_step == -1)
        {
            //ставим точки
            for (int a = 0; a < 4; a++)
            {
                // Picks random sites until four inactive ones are activated. Picking a site that
                // is already active undoes the increment with a-- and retries. This needs at least
                // four sites with an inactive parking_place, and every entry to this step comes
                // after steps 5 or 7 have cleared all sites. Four pickups at 0.25 each fill the
                // load exactly.
                int temp_i = UnityEngine.Random.Range(0, garbage_work_point.Length);
                if (!garbage_work_point[temp_i].parking_place.activeSelf)
                {
                    garbage_work_point[temp_i].container.position = garbage_work_point[temp_i].pos_container;
                    garbage_work_point[temp_i].container.rotation = garbage_work_point[temp_i].rot_container;
                    // The Pick_up tag is set here and reset to Untagged when sites are withdrawn
                    // in steps 5 and 7 and in Take_resources.
                    garbage_work_point[temp_i].container.gameObject.tag = "Pick_up";
                    if (!garbage_work_point[temp_i].garbage.activeSelf)
                    { garbage_work_point[temp_i].garbage.SetActive(true); }
                    garbage_work_point[temp_i].radar_target.Add_Remove_Target(true);
                    garbage_work_point[temp_i].parking_place.transform.FindChild("pointer").gameObject.SetActive(true);
                    garbage_work_point[temp_i].parking_place.gameObject.SetActive(true);
                }
                else
                {
                    a--;
                }
            }

            if (dump_parking_place.activeSelf)
            { dump_parking_place.SetActive(false); }

            Steps(0);
            return;
        }

        // Points the arrow at the truck and turns the enter triggers back on. GetRay(0) gives the
        // wheel points to parking, and steps 1, 5 and 7 check them.
        if (cur_step == 0)
        {
            //Arrow - cargarbage
            if (!temp_arrow.gameObject.activeSelf)
            { temp_arrow.gameObject.SetActive(true); }
            temp_arrow.Pos_target = car.gameObject;
            temp_arrow.Height_offset = 5;
            
            car_enter_triggers[0].SetActive(true);
            car_enter_triggers[1].SetActive(true);

            message_manager.cur_id_text = 0;
            car_radar_target.Add_Remove_Target(true);

            //Если не конец игры
            if (!isTimeGone)
            {
                message_manager.SendMessage_text(false, this, 0, false);
            }
            else
            {
                // After time is gone, the parking radar marker is removed and the fail message is
                // shown. Update's step 0 branch then sends the player back to step 7 once they are
                // in the truck.
                if (radar_target_parking.isAdded_to_radar)
                {
                    radar_target_parking.Add_Remove_Target(false);
                }

                message_manager.cur_id_text = 0;
                message_manager.SendMessage_text(false, this, 0, false);
                message_manager.SendMessage_text_fail();
            }

            GetRay(0);
        }

        if (cur_step == 1)
        {
            //выключаем стрелок
            if (temp_arrow.gameObject.activeSelf)
            { temp_arrow.gameObject.SetActive(false); }

            // A full load goes straight to the dump. The exact comparison works because four
            // additions of 0.25 give exactly 1 in float.
            if (image_load.fillAmount == 1f)
            { Steps(5); return; }
            else
            { message_manager.SendMessage_text(false, this, 0, false); }

        }

        //Едь к работе
        if (cur_step == 2)
        {
            //Arrow - garbage_work_point
            if (!temp_arrow.gameObject.activeSelf)
            { temp_arrow.gameObject.SetActive(true); }
            // This relies on cur_id_point having been set through Take_Message for the site the
            // truck just parked at.
            temp_arrow.Pos_target = garbage_work_point[cur_id_point].container.gameObject;
            temp_arrow.Height_offset = 2;

            // The enter triggers are disabled and the player is put out of the truck, so the
            // container is carried on foot. The site marker and the truck slot stay hidden until
            // step 3.
            car_enter_triggers[0].SetActive(false);
            car_enter_triggers[1].SetActive(false);

            scr_GameControl.GetOutVehicle();

            garbage_work_point[cur_id_point].parking_place.SetActive(false);
            parking_place_container.gameObject.SetActive(false); 

            message_manager.cur_id_text = 2;
            message_manager.SendMessage_text(false, this, 0, false);

            // Switches the parking check to the container's four ray points for step 3.
            GetRay(1);
        }

        //Паркуйся
        if (cur_step == 3)
        {
            if (!temp_arrow.gameObject.activeSelf)
            { temp_arrow.gameObject.SetActive(true); }
            temp_arrow.Pos_target = parking_place_container.gameObject;
            temp_arrow.Height_offset = 3;

            parking_place_container.gameObject.SetActive(true);
            RaycastHit hit;
            
            // Snaps the slot marker to the ground: a ray is cast down from 3 m above it, up to 10
            // m, on layer_mask, and the marker is placed 0.1 m above the hit. If nothing is hit,
            // the marker stays where it is.
            if (Physics.Raycast(parking_place_container.position + Vector3.up * 3f,Vector3.down, out hit, 10f, layer_mask))
            {
                parking_place_container.position = hit.point + new Vector3(0, 0.1f, 0);
            }

            message_manager.SendMessage_text(false, this, 0, false);
        }

        if (cur_step == 4)
        {
            // Steps 4 and 6 both start Disable_garbage, which chooses its branch from cur_step
            // when it starts.
            StartCoroutine(Disable_garbage());
        }

        //последний мусор
        if (cur_step == 5)
        {
            // Switches back to the wheel ray points for parking at the dump.
            GetRay(0);

            message_manager.cur_id_text = 4;
            message_manager.SendMessage_text(false, this, 0, false);

            //включить дамп палка
            dump_parking_place.SetActive(true);

            //Arrow - dump_parking_place
            if (!temp_arrow.gameObject.activeSelf)
            { temp_arrow.gameObject.SetActive(true); }
            temp_arrow.Pos_target = dump_parking_place.gameObject;
            temp_arrow.Height_offset = 5.5f;

            dump_parking_place.GetComponent<Radar_target>().Add_Remove_Target(true);

            // Withdraws every remaining active site so that the full truck can only go to the
            // dump. Step -1 then places four new sites.
            for (int a = 0; a < garbage_work_point.Length; a++)
            {
                if(garbage_work_point[a].parking_place.activeSelf)
                {
                    garbage_work_point[a].parking_place.SetActive(false);
                    garbage_work_point[a].radar_target.Add_Remove_Target(false);
                    garbage_work_point[a].container.gameObject.tag = "Untagged";
                }


            }
        }

        if (cur_step == 6)
        {
            StartCoroutine(Disable_garbage());
        }

        //время кончилось
        if (cur_step == 7)
        {
            // With this flag set, the dump visit ends in step 8 instead of starting a new round.
            isTimeGone = true;
            
            GetRay(0);
            parking_place_container.gameObject.SetActive(false);

            for (int a = 0; a < garbage_work_point.Length; a++)
            {
                if (garbage_work_point[a].parking_place.activeSelf)
                {
                    garbage_work_point[a].parking_place.SetActive(false);
                }
                if (garbage_work_point[a].radar_target.isAdded_to_radar)
                {
                    garbage_work_point[a].radar_target.Add_Remove_Target(false);
                }
                garbage_work_point[a].container.gameObject.tag = "Untagged";
            }

            // In the truck, the player is sent to the dump and the parking radar marker is shown.
            // On foot, any carried container is dropped and step 0 shows the fail message.
            if (scr_VehicleCamera.enabled)
            {
                message_manager.cur_id_text = 5;
                message_manager.SendMessage_text(false, this, 0, false);

                //включить дамп палка
                dump_parking_place.SetActive(true);

                //Arrow - dump_parking_place
                if (!temp_arrow.gameObject.activeSelf)
                { temp_arrow.gameObject.SetActive(true); }
                temp_arrow.Pos_target = dump_parking_place.gameObject;
                temp_arrow.Height_offset = 5.5f;

                //Перемещаем целю в местоположение парковки
                radar_target_parking.Add_Remove_Target(true);
                radar_target_parking.radar_source.isInBorder = true;
            }
            else
            {
                if (scr_IK_Manager.is_Pick_Up)
                { scr_IK_Manager.Button_Down(); }
                Steps(0);
            }
        }

        //Норм выполнил задание
        if (cur_step == 8)
        {
            // Step 8 is the success ending. The player is taken out of the truck and the HUD is
            // switched off, and Update then waits for the player camera before step 9.
            if (scr_VehicleCamera.enabled)
            { scr_GameControl.GetOutVehicle(); }
            scr_GameUI.enabled = false;
            scr_GameUI.panels.playerControl.SetActive(false);
            scr_GameUI.panels.vehicleControl.SetActive(false);
        }
        //Норм выполнил задание
        if (cur_step == 9)
        {
            // Pays out and ends the mission. isAdded_money is set before the payout so that
            // OnDisable skips it, and cur_step is set to 100 before Finish.
            temp_arrow.gameObject.SetActive(false);
            message_manager.Hide_Message();
            anim_timer_panel.Play("Message_Disable");
            parking.panel_parking.gameObject.SetActive(false);
            isAdded_money = true;

            scr_UI_element.Congratulation(3, money, 0);
            PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + money);
            // The extra congratulation is shown only while the saved Garbagerexp is 0.
            if (PlayerPrefs.GetFloat("Garbagerexp") == 0)
            {
                scr_UI_element.Congratulation(2, 0, 1);
            }
            PlayerPrefs.SetString("id_complete_aim","0102");

            // The number appended to "010" is 8% of the money, clamped to 10..50. 400$ gives 32,
            // so "01032". 100$ gives 8, which is clamped to 10, so "01010".
            scr_UI_element.SendMessage("Take_message_phone_work", "010"+ (int)Mathf.Clamp(money * 0.08f, 10, 50));

            cur_step = 100;
            Finish();
        }

        if (cur_step == 10)
        {
            // Step 10 is the failure ending with nothing delivered. Time_gone_empty sets cur_step
            // to 100 before its first yield.
            isTimeGone = true;
            scr_GameUI.enabled = false;
            scr_GameUI.panels.playerControl.SetActive(false);
            scr_GameUI.panels.vehicleControl.SetActive(false);
            StartCoroutine(Time_gone_empty()); 
        }
    }

    /// <summary>
    /// Restores mission flags and the HUD, wakes the loader, resets the truck drag (Time_gone_empty
    /// may have set 999), and destroys the panels and this object. Take_Loader must have run
    /// beforehand, because loader is used here.
    /// </summary>
    private void Finish()
    {
        //Set IK
        scr_IK_Manager.Active_Mission(false);
        scr_UI_element.isMission = false;

        car_enter_triggers[0].SetActive(false);
        car_enter_triggers[1].SetActive(false);


     
        scr_GameUI.enabled = true;


        for (int a = 0; a < garbage_work_point.Length; a++)
        {
            // Containers that have no parent are put under this object, so they are destroyed
            // along with it.
            if (!garbage_work_point[a].container.parent)
            { garbage_work_point[a].container.SetParent(transform); }
            garbage_work_point[a].radar_target.Add_Remove_Target(false);
        }

        loader.SetActive(true);
        car_Rigidbody.drag = 0.01f;

        scr_GameUI.panels.button_get_in_vehicle.SetActive(false);
        scr_UI_element.Enable_Warps(true);
        scr_UI_element.Enable_radar_vehicle(true);

        Destroy(anim_timer_panel.gameObject);
        Destroy(parking.panel_parking);
        Destroy(anim_Exam_failed.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Id 0 gives parking the truck's wheel points. Id 1 gives it the current container's
    /// Ray_point_0..3. Any other id only hides the parking panel.
    /// </summary>
    public void GetRay(int id_get)
    {
        if (id_get == 0)
        {
            parking.GetRayPoints(car_ray_points);
        }
        if (id_get == 1)
        {
            Transform[] temp_ray_point = new Transform[4];
            temp_ray_point[0] = garbage_work_point[cur_id_point].container.FindChild("Ray_point_0");
            temp_ray_point[1] = garbage_work_point[cur_id_point].container.FindChild("Ray_point_1");
            temp_ray_point[2] = garbage_work_point[cur_id_point].container.FindChild("Ray_point_2");
            temp_ray_point[3] = garbage_work_point[cur_id_point].container.FindChild("Ray_point_3");
            parking.GetRayPoints(temp_ray_point);
        }
        parking.panel_parking.SetActive(false);
    }

    /// <summary>
    /// Взять метку
    /// </summary>
    /// <param name="id_point"></param>
    public void Take_Message(int id_point)
    {
        cur_id_point = id_point;
    }

    /// <summary>
    /// Button 0 ends the mission through Finish. Button 1 does the same teardown inline and then
    /// has the loader start a fresh mission before this object is destroyed.
    /// </summary>
    public void Button_click(int id_button)
    {
        scr_UI_element.anim_image_warp.Play("Location_very_long_disable");
        if (id_button == 0)
        {
            Finish();
        }
        else if (id_button == 1)
        {
            scr_GameUI.enabled = true;

            for (int a = 0; a < garbage_work_point.Length; a++)
            {
                if (!garbage_work_point[a].container.parent)
                { garbage_work_point[a].container.SetParent(transform); }
                garbage_work_point[a].radar_target.Add_Remove_Target(false);
            }

            car_radar_target.Add_Remove_Target(false);

            loader.SetActive(true);
            car_Rigidbody.drag = 0.01f;

            // Load_mission creates the new mission and deactivates the loader again, so the
            // loader.SetActive(true) above only lasts until this call.
            loader.GetComponent<Load_Garbage_mission>().Load_mission(0);

            scr_UI_element.Enable_Warps(true);
            scr_UI_element.Enable_radar_vehicle(true);

            Destroy(anim_timer_panel.gameObject);
            Destroy(parking.panel_parking);
            Destroy(anim_Exam_failed.gameObject);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Ends the intro early. Stopping StartTimer keeps Steps(-2) from running twice.
    /// </summary>
    public void Skip_talk()
    {
        message_manager.Hide_Talking();
        StopCoroutine(coroutine_start_timer);
        isStartMission = true;
        scr_GameUI.isHide_Controls = false;
        Steps(-2);
    }

    IEnumerator StartTimer()
    {
        yield return new WaitForSeconds(6);
        Debug.Log("corroutine");
        isStartMission = true;
        scr_GameUI.isHide_Controls = false;
        Steps(-2);
    }

    IEnumerator Finish_corroutine()
    {
        cur_step = 100;
        scr_UI_element.anim_image_warp.Play("Location_very_long");
        yield return new WaitForSeconds(0.05f);
        Finish();
    }


    /// <summary>
    /// The code before the first yield, including cur_step = 100, runs right away when started from
    /// step 10. After 0.5 s it hides the HUD, freezes the truck with drag 999 and zero velocity,
    /// and moves the truck, and the player if on foot, to the finish points. The failure panel
    /// appears 1 s or 2 s later.
    /// </summary>
    IEnumerator Time_gone_empty()
    {
        cur_step = 100;
        scr_UI_element.anim_image_warp.Play("Location_very_long");
        yield return new WaitForSeconds(0.5f);
        temp_arrow.gameObject.SetActive(false);
        message_manager.Hide_Message_fail();
        anim_timer_panel.Play("Message_Disable");
        parking.panel_parking.gameObject.SetActive(false);
        car_Rigidbody.drag = 999f;
        if (scr_PlayerCamera.enabled)
        {
            car_Rigidbody.velocity = Vector3.zero;
            car.position = car_finish_point.position;
            car.rotation = car_finish_point.rotation;

            // Drops the container if the player is still carrying it.
            if (scr_IK_Manager.is_Pick_Up)
            { scr_IK_Manager.Up_Down(); }

            scr_GameUI.player.position = player_finish_point.position;
            scr_GameUI.player.rotation = player_finish_point.rotation;
            yield return new WaitForSeconds(1f);
            anim_Exam_failed.gameObject.SetActive(true);
        }
        else
        {
            car_Rigidbody.velocity = Vector3.zero;
            car.position = car_finish_point.position;
            car.rotation = car_finish_point.rotation;

            car_enter_triggers[0].SetActive(false);
            car_enter_triggers[1].SetActive(false);
            scr_GameControl.GetOutVehicle();
            yield return new WaitForSeconds(2f);
            anim_Exam_failed.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Started from step 4 (container loaded) or step 6 (at the dump). The branch is chosen from
    /// cur_step before the first yield.
    /// </summary>
    IEnumerator Disable_garbage()
    {

        //Последний мусор момент
        if (cur_step == 6)
        {
            scr_UI_element.anim_image_warp.Play("Location_very_long");
            yield return new WaitForSeconds(0.5f);

            if (image_load.fillAmount > 0f)
            {
                // The payout scales with the load. With addMoney 220 and fill 0.75, 165 is added.
                int temp_add_money = (int)(addMoney * image_load.fillAmount);

                money += temp_add_money;
                if (!anim_text_add_money.gameObject.activeSelf)
                { anim_text_add_money.gameObject.SetActive(true); }
                text_cur_money.text = localization_module[0].name + ": " + money + "$";
                anim_text_add_money.GetComponent<Text>().text = "+" + temp_add_money + "$";
                anim_text_add_money.Play("Play");
            }

            image_load.fillAmount = 0;
            dump_parking_place.GetComponent<Radar_target>().Add_Remove_Target(false);

            if (!isTimeGone)
            {
                if (!anim_text_add_timer.gameObject.activeSelf)
                { anim_text_add_timer.gameObject.SetActive(true); }
                anim_text_add_timer.Play("Play");
                // A dump visit adds 90 - 4 × level seconds to the remaining time, so level 2 adds
                // 82. Step -1 then places four new sites.
                float t_add_time = 90 - temp_lvl * 4;
                anim_text_add_timer.GetComponent<Text>().text = "+" + t_add_time + " sec";
                time_manager.StartTimer(true, time_manager.time_count + t_add_time);
                Steps(-1);
            }
            else
            {
                Steps(8);
            }
        }
        else
        {
            scr_UI_element.anim_image_warp.Play("Location_very_long");
            yield return new WaitForSeconds(0.5f);
            if (scr_IK_Manager.is_Pick_Up)
            { scr_IK_Manager.Up_Down(); }

            parking_place_container.gameObject.SetActive(false); 
            garbage_work_point[cur_id_point].garbage.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            //Время и деньги
            image_load.fillAmount += 0.25f;

            garbage_work_point[cur_id_point].radar_target.Add_Remove_Target(false);
            if (!anim_text_add_timer.gameObject.activeSelf)
            { anim_text_add_timer.gameObject.SetActive(true); }
            // Each loaded container adds a quarter load and 50 - 2 × level seconds, so level 3
            // adds 44. The fourth container fills the load to 1, and step 0 then sends the truck
            // to the dump.
            float t_add_time = 50 - temp_lvl * 2;
            anim_text_add_timer.GetComponent<Text>().text = "+" + t_add_time + " sec";
            time_manager.StartTimer(true, time_manager.time_count + t_add_time);
            anim_text_add_timer.Play("Play");

            Steps(0);
        }
    }

    /// <summary>
    /// Receives the object that created this mission. Finish and Button_click both reactivate it.
    /// </summary>
    public void Take_Loader(GameObject _temp_loader)
    {
        loader = _temp_loader;
    }


    /// <summary>
    /// Editor command that fills garbage_work_point from the children of garbage_work_points_take.
    /// It renames them point_0, point_1 and so on, and captures each container's pose. The array
    /// must have at least as many entries as there are children.
    /// </summary>
    [ContextMenu("Take_points")]
    public void Take_resources()
    {
        for (int a = 0;a < garbage_work_points_take.childCount;a++)
        {
            garbage_work_points_take.GetChild(a).name = "point_" + a;
            garbage_work_point[a].container = garbage_work_points_take.GetChild(a).FindChild("Garbage_container");
            garbage_work_point[a].container.tag = "Untagged";

            garbage_work_point[a].pos_container = garbage_work_point[a].container.position;
            garbage_work_point[a].rot_container = garbage_work_point[a].container.rotation;

            garbage_work_point[a].radar_target = garbage_work_point[a].container.gameObject.GetComponent<Radar_target>();
            garbage_work_point[a].garbage = garbage_work_point[a].container.FindChild("Garbage").gameObject;
            garbage_work_point[a].parking_place = garbage_work_points_take.GetChild(a).FindChild("Parking").gameObject;
        }
    }

}
