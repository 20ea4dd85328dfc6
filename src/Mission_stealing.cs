/*
 * Runs a stealing mission. Objects loaded into player_vehicles[1] are sold at the pointer_order
 * point for a per-object price based on the saved Thieflvl, and the mission ends on exit, on
 * selling while the world hour is 6 to 22, on arrest, or when the component is disabled.
 * Take_Loader must be called before Start, which copies UI references from the loader, and
 * Start_mission must come before Start for the mission setup to run. Update runs a police
 * countdown, shows pointers, warns once at daytime, pulses a safe material and brakes the car for
 * unloading. Earnings are added to the saved player_money in Finish or OnDisable, but not on
 * arrest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mission_stealing : MonoBehaviour
{
    int                    money = 0;
    /// <summary>
    /// Price per stolen object, Thieflvl * 6 + 10; for example, level 2 gives 22. It stays 0 unless
    /// the mission was started before Start.
    /// </summary>
    int                    add_money_coef = 0;
    public Warp_Room_stealing[] warps;
    public Transform[]     cops;
    public GameObject      pointer_order;
    public GameObject      pointer_exit;
    UI_element             scr_UI_element;
    public Timer_manager   timer_cop;
    /// <summary>
    /// These statics are shared by every instance and are filled in Start and Take_Loader.
    /// </summary>
    static public Button          button_action_stealing;
    static public Text            text_message;
    static public Text            text_money;
    static public Image           noise_line;
    private Text           text_amount;
    Rigidbody              car_Rigidbody;
    Obj_stock              car_stock;
    static public Animator         anim_player;
    static public Animator         anim_add_money;
    Load_Steal_mission     scr_Load_Steal_mission;
    bool                   isMission      = false;
    /// <summary>
    /// Set from outside to start the 20-second police countdown. id_cops picks which warp's
    /// cop_points the cops appear at.
    /// </summary>
    static public bool             isEnable_cops = false;
    static public int              id_cops;
    bool                   isStop_car     = false;
    bool                   isWarning      = false;
    public Localization_manager   localization_manager;
    public Mission_Message        message_manager;
    public Material                material_safe;
    public Color[]                 colors_material_safe;
    bool                           isColor_safe_Up;
    /// <summary>
    /// Set by Finish so that OnDisable, which runs when Finish destroys the object, does not pay
    /// out a second time.
    /// </summary>
    bool                           isAdd_money;
    public bool                    isTuttorial;
    // Use this for initialization
    void Start () 
    {
        // Relies on Take_Loader having run first, since the references below come from
        // scr_Load_Steal_mission.
        localization_manager.Initialization();
        button_action_stealing = scr_Load_Steal_mission._button_action_stealing;
        text_message           = scr_Load_Steal_mission._text_message;
        noise_line             = scr_Load_Steal_mission._noise_line;
        text_amount            = scr_Load_Steal_mission.text_amount;
        text_amount.transform.parent.gameObject.SetActive(true);
        text_money             = scr_Load_Steal_mission.text_money;
        anim_add_money         = scr_Load_Steal_mission.anim_add_money;

        timer_cop.text_timer       = text_message;
        timer_cop.text_add_time    = text_message.transform.GetChild(0).GetComponentInChildren<Text>();
        timer_cop.anim_add_time    = timer_cop.text_add_time.GetComponent<Animator>();

        scr_UI_element  = Camera.main.GetComponent<UI_element>();

        // Cargo and physics come from player_vehicles[1]. The counter shows the current count over
        // the number of slots, for example 2/5.
        car_stock     = scr_UI_element.player_vehicles[1].transform.GetComponentInChildren<Obj_stock>();
        car_stock.text_count  = text_amount;
        car_stock.text_count.text  = car_stock.name_text_count + car_stock.Count + "/" + car_stock.Stock_obj.Length;
        car_Rigidbody = scr_UI_element.player_vehicles[1].GetComponent<Rigidbody>();

        // isMission is true here only if Start_mission ran before this Start. Otherwise this setup
        // is skipped, although Update still begins working once Start_mission is called.
        if (isMission)
        {
            // Добровать информацию.
            add_money_coef = UnityEngine.PlayerPrefs.GetInt("Thieflvl") * 6+10;
            message_manager.SendMessage_text(false, this, 0, false);
            scr_UI_element.isMission = true;
            scr_UI_element.Enable_Warps(false);
            text_money.transform.parent.gameObject.SetActive(true);
            text_money.text = localization_manager.translates[0].name + ": " + money + "$";
            scr_UI_element.player.SendMessage("Active_Mission", true);
            // Each cop is given the player as its target and stays hidden until the police
            // countdown ends.
            for (int i = 0; i < cops.Length; i++)
            {
                cops[i].SendMessage("Take_target_ticket", scr_UI_element.player.transform);
                cops[i].gameObject.SetActive(false);
            }
        }
    }
	void Update () 
    {
        if (isMission)
        {
            if (isEnable_cops)
            {
                // Starts the 20-second countdown once. While it runs, the timer text is kept
                // visible.
                if (!timer_cop.isStartTimer)
                    timer_cop.StartTimer(true, 20);
                if (timer_cop.Update_timer() == false)
                {
                    // The number of cops placed is Thieflvl, raised to at least 1 and capped by
                    // the warp's cop_points; for example, level 5 with 3 points places 3.
                    int temp_lvl = PlayerPrefs.GetInt("Thieflvl");
                    if (temp_lvl == 0)
                        temp_lvl = 1;
                    if (temp_lvl > warps[id_cops].cop_points.Length)
                        temp_lvl = warps[id_cops].cop_points.Length;
                    // Телепортировать копов.
                    for (int i = 0; i < temp_lvl; i++)
                    {
                        cops[i].position = warps[id_cops].cop_points[i].position;
                        cops[i].gameObject.SetActive(true);
                    }
                    isEnable_cops = false;
                    timer_cop.text_timer.gameObject.SetActive(false);
                    // Отключить варпы.
                    for (int i = 0; i < warps.Length; i++)
                    {
                        // Every warp is hidden and removed from the radar, and the radar icon of
                        // scr_UI_element.warps[6] is shown again.
                        warps[i].GetComponent<Radar_target>().Add_Remove_Target(false);
                        warps[i].gameObject.SetActive(false);
                        scr_UI_element.warps[6].radar_source.radar_icon.gameObject.SetActive(true);
                        scr_UI_element.warps[6].radar_source.isInBorder = true;
                    }
                    pointer_order.gameObject.SetActive(false);
                    // Отправить сообщение.
                    message_manager.SendMessage_text(false, this, 0, false);
                    message_manager.SendMessage_text_fail();
                }
                else
                {
                    if (!timer_cop.text_timer.gameObject.activeSelf)
                        timer_cop.text_timer.gameObject.SetActive(true);
                }
            }
            if (isMission)
            {
                if (!pointer_order.activeSelf && car_stock.Count > 0)
                    pointer_order.gameObject.SetActive(true);
                // The exit pointer appears once the player is outside temp_room and more than 2
                // units from the pointer (squared distance above 4).
                if (!pointer_exit.activeSelf && !scr_UI_element.temp_room)
                    if ((scr_UI_element.player.transform.position - pointer_exit.transform.position).sqrMagnitude > 4)
                        pointer_exit.SetActive(true);
                // Warns only once, on the first frame the world hour is 6 to 22, using message
                // text 1.
                if (!isWarning)
                    if (UI_element.time_world_h >= 6 & UI_element.time_world_h < 23)
                    {
                        isWarning = true;
                        message_manager.cur_id_text = 1;
                        message_manager.SendMessage_text(false, this, 0, false);
                    }

                // Светимость сейфа.
                if (material_safe)
                {
                    // Pulses the safe's _TintColor between colors_material_safe[0] and [1]. Lerp
                    // by Time.deltaTime * 4 only approaches the target, so the direction flips
                    // once alpha comes within 0.1 of it.
                    if (isColor_safe_Up)
                    {
                        material_safe.SetColor("_TintColor", Color.Lerp(material_safe.GetColor("_TintColor"), colors_material_safe[1], Time.deltaTime * 4));
                        if (material_safe.GetColor("_TintColor").a > colors_material_safe[1].a - 0.1f)
                            isColor_safe_Up = false;
                    }
                    else
                    {
                        material_safe.SetColor("_TintColor", Color.Lerp(material_safe.GetColor("_TintColor"), colors_material_safe[0], Time.deltaTime * 4));
                        if (material_safe.GetColor("_TintColor").a < colors_material_safe[0].a + 0.1f)
                            isColor_safe_Up = true;
                    }
                }
            }
            if (isStop_car)
            {
                // Brakes the car each frame by lerping its velocity toward zero. Below a speed of
                // 0.5 it is stopped and the cargo is sold, so unloading waits until the car has
                // stopped.
                car_Rigidbody.velocity = Vector3.Lerp(car_Rigidbody.velocity, Vector3.zero, Time.deltaTime * 20);
                if (car_Rigidbody.velocity.magnitude < 0.5f)
                {
                    car_Rigidbody.velocity = Vector3.zero;
                    Remove_steal_obj_from_car();
                    isStop_car = false;
                }
            }
        }
    }
    // Удалить ворованые обьекты из машины.
    public void Remove_steal_obj_from_car()
    {
        // Pays add_money_coef for each object still present in collection[0]; for example, 3
        // objects at 22 give 66. With no objects, nothing changes and only the daytime check runs.
        bool temp_remove = false;
        int  temp_money = 0;
        for (int i = 0; i < car_stock.collection[0].obj.Length; i++ )
            if (car_stock.collection[0].obj[i])
            {
                temp_money += add_money_coef;
                Destroy(car_stock.collection[0].obj[i].gameObject);
                temp_remove = true;
            }
        if (temp_remove)
        {
            Camera.main.GetComponent<UI_element>().anim_image_warp.Play("Location_very_long_disable");
            car_Rigidbody.position = pointer_order.transform.position;
            car_Rigidbody.rotation = pointer_order.transform.rotation;
            // Calls Remove_Obj once per slot to empty the stock. The count is read before the
            // calls.
            for (int i = 0, count = car_stock.collection[0].obj.Length; i < count; i++)
                car_stock.Remove_Obj();
            // Добавить деньги.
            money += temp_money;
            text_money.text = localization_manager.translates[0].name + ": " + money + "$";
            if (!anim_add_money.gameObject.activeSelf)
                anim_add_money.gameObject.SetActive(true);
            anim_add_money.GetComponent<Text>().text = "+" + temp_money + "$";
            anim_add_money.Play("Play");
        }
        // Selling while the world hour is 6 to 22 also ends the mission.
        if (UI_element.time_world_h >= 6 & UI_element.time_world_h < 23)
            Finish();
    }

    /// <summary>
    /// Receives SendMessage strings: Exit_mission ends the mission and Car_stop starts the braking
    /// in Update; any other string is ignored.
    /// </summary>
    public void Take_message(string id_name)
    {
        if (id_name == "Exit_mission")
        {
            Finish();
        }
        if (id_name == "Car_stop")
        {
            isStop_car = true;
        }
    }
    void Finish()
    {
        // Sets isAdd_money first so the OnDisable triggered by the Destroy at the end does not pay
        // again.
        isAdd_money = true;
        message_manager.Hide_Message();
        // Если украли автомобили, добавить деньги.
        if (car_stock.Count > 0)
        {
            // Cargo still in the car is sold here the same way as in Remove_steal_obj_from_car,
            // but without the money popup.
            int temp_money = 0;
            for (int i = 0; i < car_stock.collection[0].obj.Length; i++)
            {
                if (car_stock.collection[0].obj[i])
                {
                    temp_money += add_money_coef;
                    Destroy(car_stock.collection[0].obj[i].gameObject);
                }
            }
            car_Rigidbody.position = pointer_order.transform.position;
            car_Rigidbody.rotation = pointer_order.transform.rotation;
            for (int i = 0, count = car_stock.collection[0].obj.Length; i < count; i++ )
                car_stock.Remove_Obj();
            money += temp_money;
        }

        // A positive total is added to player_money, and a phone message is sent whose text is 030
        // followed by 8% of money clamped to 10..50; for example, 300 gives 03024 and 50 gives
        // 03010.
        if (money > 0)
        {
            scr_UI_element.Congratulation(3, money, 0);
            PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + money);
            // Сообщение при получении первой прибыли.
            scr_UI_element.SendMessage("Take_message_phone_work", "030" + (int)Mathf.Clamp((money * 0.08f), 10, 50));
            PlayerPrefs.SetString("id_complete_aim", "0104");
        }

        // Удалить точки патрулирования.
        for (int i = 0; i < warps.Length; i++)
        {
            // Destroys the patrol points that the warps hold in temp.
            if (warps[i].temp != null)
                Destroy(warps[i].temp);
        }

        // Установить радиолокатор в режим обратного отсчёта.
        if (scr_UI_element.warps[6].map_status == 1)
            scr_UI_element.warps[6].radar_source.isInBorder = true;
        else
            scr_UI_element.warps[6].radar_source.isInBorder = false;

        // Восстановить костюм.
        scr_UI_element.player.GetComponent<Player_body>().Load_Clothes();
        isMission = false;
        isEnable_cops = false;
        scr_UI_element.isMission = false;
        scr_UI_element.Enable_Warps(true);
        scr_UI_element.player.SendMessage("Active_Mission", false);
        // Moves the cargo counter's great-grandparent under this object so the Destroy below
        // removes it as well.
        car_stock.text_count.transform.parent.parent.parent = transform;
        // Удалить скрипт.
        Destroy(gameObject);
    }
    public void Take_arrest()
    {
        // Moves the action button's parent under this object so it is destroyed along with it.
        button_action_stealing.transform.parent.SetParent(transform);
        // An arrest forfeits all earnings. money is cleared and isMission is set to false, so
        // neither this method nor OnDisable adds to player_money.
        money = 0;
        // Убрать с машины ворованное имущество.
        for (int i = 0, count = car_stock.collection[0].obj.Length; i < count; i++)
            car_stock.Remove_Obj();
        // Удалить точки патрулирования.
        for (int i = 0; i < warps.Length; i++)
        {
            if (warps[i].temp != null)
                Destroy(warps[i].temp);
        }
        // Установить радиолокатор в режим обратного отсчёта.
        if (scr_UI_element.warps[6].map_status == 1)
            scr_UI_element.warps[6].radar_source.isInBorder = true;
        else
            scr_UI_element.warps[6].radar_source.isInBorder = false;
        // Восстановить костюм.
        scr_UI_element.player.GetComponent<Player_body>().Load_Clothes();
        isMission = false;
        scr_UI_element.isMission = false;
        scr_UI_element.Enable_Warps(true);
        scr_UI_element.player.SendMessage("Active_Mission", false);
        // Удалить копов (арестовавший в машине сидит в ней).
        for (int i = 0; i < cops.Length; i++)
            Destroy(cops[i].gameObject);
        // Удалить скрипт.
        Destroy(gameObject);
    }
    /// <summary>
    /// Handles the object being disabled or destroyed mid-mission without Finish: the cargo is sold
    /// and the money is added silently. Unlike Finish, it checks pointer_order before moving the
    /// car.
    /// </summary>
    void OnDisable()
    {
        if (isMission && !isAdd_money)
        {
            if (car_stock.Count > 0)
            {
                int temp_money = 0;
                for (int i = 0; i < car_stock.collection[0].obj.Length; i++)
                {
                    if (car_stock.collection[0].obj[i])
                    {
                        temp_money += add_money_coef;
                        Destroy(car_stock.collection[0].obj[i].gameObject);
                    }
                }
                if (pointer_order)
                {
                    car_Rigidbody.position = pointer_order.transform.position;
                    car_Rigidbody.rotation = pointer_order.transform.rotation;
                }
                for (int i = 0, count = car_stock.collection[0].obj.Length; i < count; i++)
                    car_stock.Remove_Obj();
                money += temp_money;
            }
            if (money > 0)
            {
                PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") + money);
            }
        }
    }

    /// <summary>
    /// Must be called before Start. It supplies the loader used for the UI references and the
    /// player Animator stored in the static anim_player.
    /// </summary>
    public void Take_Loader(Load_Steal_mission _scr)
    {
        scr_Load_Steal_mission = _scr;
        anim_player = scr_Load_Steal_mission.player.GetComponent<Animator>();
    }
    public void Start_mission()
    {
        isMission = true;
    }
}
