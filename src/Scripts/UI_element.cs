/*
 * Runs the HUD and the world clock. Start reads the saved hour and money from PlayerPrefs,
 * initialises the localization modules and sets per-layer cull distances. Each Update then
 * advances the clock and eases the displayed money toward the stored amount. The clock retints the
 * lights, the reflective materials and the skybox once per in-game hour. Congratulation pop-ups
 * show one at a time: requests made while the panel is open wait in three parallel seven-slot
 * arrays, and Button_ok_cong replays them. Money easing pauses while a pop-up is open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class UI_element : MonoBehaviour
{
    #region

    /// <summary>
    /// The two material tints must be filled before the first Update, because the hourly retint
    /// reads them. scr_GameUI is fetched here because Congratulation reads work icons from it.
    /// </summary>
    void Start()
    {
        AdmobAd.Instance().LoadInterstitialAd(false);

        // Reflection tints blended each hour: index 0 is reached at hour 12 and index 1 at hours 0
        // and 24. Both are half transparent.
        color_material_day_time[0] = new Color(0.36f, 0.36f, 0.36f, 0.50f);
        color_material_day_time[1] = new Color(0.109f, 0.109f, 0.109f, 0.50f);

        // включаем локализацию
        for (int i = 0; i < localization_modules.Length; i++)
            localization_modules[i].Initialization();
        for (int i = 0; i < localization_modules_billing.Length; i++)
            localization_modules_billing[i].Initialization();

        // Only the hour is persisted. Minutes start at 59 so the first Update rolls over at once
        // and applies lighting, materials and sky for the new hour. For example, a saved 9 starts
        // the clock at 10:00.
        time_world_h = PlayerPrefs.GetFloat("time_world_h", time_world_h);
        time_world_m = 59.0f;

        // A missing key reads as 0. The displayed value starts equal to the stored one, so no +/-
        // popup plays on load.
        player_money = PlayerPrefs.GetInt("player_money");
        player_money_temp = player_money;
        text_player_money.text = "$" + Mathf.Round(player_money_temp);

        scr_GameUI = GetComponent<GameUI>();

        driving_licence_sources.Start_driving_licences();

        // дистанция радаров по слоям
        float[] dist = new float[32];
        // The camera's whole per-layer array is written back. Only layers 15, 16 and 17 get new
        // limits (130, 80 and 45 units), and every other entry keeps the camera's value.
        dist = Camera.main.layerCullDistances;
        dist[15] = 130f;
        dist[16] = 80f;
        dist[17] = 45f;
        Camera.main.layerCullDistances = dist;


        isCanLerp_money = true;
        isDayColorEdit = true;
    }

    void Update()
    {
        time_world();
        Player_money();
    }

    #endregion

    #region
    private GameUI scr_GameUI;           
    /// <summary>
    /// Lighting held aside while the day/night tint is switched off; Enable_change_light swaps
    /// these with the live scene values.
    /// </summary>
    private Color temp_day_color;
    private float temp_dir_intens;
    #endregion       

    #region Congratulation

    /// <summary>
    /// Shows one pop-up chosen by id_cong (1 to 6). If the pop-up panel, the grandparent of
    /// anim_driving_licence_cong, is already active, the request is queued instead. Money easing
    /// pauses in both cases until Button_ok_cong. Ids 1, 2, 4 and 5 store a code under
    /// id_complete_aim; ids 3 and 6 store none. Any other id opens no panel but still sets the
    /// money line.
    /// </summary>
    public void Congratulation(int id_cong, int _money, int id_sprite)
    {
        isCanLerp_money = false;

        if (!driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.activeSelf)
        {
            // The OK button starts hidden. Every branch except id 1 shows it immediately; for id
            // 1, licence_enable shows it after about three seconds.
            button_congratulation_ok.gameObject.SetActive(false);

            if (id_cong == 1)  // Новое водительское удостоверение
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);

                driving_licence_sources.anim_driving_licence_cong.gameObject.SetActive(true);
                driving_licence_sources.image_licence.gameObject.SetActive(true);
                driving_licence_sources.text_cong_des.text = localization_modules[5].name + " !";
                StartCoroutine(licence_enable());
                PlayerPrefs.SetString("id_complete_aim", "0003");
            }
            if (id_cong == 2)  // Смена номера работы
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);

                driving_licence_sources.image_cong_work.gameObject.SetActive(true);
                driving_licence_sources.image_plus.gameObject.SetActive(true);

                // id_sprite indexes GameUI.phone_work_info_elements, so it must be in range for
                // ids 2 and 4. Other ids ignore it.
                driving_licence_sources.image_cong_work.sprite = scr_GameUI.phone_work_info_elements[id_sprite].sprite_icon_work;
                driving_licence_sources.text_cong_des.text = localization_modules[1].name + " !";
                button_congratulation_ok.gameObject.SetActive(true);
                PlayerPrefs.SetString("id_complete_aim", "0000");
            }
            if (id_cong == 3)  // Новая миссия
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);
                driving_licence_sources.image_cong_money.sprite = sprites_congratulation[0];
                driving_licence_sources.image_cong_money.gameObject.SetActive(true);
                driving_licence_sources.text_cong_des.text = localization_modules[2].name + " !";
                button_congratulation_ok.gameObject.SetActive(true);
            }
            if (id_cong == 4)  // Подсказка к миссии
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);
                driving_licence_sources.image_cong_work.sprite = scr_GameUI.phone_work_info_elements[id_sprite].sprite_icon_work;
                driving_licence_sources.image_cong_work.gameObject.SetActive(true);
                driving_licence_sources.image_arrow.gameObject.SetActive(true);
                driving_licence_sources.text_cong_des.text = localization_modules[3].name + " !";
                button_congratulation_ok.gameObject.SetActive(true);
                PlayerPrefs.SetString("id_complete_aim", "0001");
            }
            if (id_cong == 5)  // Покупка склада/бизнеса
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);
                driving_licence_sources.image_buy_building.sprite = driving_licence_sources.sprite_buy_building;
                driving_licence_sources.image_buy_building.gameObject.SetActive(true);
                // name_buy_building and sprite_buy_building are never set in this class, so ids 5
                // and 6 show whatever was last assigned to them.
                driving_licence_sources.text_cong_des.text = localization_modules[4].name + driving_licence_sources.name_buy_building + " !";
                button_congratulation_ok.gameObject.SetActive(true);
                PlayerPrefs.SetString("id_complete_aim", "0403");
            }
            if (id_cong == 6)
            {
                driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(true);
                driving_licence_sources.image_dream.sprite = driving_licence_sources.sprite_buy_building;
                driving_licence_sources.image_dream.gameObject.SetActive(true);
                driving_licence_sources.text_cong_des.text = driving_licence_sources.name_buy_building;
                button_congratulation_ok.gameObject.SetActive(true);
            }

            // Деньги
            if (_money > 0)
            {
                driving_licence_sources.text_money.gameObject.SetActive(true);
                driving_licence_sources.text_money.text = _money + "$";
            }
            else driving_licence_sources.text_money.gameObject.SetActive(false);
        }
        else
        {

            // A value of 0 marks a free slot, and the request goes into the first one. With all
            // seven taken, the request is dropped. Button_ok_cong also scans from index 0, so
            // queued items return in slot order, which is not always arrival order.
            for (int i = 0; i < congr_turn_id.Length; i++)
            {
                if (congr_turn_id[i] == 0)
                {
                    congr_turn_id[i] = id_cong;
                    congr_turn_money[i] = _money;
                    congr_turn_sprite[i] = id_sprite;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Closes the pop-up, hides every optional image, restores the minimap and money easing, then
    /// replays at most one queued item. The replay runs before its slot is cleared. That works
    /// because the panel was just hidden, so Congratulation shows the item instead of queuing it
    /// again.
    /// </summary>
    public void Button_ok_cong()
    {
        scr_GameUI.panels.miniMap.SetActive(true);

        driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.SetActive(false);
        driving_licence_sources.anim_driving_licence_cong.gameObject.SetActive(false);
        driving_licence_sources.image_arrow.gameObject.SetActive(false);
        driving_licence_sources.image_cong_money.gameObject.SetActive(false);
        driving_licence_sources.image_cong_work.gameObject.SetActive(false);
        driving_licence_sources.image_plus.gameObject.SetActive(false);
        driving_licence_sources.image_licence.gameObject.SetActive(false);
        driving_licence_sources.image_buy_building.gameObject.SetActive(false);
        driving_licence_sources.image_dream.gameObject.SetActive(false);
        isCanLerp_money = true;

        for (int i = 0; i < congr_turn_id.Length; i++)
        {
            if (congr_turn_id[i] > 0)
            {
                Congratulation(congr_turn_id[i], congr_turn_money[i], congr_turn_sprite[i]);
                congr_turn_id[i] = 0;
                congr_turn_money[i] = 0;
                congr_turn_sprite[i] = 0;
                break;
            }
        }
    }
    /// <summary>
    /// Pending pop-ups; the id, money and sprite index of one request share the same slot index.
    /// </summary>
    int[] congr_turn_id = new int[7];
    int[] congr_turn_money = new int[7];
    int[] congr_turn_sprite = new int[7];

    #endregion Congratulation

    #region time_world
    /// <summary>
    /// Real seconds per in-game minute, since time_world divides frame time by it. A value of 1
    /// makes one in-game hour last 59 real seconds.
    /// </summary>
    public float speed_time;
    public static float time_world_m = 0.0f;        //  0 < time_world_m < 59
    public static float time_world_h;        // 0 < time_world_h < 24
    private int old_time = 0;


    /// <summary>
    /// Minutes climb from 0 and wrap at 59 into the next hour, so an hour shows the readings 0 to
    /// 58. Lighting, material and sky changes happen only at that rollover, so Set_World_Time does
    /// not relight the scene until the next rollover.
    /// </summary>
    private void time_world()
    {
        time_world_m += Time.deltaTime / speed_time;
        if (time_world_m >= 59f)
        {
            time_world_h++;
            time_world_m = 0;

            // With the tint on, light and ambient colour follow a V shape over the day: full at 12
            // and off at 0 and 24. Hour 6 gives t = 0.5 and intensity 0.45. Hour 18 gives t = 2 -
            // 1.5 = 0.5, so also 0.45.
            if (isDayColorEdit)
            {
                if (time_world_h <= 12)
                {
                    dir_Light.intensity = Mathf.Lerp(0.9f, 0.0f, 1.0f - (time_world_h / 12f));
                    RenderSettings.ambientSkyColor = Color.Lerp(color_day, color_night, 1.0f - (time_world_h / 12f));
                }
                else
                {
                    dir_Light.intensity = Mathf.Lerp(0.0f, 0.9f, 2.0f - (time_world_h / 12f));
                    RenderSettings.ambientSkyColor = Color.Lerp(color_night, color_day, 2.0f - (time_world_h / 12f));
                }
            }
            else
            {
                // With the tint off, the same values go into the held fields, so switching the
                // tint back on applies the most recent hour.
                if (time_world_h <= 12)
                {
                    temp_dir_intens = Mathf.Lerp(0.9f, 0.0f, 1.0f - (time_world_h / 12f));
                    temp_day_color = Color.Lerp(color_day, color_night, 1.0f - (time_world_h / 12f));
                }
                else
                {
                    temp_dir_intens = Mathf.Lerp(0.0f, 0.9f, 2.0f - (time_world_h / 12f));
                    temp_day_color = Color.Lerp(color_night, color_day, 2.0f - (time_world_h / 12f));
                }
            }

            // Изменение материалов по времени
            if (time_world_h <= 12)
            {    // Меняем соотношение отражения в материалах
                for (int i = 0; i < materials_day_time.Length; i++)
                    materials_day_time[i].SetColor("_ReflectColor", Color.Lerp(color_material_day_time[0], color_material_day_time[1], 1.0f - (time_world_h / 12f)));
            }
            else
            {   // Меняем соотношение отражения в материалах
                for (int i = 0; i < materials_day_time.Length; i++)
                    materials_day_time[i].SetColor("_ReflectColor", Color.Lerp(color_material_day_time[1], color_material_day_time[0], 2.0f - (time_world_h / 12f)));
            }

            // Меняем небо с 07:00 до 20:00
            if (time_world_h >= 7 & time_world_h < 20)
                RenderSettings.skybox = sky_day;
            else RenderSettings.skybox = sky_night;

            // Hour 24 is lit as midnight first and only then wrapped, so the label reads 0
            // afterwards.
            if (time_world_h >= 24)
                time_world_h = 0;


        }
        // The label is rebuilt only when the whole minute changes. Minutes are zero-padded and
        // hours are not: hour 7 and minute 5.3 show "7:05".
        if (old_time != (int)time_world_m)
        {
            if (time_world_m < 10) text_time_world.text = time_world_h + ":0" + (int)time_world_m;
            else text_time_world.text = time_world_h + ":" + (int)time_world_m;
            old_time = (int)time_world_m;
        }
    }


    /// <summary>
    /// No range check is made. The label updates on the next frame if the whole minute differs from
    /// the last one shown, but lighting waits for the next hour rollover.
    /// </summary>
    public static void Set_World_Time(int _h, int _m)
    {
        time_world_h = _h;
        time_world_m = _m;
    }


    /// <summary>
    /// Saves the hour only; minutes are not kept between sessions.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetFloat("time_world_h", time_world_h);
    }
    #endregion

    #region
    [HideInInspector]
    public float player_money_temp = 0;
    [HideInInspector]
    public int player_money = 0;

    [HideInInspector]
    public bool isCanLerp_money = true;
    public Sprite[] sprites_congratulation;
    public Light dir_Light;
    public Sprite[] sprite_works;
    public Text text_player_money;
    public Text text_player_money_add;
    public Text text_time_world;
    public Text text_message;      // Вверху, при поднятии объекта               
    public Text text_talking;      // Внизу, при разговоре ( тренер )
    public Text text_hold;         // Держать для ускорения
    public Material sky_day;
    public Material sky_night;
    public Color color_day;
    public Color color_night;
    public Color color_add_money;
    public Color color_remove_money;
    public Image image_drive_vehicle;
    public RectTransform panel_congratulation;
    public RectTransform panel_wasted;
    public Button button_congratulation_ok;
    public RectTransform panel_Driving_Licence_back;
    public RectTransform panel_Driving_Licence_front;
    public Animator anim_Driving_Licence;
    private bool isDriving_Licence_back = false;
    public Animator anim_image_warp;
    public Animator anim_player_money_add;
    public AudioSource audioSorce_money;
    public AudioClip[] audio_clip_money;


    /// <summary>
    /// Eases the displayed money toward player_money each frame. When the two already match, it
    /// re-reads player_money from PlayerPrefs, so any change saved there starts the next ease. The
    /// +/- popup only (re)starts while its animator is in add_money_hide, so one popup covers a
    /// whole ease.
    /// </summary>
    private void Player_money()
    {
        if (isCanLerp_money)
        {
            if (player_money_temp != player_money)
            {
                if (anim_player_money_add.GetCurrentAnimatorStateInfo(0).IsName("add_money_hide"))
                {
                    anim_player_money_add.SetBool("isExit", false);
                    // Example: displayed 100 and stored 300 give "+$200" with clip 0; the reverse
                    // gives "-$200" with clip 1.
                    if (player_money_temp < player_money)
                    {
                        text_player_money_add.color = color_add_money;
                        text_player_money_add.text = "+$" + Mathf.Round(player_money - player_money_temp);

                        audioSorce_money.clip = audio_clip_money[0];
                    }
                    else
                    {
                        text_player_money_add.color = color_remove_money;
                        text_player_money_add.text = "-$" + Mathf.Round(player_money_temp - player_money);

                        audioSorce_money.clip = audio_clip_money[1];
                    }
                    audioSorce_money.Play();
                    anim_player_money_add.Play("add");
                }

                // Each frame closes deltaTime*2 of the remaining gap, about 3% at 60 fps. The
                // value never lands exactly on the target, so the snap below finishes the ease.
                player_money_temp = Mathf.Lerp(player_money_temp, player_money, Time.deltaTime * 2f);

                // The snap waits until the gap is under 5 and the popup clip has played through
                // (normalizedTime at least 1). Until then, easing continues.
                if (Mathf.Abs(player_money_temp - player_money) < 5f)
                {
                    if (anim_player_money_add.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        Debug.Log("end lerp");
                        anim_player_money_add.SetBool("isExit", true);
                        anim_player_money_add.Play("add_money_hide");
                        player_money_temp = player_money;
                    }
                }
                text_player_money.text = "$" + Mathf.Round(player_money_temp);
            }
            else player_money = PlayerPrefs.GetInt("player_money");
        }
    }

    /// <summary>
    /// Reuses the money popup with text from entry 0 and clip 2, without changing any money value.
    /// </summary>
    public void Not_enough_player_money()
    {
        text_player_money_add.color = color_remove_money;
        text_player_money_add.text = localization_modules[0].name;
        anim_player_money_add.Play("add");

        audioSorce_money.clip = audio_clip_money[2];
        audioSorce_money.Play();
    }


    /// <summary>
    /// Entry meaning is fixed by use: Congratulation reads entries 1 to 5 and
    /// Not_enough_player_money reads entry 0. The array therefore needs at least six entries.
    /// </summary>
    public Localization_module[] localization_modules;
    public Localization_module[] localization_modules_billing;

    public Material[] materials_day_time;
    [HideInInspector]
    public bool isDayColorEdit = true;
    private Color[] color_material_day_time = new Color[2];

    #endregion

    #region part_2

    [HideInInspector]
    public UnityEngine.GameObject mission_obj;				// миссия			
    [HideInInspector]
    public bool isMission = false;
    public UnityEngine.GameObject player;
    [Tooltip("0 - мопед")]
    public UnityEngine.GameObject[] player_vehicles;

    [HideInInspector]
    public UnityEngine.GameObject temp_room;
    public LookAtTargetController scr_arrow;


    /// <summary>
    /// Forwards a button index to the room instance Warp_Room last spawned. Nothing happens if no
    /// room is loaded.
    /// </summary>
    public void Button_temp_room(int i)
    {
        if (temp_room)
            temp_room.SendMessage("Button_message", i);
    }


    public Driving_licence_sources driving_licence_sources;
    /// <summary>
    /// Groups the licence card and pop-up widgets. my_licences is indexed in parallel with
    /// cong_licences, so it must be at least as long.
    /// </summary>
    [System.Serializable]
    public class Driving_licence_sources
    {
        public Text[] my_licences;
        public Text[] cong_licences;
        public Text[] my_name;
        public Text[] my_first_name;
        public Image[] image_icon;
        public Animator anim_driving_licence_cong;
        private int[] licence_state;
        public Text text_congratulation;
        public Text text_cong_des;
        public Text text_money;
        public Text text_cong_ok;
        public Image image_cong_money;
        public Image image_cong_work;
        public Image image_plus;
        public Image image_arrow;
        public Image image_licence;
        public Image image_buy_building;
        public Image image_dream;
        [HideInInspector]
        public Sprite sprite_buy_building;
        [HideInInspector]
        public string name_buy_building;

        /// <summary>
        /// Reads each DrLicence&lt;i&gt; key. A value of 0 or 1 hides both texts for that index,
        /// and 3 leaves them shown. A value of 2 becomes 3, both locally and in PlayerPrefs, so
        /// licence_enable animates only licences flagged 2 after this point.
        /// </summary>
        public void Start_driving_licences()
        {
            licence_state = new int[cong_licences.Length];

            for (int i = 0; i < cong_licences.Length; i++)
            {
                licence_state[i] = PlayerPrefs.GetInt("DrLicence" + i);

                if (licence_state[i] == 2)
                {
                    licence_state[i] = 3;
                    PlayerPrefs.SetInt("DrLicence" + i, 3);
                }

                if (licence_state[i] == 1 || licence_state[i] == 0)
                {
                    my_licences[i].gameObject.SetActive(false);
                    cong_licences[i].gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Shows every licence already at 3, waits 2 s, flips the card, waits 1 s more, then reveals
    /// the first licence still at 2 and stores it as 3. Only one licence is revealed per call. The
    /// OK button appears only at the end, so the pop-up cannot be closed mid-sequence.
    /// </summary>
    private IEnumerator licence_enable()
    {
        for (int i = 0; i < driving_licence_sources.cong_licences.Length; i++)
        {
            if (PlayerPrefs.GetInt("DrLicence" + i) == 3)
            {
                driving_licence_sources.cong_licences[i].gameObject.SetActive(true);
                driving_licence_sources.my_licences[i].gameObject.SetActive(true);
            }
        }
        yield return new WaitForSeconds(2f);
        driving_licence_sources.anim_driving_licence_cong.Play("rotate_Driving_Licence_back");
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < driving_licence_sources.cong_licences.Length; i++)
        {
            if (PlayerPrefs.GetInt("DrLicence" + i) == 2)
            {
                driving_licence_sources.cong_licences[i].gameObject.SetActive(true);
                driving_licence_sources.my_licences[i].gameObject.SetActive(true);
                PlayerPrefs.SetInt("DrLicence" + i, 3);
                break;
            }
        }

        button_congratulation_ok.gameObject.SetActive(true);
    }




    #endregion




    #region Driving_Licence

    /// <summary>
    /// The flag records which side the last clip left facing, so each press plays the opposite
    /// rotation.
    /// </summary>
    public void Button_Rotate_Driving_Licence()
    {
        if (!isDriving_Licence_back)
        {
            anim_Driving_Licence.Play("rotate_Driving_Licence_back");
        }
        else anim_Driving_Licence.Play("rotate_Driving_Licence_front");
        isDriving_Licence_back = !isDriving_Licence_back;
    }

    #endregion

    #region Warps
    public Radar_target[] warps;
    public LayerMask[] layer_masks;

    /// <summary>
    /// Each warp needs a radar_source with a radar_icon; the warp and its icon are toggled
    /// together.
    /// </summary>
    public void Enable_Warps(bool isEnable)
    {
        for (int i = 0; i < warps.Length; i++)
        {
            warps[i].gameObject.SetActive(isEnable);
            warps[i].radar_source.radar_icon.gameObject.SetActive(isEnable);
        }
    }

    /// <summary>
    /// Empty vehicle slots are skipped, and each filled slot must carry a Radar_target.
    /// </summary>
    public void Enable_radar_vehicle(bool isEnable)
    {
        for (int i = 0; i < player_vehicles.Length; i++)
        {
            if (player_vehicles[i])
            {
                if (isEnable)
                    player_vehicles[i].GetComponent<Radar_target>().Enable();
                else player_vehicles[i].GetComponent<Radar_target>().Disable_non_deactive();
            }
        }
    }

    /// <summary>
    /// Switching off saves the current ambient colour and light, then forces day lighting (0.9 and
    /// color_day). While the tint is off, time_world keeps updating the saved pair each hour.
    /// Switching back on therefore applies the latest hour, not the values from when it was
    /// switched off.
    /// </summary>
    public void Enable_change_light(bool is_enable)
    {
        isDayColorEdit = is_enable;

        if (is_enable)
        {
            RenderSettings.ambientSkyColor = temp_day_color;
            dir_Light.intensity = temp_dir_intens;
        }
        else
        {
            temp_day_color = RenderSettings.ambientSkyColor;
            temp_dir_intens = dir_Light.intensity;
            dir_Light.intensity = 0.9f;
            RenderSettings.ambientSkyColor = color_day;
        }
    }

    /// <summary>
    /// id_mask indexes layer_masks and replaces the main camera's entire culling mask.
    /// </summary>
    public void Camera_render_mask(int id_mask)
    {
        Camera.main.cullingMask = layer_masks[id_mask];
    }

    #endregion

    #region Tutorial
    public Skidmarks skidmarks;  // tut обводы машины
    public Transform[] tut_radar_objects;

    #endregion
}
