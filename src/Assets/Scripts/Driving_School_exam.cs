/*
 * Runs one driving-school exam inside a room. Start reads the chosen exam index from PlayerPrefs,
 * spawns or moves the exam vehicle, turns on its cones and first waypoint group, and sets the time
 * and cone budgets. Update starts the countdown once the vehicle camera is enabled, then runs the
 * timer, the parking checks, the stop-and-get-out sequence and the warp out. Waypoint triggers and
 * cone hits report back through Take_Message, which advances cur_waypoint or spends a cone. A
 * failure ends in destr showing the fail panel, from which Button_exam warps out or restarts,
 * while passing every waypoint goes through Finish.
 */
using UnityEngine;
using System.Collections;

public class Driving_School_exam : MonoBehaviour {
    UI_element scr_UI_element;
    VehicleCamera scr_VehicleCamera;
    GameControl scr_GameControl;
    GameUI scr_GameUI;

    /// <summary>
    /// Settings for one exam; requirements is indexed by cur_exam, so the array order fixes which
    /// settings each exam index gets.
    /// </summary>
    [System.Serializable]
    public class Driving_school_requirements
    {
        public string name;
        public float time;
        public int cones;
        public GameObject vehicle_prefab;
        public Vector3 spawn_offset;
        public GameObject go_cones;
        /// <summary>
        /// Visited strictly in order; Take_Message enables them one at a time as cur_waypoint
        /// advances.
        /// </summary>
        public GameObject[] way_trigger_points;
        /// <summary>
        /// Index 0 is shown at waypoint 2 and index 1 at waypoint 11, only for exams 1 and 2.
        /// </summary>
        public GameObject[] parking_places;
    }
    public int cone_count; //текущее значения конусов, устанавливается при загрузке мини-игры

    public Transform point_vehicle;

    Transform exam_vehicle;

    Transform player;

    [Header("Должно быть в таком же порядке как в скрипте Driving_scgool_room/licences!!!!!!")]
    public Driving_school_requirements[] requirements;
    /// <summary>
    /// Stays -1 until Start reads the saved exam index.
    /// </summary>
    int cur_exam = -1; //для какого экзамена грузить скрипт

    int _minute; //например 04:23 (минут:сек)
    int _sec; //например 04:23 (минут:сек)

    int cur_waypoint; //текущая точка на котогорой должна была сработать какая то из Exams_triggers

    [HideInInspector]
    public int restart_value; //нужно для того чтобы подкрутить время и количество конусов

    /// <summary>
    /// Seconds left; it only counts down while isStartTimer is true.
    /// </summary>
    private float time_count;

    /// <summary>
    /// True from the moment the player is at the wheel until timeout, running out of cones or
    /// finishing.
    /// </summary>
    private bool isStartTimer;

    private bool isFinish;

    /// <summary>
    /// Keeps the finish warp from being started more than once.
    /// </summary>
    private bool isWarp_out;

    public UnityEngine.UI.Text text_timer;
    public UnityEngine.UI.Text text_cones;
    public Animator anim_exam_panel;
    public Animator anim_exam_failed;
    public Animator anim_cones_text;
    public Animator anim_male;

    [SerializeField]
    private Parking parking;

    public Warp_Room scr_Warp_Room;

    /// <summary>
    /// Asks Update to brake the vehicle; it is cleared once the speed drops low enough.
    /// </summary>
    private bool isVehicleStop;

    private Rigidbody rb_vehicle;

    /// <summary>
    /// Wheel transforms in FR, FL, BR, BL order, handed to parking for its checks.
    /// </summary>
    private Transform[] car_ray_points = new Transform[4];

    public UnityEngine.UI.Text text_fail_exam;
    public UnityEngine.UI.Text text_fail_question;
    public UnityEngine.UI.Text text_fail_no;
    public UnityEngine.UI.Text text_fail_yes;
    public UnityEngine.UI.Text text_fail_description;

    public Transform[] sit_pointers;
    public Look_at arrow_one;

    public Mission_Cameras camera_manager;
    public Mission_Message message_manager;
    public Localization_manager localization_manager;

    public bool isTest;

    void Start () 
    {
        // Must run first, because translates is read further down in Start.
        localization_manager.Initialization();

        cur_exam = PlayerPrefs.GetInt("CurDrivingExam");

        // For exam 0 the parent of the "no" text is hidden, so that option is missing from the
        // fail dialog.
        if (cur_exam == 0)
        {
            text_fail_no.transform.parent.gameObject.SetActive(false);
        }

        //задаем скрипты
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
        scr_GameControl = Camera.main.GetComponent<GameControl>();
        scr_GameUI = Camera.main.GetComponent<GameUI>();

        //включаем мигающие триггеры комнат
        scr_UI_element.Enable_change_light(true);

        Camera.main.SendMessage("Look_camera_forward");


        

        // Read from the warp room before that room is disabled further down.
        player = scr_Warp_Room.player.transform;

        //задаем положение панели анимации с таймером
        anim_exam_panel.transform.SetParent(scr_UI_element.text_player_money.transform.parent);
        // SetParent keeps the world transform, so scale and anchored position are reset to fit the
        // new parent.
        anim_exam_panel.transform.localScale = new Vector3(1, 1, 1);
        anim_exam_panel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-145.0861f,-53.97824f);
        anim_exam_panel.gameObject.SetActive(true);

        //задаем положение панели анимации провала экзамена
        anim_exam_failed.transform.SetParent(scr_UI_element.text_player_money.transform.parent.parent);
        anim_exam_failed.transform.localScale = new Vector3(1, 1, 1);
        anim_exam_failed.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        //спавним автомобиль для экзамена
        if ((cur_exam>=0) & (cur_exam<requirements.Length))
        {
            // On first load there is no vehicle; after a restart Restart_exam passes the old
            // vehicle to the new instance, so it is moved back instead of spawning a second one.
            if (!exam_vehicle)
            {
                exam_vehicle = Instantiate(requirements[cur_exam].vehicle_prefab, point_vehicle.position + requirements[cur_exam].spawn_offset, point_vehicle.rotation).transform;
            }
            else
            {
                exam_vehicle.position = point_vehicle.position + requirements[cur_exam].spawn_offset;
                exam_vehicle.rotation = point_vehicle.rotation;
            }

            //включаем конусы
            requirements[cur_exam].go_cones.SetActive(true);

            //включаем первую точку, на которой должны сработать триггеры
            requirements[cur_exam].way_trigger_points[0].transform.parent.gameObject.SetActive(true);

            rb_vehicle = exam_vehicle.GetComponent<Rigidbody>();

            //устанавливаем значения таймера и конусов
            time_count = requirements[cur_exam].time;//указываем количество секунд на прохождения теста
            cone_count = requirements[cur_exam].cones;//указываем количество конусов на прохождения теста
            // Label is translates[6] followed by the count, e.g. "<label>: 5".
            text_cones.text = localization_manager.translates[6].name + ": " + cone_count;
        }
        // Exam 0 uses a bike: both sit pointers go to the handlebar triggers and stay hidden until
        // Update sees the instructor's intro end.
        if (cur_exam == 0)
        {
            sit_pointers[0].position = exam_vehicle.GetComponent<BikeComponents>().handleTrigger.position;
            sit_pointers[1].position = exam_vehicle.GetComponent<BikeComponents>().handleTriggerRight.position;
            sit_pointers[0].gameObject.SetActive(false);
            sit_pointers[1].gameObject.SetActive(false);

            arrow_one.Pos_target = exam_vehicle.gameObject;
            arrow_one.Height_offset = 3;
            arrow_one.gameObject.SetActive(false);
        }
        else
        {
            //включаем ообщение "включи камеру"
            message_manager.cur_id_text = 2;
            // Message id 2 is shown for the car exams.
            message_manager.SendMessage_text(false, this, 0, false);

            sit_pointers[0].position = exam_vehicle.GetComponent<CarComponents>().handleTrigger.position;
            // A car may lack a right-hand trigger; then the second pointer is simply hidden.
            if (exam_vehicle.GetComponent<CarComponents>().handleTrigger_right)
            {
                sit_pointers[1].position = exam_vehicle.GetComponent<CarComponents>().handleTrigger_right.position;
            }
            else
            {
                sit_pointers[1].gameObject.SetActive(false);
            }


            arrow_one.Pos_target = exam_vehicle.gameObject;
            // Inside this branch exam 0 never arrives, so only exam 1 gets the lower arrow height
            // here.
            if (cur_exam == 0 | cur_exam == 1)
            {
                arrow_one.Height_offset = 3;
            }
            else
            {
                arrow_one.Height_offset = 5.5f;
            }
        }
        
        //запихиваем точки для автомобиля
        if ((exam_vehicle)&(cur_exam == 1 | cur_exam == 2))
        {
            car_ray_points[0] = exam_vehicle.FindChild("Wheels").FindChild("Whell_lod_FR");
            car_ray_points[1] = exam_vehicle.FindChild("Wheels").FindChild("Whell_lod_FL");
            car_ray_points[2] = exam_vehicle.FindChild("Wheels").FindChild("Whell_lod_BR");
            car_ray_points[3] = exam_vehicle.FindChild("Wheels").FindChild("Whell_lod_BL");
            //если машина не с очень высоким лодом меняем FindChild
			if (!car_ray_points[0])
				car_ray_points[0] = exam_vehicle.FindChild ("Wheels").FindChild ("FR");
			if (!car_ray_points[1])
				car_ray_points[1] = exam_vehicle.FindChild ("Wheels").FindChild ("FL");
			if (!car_ray_points[2])
				car_ray_points[2] = exam_vehicle.FindChild ("Wheels").FindChild ("BR");
			if (!car_ray_points[3])
				car_ray_points[3] = exam_vehicle.FindChild ("Wheels").FindChild ("BL");

            // Parking gets the wheel points before its own Start runs.
            parking.GetRayPoints(car_ray_points);

            parking.Start();
        }
        // Kept off until Update sees the player at least 2.3 units away, and only for exams other
        // than 0.
        scr_Warp_Room.gameObject.SetActive(false);

        camera_manager.Initialization(message_manager, this);
        // Exam 0 opens with an intro: the first camera lerps and the instructor talks.
        if (cur_exam == 0)
        {
            camera_manager.cameras[0].isCanLerp = true;
            anim_male.SetBool("IsTalking", true);
        }
        // Worked example: restart_value 3 adds 9 seconds and 1 cone; 4 adds 12 seconds and 2
        // cones; below 3 nothing changes.
        if (restart_value >= 3)
        {
            time_count += restart_value * 3;
            cone_count += restart_value - 2;
            text_cones.text = localization_manager.translates[6].name + ": " + cone_count;
        }
	}
	
	void Update () 
    {
        //для проигрывания анимации включения видео.Ибо в 59 версии запустить анимацию автостартом + нельзя(ошибка)
        camera_manager.Comparison();

        //обработка таймера и конусов
        if (isStartTimer)
        {
            //таймер
            time_count -= Time.deltaTime;
            // Timeout: the timer stops, braking is requested and the controls are hidden; destr
            // then shows the timeout reason, since cones are left.
            if (time_count<=0)
            {
                time_count = 0f;
                isStartTimer = false;

                //отмена машины
                isVehicleStop = true;

                scr_UI_element.scr_arrow.gameObject.SetActive(false);//выключение стрелки
                scr_GameUI.enabled = false;
                scr_GameUI.panels.vehicleControl.SetActive(false);
                parking.panel_parking.gameObject.SetActive(false);

            }
            // Example: 263.7 seconds gives 4 minutes and 23 seconds, "4:23"; 65.2 gives 1 and 5,
            // padded to "1:05".
            _minute = Mathf.FloorToInt(time_count / 60);
            _sec = (int)(time_count - (_minute) * 60);
            if (_sec < 10)
            {
                text_timer.text = localization_manager.translates[7].name + " " + _minute + ":" + ("0") + _sec;
            }
            else
            {
                text_timer.text = localization_manager.translates[7].name + " " + _minute + ":" + _sec;
            }

        }
        else if ((!anim_exam_panel.GetCurrentAnimatorStateInfo(0).IsName("Message_Enable"))&(scr_VehicleCamera.enabled))
        {
            isStartTimer = true;
            if (sit_pointers[0].gameObject.activeSelf)
            {
                sit_pointers[0].gameObject.SetActive(false);
            }
            if (sit_pointers[1].gameObject.activeSelf)
            {
                sit_pointers[1].gameObject.SetActive(false);
            }
            arrow_one.gameObject.SetActive(false);
            message_manager.SendMessage_text(false, this, 0, false);

            //включаем первый граф.пункт
            requirements[cur_exam].way_trigger_points[cur_waypoint].SetActive(true);

            //включаем стрелку
            scr_UI_element.scr_arrow.Target = requirements[cur_exam].way_trigger_points[cur_waypoint].transform;//назначаем цель стрелки
            scr_UI_element.scr_arrow.gameObject.SetActive(true);//включаем стрелку

            anim_exam_panel.Play("Message_Enable");
        }

        // Runs once at the end of the exam 0 intro: clearing IsTalking stops it repeating, and the
        // sit pointers and arrow appear.
        if (cur_exam == 0 && !isStartTimer && !camera_manager.isWork && anim_male.GetBool("IsTalking"))
        {
            anim_male.SetBool("IsTalking", false);
            message_manager.SendMessage_text(false, this, 0, false);
            sit_pointers[0].gameObject.SetActive(true);
            sit_pointers[1].gameObject.SetActive(true);
            arrow_one.gameObject.SetActive(true);
        }

        //парковка в коде
        if ((cur_exam == 2|cur_exam==1) & (cur_waypoint == 2|cur_waypoint == 11) & isStartTimer)//прохождения парковки
        {
            if (!parking.Update())
            {
                Take_Message("next_way_point");
            }
        }

        if (isVehicleStop)
        {
            // Each frame the velocity moves a share of Time.deltaTime times 8 toward zero; at a
            // magnitude of 2 or less it is zeroed and the player gets out.
            rb_vehicle.velocity = Vector3.Lerp(rb_vehicle.velocity, Vector3.zero, Time.deltaTime * 8);

            if (rb_vehicle.velocity.magnitude <= 2)
            {                
                    rb_vehicle.velocity = Vector3.zero;
                    scr_GameControl.GetOutVehicle();
                    isVehicleStop = false;
                    // A finished exam also brakes here, but only a failed one goes on to the fail
                    // panel.
                    if (!isFinish)
                        StartCoroutine(destr());                                   
            }
        }

        //обработка обновления комнаты для прохода в дверь
        if (cur_exam!=0)
        {
            // Enables the door back out once the player has moved away from it.
            if ((!scr_Warp_Room.gameObject.activeSelf) & (Vector3.Distance(player.position, scr_Warp_Room.transform.position) >= 2.3f))
            {
                scr_Warp_Room.gameObject.SetActive(true);
            }
        }

        //обработка для завершения мини-игры
        if (isFinish)
        {
            // Waits until the congratulation animation object is inactive, then warps out once.
            if (!isWarp_out && !scr_UI_element.driving_licence_sources.anim_driving_licence_cong.gameObject.activeSelf)
            {
                isWarp_out = true;
                scr_UI_element.anim_image_warp.Play("Locate");
                StartCoroutine(Warp_in_time(0.3f));
                scr_GameUI.mapUI.mini_map_black.gameObject.SetActive(false);
                message_manager.Hide_Message();
                scr_UI_element.scr_arrow.gameObject.SetActive(false);
                scr_GameUI.enabled = true;
            }      
        }
        //обработка прохождения всех граф.пунктов
        else if (cur_waypoint == requirements[cur_exam].way_trigger_points.Length)
        {
            Finish();

            isStartTimer = false;

            isVehicleStop = true;

            scr_UI_element.scr_arrow.gameObject.SetActive(false);
            scr_UI_element.scr_arrow.Target = null;
            scr_GameUI.enabled = false;
            scr_GameUI.panels.vehicleControl.SetActive(false);
        }
    }

    /// <summary>
    /// Called with a string id from cone and waypoint triggers; any other id does nothing.
    /// </summary>
    public void Take_Message(string id_name)
    {
        //при столкновении с конусом
        if (id_name=="Bump_cone" && isStartTimer)
        {
            cone_count--;
            text_cones.text = localization_manager.translates[6].name + ": " + cone_count;
            anim_cones_text.Play("Bump");

            if (cone_count<=0)
            {
                isStartTimer = false;

                isVehicleStop = true;//остановка машины
                //провал миссии
                scr_UI_element.scr_arrow.gameObject.SetActive(false);
                scr_UI_element.scr_arrow.Target = null;
                scr_GameUI.enabled = false;
                scr_GameUI.panels.vehicleControl.SetActive(false);
            }
        }
        //если нужно переключиться на следующий граф.пункт
        if (id_name=="next_way_point")
        {
            cur_waypoint++;
            // Past the last waypoint only the arrow is hidden; Update then sees the full count and
            // finishes.
            if (cur_waypoint<requirements[cur_exam].way_trigger_points.Length)
            {
                requirements[cur_exam].way_trigger_points[cur_waypoint].SetActive(true);
                scr_UI_element.scr_arrow.Target = requirements[cur_exam].way_trigger_points[cur_waypoint].transform;
            }
            else
            {
                scr_UI_element.scr_arrow.gameObject.SetActive(false);
            }

            //обработка парковки
            if (cur_exam==2 | cur_exam == 1)
            {
                // Waypoint 2 opens the first parking place, 3 closes it, and 11 opens the second
                // and resends the wheel points.
                if (cur_waypoint==2)
                {
                    parking.panel_parking.gameObject.SetActive(true);
                    requirements[cur_exam].parking_places[0].SetActive(true);
                }
                else if (cur_waypoint == 3)
                {
                    parking.panel_parking.gameObject.SetActive(false);
                    requirements[cur_exam].parking_places[0].SetActive(false);
                }
                else if (cur_waypoint == 11)
                {
                    parking.panel_parking.gameObject.SetActive(true);
                    parking.GetRayPoints(car_ray_points);
                    requirements[cur_exam].parking_places[1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Only the exam 0 intro can be skipped; it stops the current camera lerp.
    /// </summary>
    public void Skip_talk()
    {
        if (cur_exam == 0)
        {
            camera_manager.Stop_Lerp_Camera(camera_manager.cur_cam);
        }
    }

    /// <summary>
    /// Ids 0 and 3 both warp the player out and 1 restarts; for every id the minimap and GameUI are
    /// turned back on.
    /// </summary>
    public void Button_exam(int id_button)
    {
        if (id_button==0)
        {
            scr_UI_element.anim_image_warp.Play("Locate");
            StartCoroutine(Warp_in_time(0.3f));
            scr_GameUI.mapUI.mini_map_black.gameObject.SetActive(false);
            message_manager.Hide_Message_fail();
            scr_UI_element.scr_arrow.gameObject.SetActive(false);
        }

        if (id_button==1)
        {
            // Destroy is deferred to the end of the frame, so the lines after this call still run.
            Restart_exam();
        }

        if (id_button == 3)
        {
            scr_UI_element.anim_image_warp.Play("Locate");
            StartCoroutine(Warp_in_time(0.3f));
            scr_GameUI.mapUI.mini_map_black.gameObject.SetActive(false);
            message_manager.Hide_Message_fail();
            scr_UI_element.scr_arrow.gameObject.SetActive(false);
        }
        scr_GameUI.panels.miniMap.SetActive(true);
        scr_GameUI.enabled = true;
    }

    public void Restart_exam()
    {
        // Panels moved onto other parents come back under this object so they are destroyed along
        // with it.
        parking.panel_parking.transform.SetParent(this.transform);
        anim_exam_panel.transform.SetParent(this.transform);
        anim_exam_failed.transform.SetParent(this.transform);

        scr_UI_element.anim_image_warp.Play("Location_very_long_disable");

        // A fresh room is loaded from Resources at the same position, and its WarpPoint is set up
        // like this room's, with the same Point2.
        GameObject copy_room = Instantiate((GameObject)Resources.Load("Prefabs/Rooms/Driving_school_exam_place"), this.transform.position, Quaternion.identity);
        Warp_Room copy_room_script = copy_room.transform.FindChild("WarpPoint").GetComponent<Warp_Room>();
        copy_room_script.Point2 = scr_Warp_Room.Point2;
        copy_room_script.transform.FindChild("Enter_Circle").GetComponent<MeshRenderer>().enabled = false;
        copy_room_script.isWarp = false;
        copy_room_script._resp = true;
        copy_room_script.player = player.gameObject;

        scr_UI_element.temp_room = copy_room;

        // These are set before the copy's Start runs, so it reuses the vehicle and applies the
        // larger restart bonus.
        copy_room.GetComponent<Driving_School_exam>().exam_vehicle = exam_vehicle;
        copy_room.GetComponent<Driving_School_exam>().restart_value = restart_value + 1;

        Destroy(this.gameObject);

        // The player is moved after Destroy; that is fine because the object goes away only at the
        // end of the frame.
        player.position = copy_room_script.transform.position;
        player.rotation = copy_room_script.transform.rotation;
    }

    public void Finish()
    {
        parking.panel_parking.gameObject.SetActive(false);
        parking.panel_parking.transform.SetParent(this.transform);

        message_manager.Hide_Message();

        // Saves the licence state, e.g. exam 1 writes 2 under "DrLicence1".
        PlayerPrefs.SetInt("DrLicence" +cur_exam, 2);
        scr_UI_element.Congratulation(1, 0, 0);

        isFinish = true;
    }

    /// <summary>
    /// After 0.5 seconds all control panels are hidden and the fail panel is shown; zero cones
    /// gives translates[0], a timeout gives translates[1].
    /// </summary>
    IEnumerator destr()
    {
        yield return new WaitForSeconds(0.5f);
        scr_GameUI.enabled = false;
        scr_GameUI.panels.miniMap.SetActive(false);
        scr_GameUI.panels.playerControl.SetActive(false);
        scr_GameUI.panels.vehicleControl.SetActive(false);

        anim_exam_failed.gameObject.SetActive(true);
        if (cone_count<=0)
        {
            text_fail_description.text = localization_manager.translates[0].name;
        }
        else
        {
            text_fail_description.text = localization_manager.translates[1].name;
        }
    }

    /// <summary>
    /// After the delay the player is put at the Point2 warp room, set with isWarp false and _resp
    /// true as in Restart_exam.
    /// </summary>
    IEnumerator Warp_in_time(float timer)
    {
        yield return new WaitForSeconds(timer);
        Warp_Room temp_warp_room = scr_Warp_Room.Point2.GetComponent<Warp_Room>();
        scr_Warp_Room.MeshWarp2_Disabled();
        temp_warp_room.isWarp = false;
        temp_warp_room._resp = true;
        temp_warp_room.player = player.gameObject;
        player.position = temp_warp_room.transform.position;
        player.rotation = temp_warp_room.transform.rotation;

        // UI panels go back under this object before the room and the vehicle are destroyed.
        parking.panel_parking.transform.parent = this.transform;
        anim_exam_panel.transform.parent = this.transform;
        anim_exam_failed.transform.parent = this.transform;
        scr_UI_element.image_drive_vehicle.gameObject.SetActive(false);

        Destroy(exam_vehicle.gameObject);

        Destroy(this.gameObject);
    }
}
