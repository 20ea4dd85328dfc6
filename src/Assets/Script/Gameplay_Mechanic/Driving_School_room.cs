/*
 * Runs the driving school room. On Start it rebuilds each licence row from the saved
 * "DrLicence"+index values, links the door pointer's warp and randomly poses the staff and
 * visitors. Entering the licence area sends "lecences" to Take_Message, which moves the panel onto
 * the canvas, hides the controls and parks the camera. A row click goes to Change_licence, which
 * stores the chosen index and moves the buy button next to that row. Button_event then chains
 * purchase (1) into exam start (2) into closing (3), so one tap can pay, store admittance and
 * start the exam. Progress passes through the PlayerPrefs keys "DrLicence"+index, "player_money"
 * and "CurDrivingExam".
 */
using UnityEngine;
using UnityEngine.UI;

public class Driving_School_room : MonoBehaviour {

    /// <summary>
    /// Fetched from the main camera in Start; it provides the canvas parent for the panel, the warp
    /// animation, the render mask switch and the money warning.
    /// </summary>
    private UI_element scr_UI_element;
    public Transform ui_panel_driving_school_room;
    private Transform player;
    //типы лицензий 
    public Driving_school_licence[] licences;
    //элементы экана лицензий
    public Text text_id_licence;
    public Text text_cost_licence;
    public Text text_question;
    public Image icon_licence;

    public Button button_no;
    public Button button_yes;
    public Button button_exam;

    /// <summary>
    /// Index into licences, set by Change_licence and read by Button_event. It stays 0 until a row
    /// is clicked, so Button_event before any click acts on the first licence.
    /// </summary>
    private int temp_id_licence;
    /// <summary>
    /// Set to true once an exam starts, which stops Update from showing pointer 0 again.
    /// </summary>
    private bool isExam = false;

    public Animator anim_male;
    public Animator anim_button_buy;

    public Transform pos_male;
    public Transform head_trigger;

    public Warp_Room scr_Warp_Room;//загрузка старта игры` (Варп для мужчины)

    public GameObject[] pointers; // 0 - указатель на лицензию
                                  // 1 - указатель на входную дверь

    public Animator[] anim_workers;
    public Animator[] anim_visitors;
    public Transform[] visitor_random_points;
    public Transform camera_place;

    public Text text_buy_button;
    public Image icon_buy_button;
    public Sprite[] sprites_icon_buy_button;

    public Localization_manager localization_manager;

    /// <summary>
    /// One entry per licence row, filled in the inspector. isAdmittance mirrors a saved
    /// "DrLicence"+index value of 1.
    /// </summary>
    [System.Serializable]
    public class Driving_school_licence
    {
        public string name;
        public bool isAdmittance = false;//допуск до экзамена
        public string id_licence; //помочь сюжетному и торговому помощнику по типу лицензии 
        public Text text_id_licence;
        public Sprite sprite_licence;
        public Image icon_licence;
        public GameObject exam_vechile;

        public int subline_id; //идентификатор подером  

        [Header("---Requirements---")]
        [Tooltip("индекс елемента этого массива")]
        public int id_element_licence_need;
        public int need_lvl;
        public Text text_need_id_licence;
        public Text text_need_lvl;
        public Image icon_need_licence;

        [Header("---Cost---")]
        public int cost;
        public Text text_cost;

    }



	void Start () {

        // Must run before any translates entry is read below.
        localization_manager.Initialization();

        // -1 means no exam is chosen; Button_event(2) later stores the licence index here.
        PlayerPrefs.SetInt("CurDrivingExam", -1);//обнуление открытой лицензии

        player = scr_Warp_Room.player.transform;

        scr_UI_element = Camera.main.GetComponent<UI_element>();


        // Saved value 3 hides the whole row through the parent of its id text. Value 1 shows
        // translates[4] instead of a price and restores isAdmittance. Any other value shows the
        // cost plus "$", so a cost of 500 gives "500$".
        for (int element_licences =0; element_licences < licences.Length; element_licences++)
        {
            //если лицензия завершена
            if (PlayerPrefs.GetInt("DrLicence" + element_licences) == 3)
            {
                licences[element_licences].text_id_licence.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                licences[element_licences].text_id_licence.text = licences[element_licences].id_licence;
                if (PlayerPrefs.GetInt("DrLicence" + element_licences) == 1)
                {
                    licences[element_licences].text_cost.text =  localization_manager.translates[4].name;
                    licences[element_licences].isAdmittance = true;
                }
                else
                {
                    licences[element_licences].text_cost.text = licences[element_licences].cost + "$";
                }


                licences[element_licences].icon_licence.sprite = licences[element_licences].sprite_licence;


                // Requirement labels are filled only for licences with need_lvl above 0. need_lvl
                // 2 shows "LVL2", and the id and sprite come from the licence at
                // id_element_licence_need.
                if (licences[element_licences].need_lvl > 0)
                {
                    licences[element_licences].text_need_lvl.text = "LVL" + licences[element_licences].need_lvl;
                    licences[element_licences].text_need_id_licence.text = licences[licences[element_licences].id_element_licence_need].id_licence;

                    licences[element_licences].icon_need_licence.sprite = licences[licences[element_licences].id_element_licence_need].sprite_licence;
                }
            }
            

        }

        // The door pointer's Warp_Room is given Point2 from the entrance warp as its intermediate
        // target.
        pointers[1].GetComponent<Warp_Room>().intermediate_Warp_Room = scr_Warp_Room.Point2;


        //Анимация игроков воркер2 - сидит в компе 
        anim_workers[0].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "OfficeSittingHandRestFingerTap2" : "OfficeSittingReadingLeanBackIdle");




        //Анимация посетителей (воркер3 - пьет кофе)
        anim_visitors[1].gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);
        // Random.Range(0, 2) with ints returns 0 or 1, so each of these choices is a coin flip.
        anim_visitors[2].gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);


        //Анимация на рандом
        if (anim_visitors[0].gameObject.activeSelf)
        {
            anim_visitors[0].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
        }

        if (anim_visitors[1].gameObject.activeSelf)
        {
            anim_visitors[1].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
        }

        if (anim_visitors[2].gameObject.activeSelf)
        {
            anim_visitors[2].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
        }


        //Анимация посетителй с другом 3
        if (Random.Range(0, 2) == 1)
        {
			// Talking-pair branch: visitors 3 and 4 appear, and the parent of 3 is moved to a
			// random point from visitor_random_points. Visitor 6 is hidden, while in the other
			// branch 6 is shown on the phone instead.
			anim_visitors [3].gameObject.SetActive (true);
			anim_visitors[4].gameObject.SetActive (true);
			int id_point = Random.Range(0, visitor_random_points.Length);
			anim_visitors [3].transform.parent.position = visitor_random_points [id_point].position;
			anim_visitors [3].transform.parent.rotation = visitor_random_points [id_point].rotation;
			anim_visitors[3].Play ("Talk_cycle_0");
            anim_visitors[4].SendMessage("Take_message", "CoffeeIdle"); 
            anim_visitors[6].gameObject.SetActive(false);
        }
        else
        {
			anim_visitors [3].gameObject.SetActive (false);
			anim_visitors[4].gameObject.SetActive (false);
            anim_visitors[6].gameObject.SetActive(true);
            anim_visitors[6].SendMessage("Take_message", "PhoneIdle");
        }



        //Анимация посетителйи 5 (телефон)
        anim_visitors[5].gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);
        
    }

    /// <summary>
    /// Shows the licence pointer again when it is hidden, no exam has started and the player is at
    /// least 2 units away. A pointer hidden near the desk comes back once the player walks off.
    /// </summary>
    void Update()
    {
        //Всегда нужить до экзамена как дофиб
        if (isExam == false && pointers[0].activeSelf == false && Vector3.Distance(pointers[0].transform.position, player.position) >= 2)
        {
            pointers[0].SetActive(true);
        }
    }

    /// <summary>
    /// With true, the panel is moved under the parent of the money text and made the first sibling,
    /// so later siblings draw over it. Its scale is reset to 1 and it is centred. With false it
    /// goes back under this object.
    /// </summary>
    public void Transform_UI(bool isTransform_To_Canvas)
    {
        if (isTransform_To_Canvas == true)
        {
            ui_panel_driving_school_room.SetParent(scr_UI_element.text_player_money.transform.parent);
            ui_panel_driving_school_room.transform.SetSiblingIndex(0);
            ui_panel_driving_school_room.localScale = new Vector3(1, 1, 1);
            ui_panel_driving_school_room.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        }
        else
        {
            ui_panel_driving_school_room.transform.SetParent(this.transform);
        }
    }


    //нажатие по кнопке о приобритении
    public void Change_licence(int id_licence)
    {
        temp_id_licence = id_licence;

        anim_button_buy.transform.SetParent(licences[id_licence].text_cost.transform.parent);
        anim_button_buy.transform.position = new Vector3(anim_button_buy.transform.position.x, licences[id_licence].text_cost.transform.position.y, licences[id_licence].text_cost.transform.position.z); 

        if (anim_button_buy.gameObject.activeSelf == false)
        {
            anim_button_buy.gameObject.SetActive(true);
        }
        else
        {
            anim_button_buy.Play("buy_button_anim");
        }

        if (licences[id_licence].isAdmittance)
        {
            text_buy_button.text = localization_manager.translates[4].name;
            icon_buy_button.sprite = sprites_icon_buy_button[1];
        }
        else
        {
            text_buy_button.text = localization_manager.translates[5].name;
            icon_buy_button.sprite = sprites_icon_buy_button[0];
        }

    }

    //нажатие по кнопкам
    public void Button_event(int id_button)
    {
        //кнопка покупки лицензии
        if (id_button == 1)
        {
            // A saved 1 means admittance is already paid, so it goes straight to the exam.
            // Otherwise buying needs need_lvl 0 or the licence at id_element_licence_need saved as
            // 3; if neither holds, the press does nothing.
            if (PlayerPrefs.GetInt("DrLicence" + temp_id_licence) == 1) //проверяем открыт ли доступ
            {
                Button_event(2);
            }
            else if (licences[temp_id_licence].need_lvl == 0 || PlayerPrefs.GetInt("DrLicence" + licences[temp_id_licence].id_element_licence_need) == 3) //есть ли нужная лицензия
            {
                //если достаточно средств
                if (PlayerPrefs.GetInt("player_money") >= licences[temp_id_licence].cost)
                {

                    // Money 1200 and cost 500 store 700 and mark the licence as 1. With money
                    // below the cost, Not_enough_player_money runs and nothing is saved.
                    PlayerPrefs.SetInt("player_money", PlayerPrefs.GetInt("player_money") - licences[temp_id_licence].cost);
                    PlayerPrefs.SetInt("DrLicence" + temp_id_licence, 1);
                    licences[temp_id_licence].isAdmittance = true;

                    // Hides the price and the yes/no buttons before the exam starts.
                    text_cost_licence.gameObject.SetActive(false);
                    button_no.gameObject.SetActive(false);
                    button_yes.gameObject.SetActive(false);

                    Button_event(2);
                }
                else
                {
                    scr_UI_element.Not_enough_player_money();
                }
            }
        }
        //кнопка кнопка экзамена ЕСТЬ ДОПУСК
        if (id_button == 2)
        {
            // From here on Update no longer shows the licence pointer.
            isExam = true;

            scr_UI_element.anim_image_warp.Play("Locate_Disable");



            //указатели направления выводим на экран
            pointers[1].SetActive(true);
            pointers[2].SetActive(true);

            //убираем варп и расставляем все по местам (мужчина, игрок)
            scr_Warp_Room.gameObject.SetActive(false);

            
            // The male is placed at pos_male, set moving and handed this object through
            // Take_message_trigger; the head trigger is turned off first.
            anim_male.transform.position = pos_male.position;
            anim_male.transform.rotation = pos_male.rotation;

            anim_male.transform.GetComponent<Simple_Movement_AI>().isMove = true;
            head_trigger.gameObject.SetActive(false);
            anim_male.transform.SendMessage("Take_message_trigger", this.gameObject);


            player.rotation = pos_male.rotation; // разворачиваем игрока в направлении где вышел мужик 

            text_question.transform.parent.gameObject.SetActive(false);//отлюбняем интерфейс
            
            Camera.main.SendMessage("Look_camera_forward");//стороботать для камеры - смотреть вперед

            // Replaces the -1 set in Start with the chosen licence index.
            PlayerPrefs.SetInt("CurDrivingExam", temp_id_licence);

            Button_event(3);

        }
        //Кнопка выхода - закрытия окна с лицензиями
        if (id_button == 3) 
        {
            // Reverses the "lecences" entry: hides the panel and the buy button, gives back the
            // controls and PlayerCamera, returns the panel under this object and sets the render
            // mask back to 0.
            ui_panel_driving_school_room.gameObject.SetActive(false);
            Camera.main.GetComponent<GameUI>().isHide_Controls = false;
            scr_UI_element.GetComponent<PlayerCamera>().enabled = true;
            anim_button_buy.gameObject.SetActive(false);

            Transform_UI(false);

            scr_UI_element.Camera_render_mask(0);

        }



    }

    /// <summary>
    /// Receives string ids; "exam" plays the warp disable animation and "lecences" opens the
    /// licence screen.
    /// </summary>
    void Take_Message(string id_name) 
    {
        //посадка в вэхикл
        if (id_name == "exam")
        {
            scr_UI_element.anim_image_warp.Play("Locate_Disable");
        }

        //повтоный триггер входа
        if (id_name == "exam_on")
        {

        }


        //---вход в комнату с лицензиями
        if (id_name == "lecences")
        {


            // The panel is moved onto the canvas before it is shown. PlayerCamera is disabled so
            // that the camera stays at camera_place.
            Transform_UI(true);
            ui_panel_driving_school_room.gameObject.SetActive(true);

            Camera.main.GetComponent<GameUI>().isHide_Controls = true;
            scr_UI_element.GetComponent<PlayerCamera>().enabled = false;


            scr_UI_element.transform.position = camera_place.position;
            scr_UI_element.transform.rotation = camera_place.rotation;

            player.GetComponent<ThirdPersonUserControl>().Restore_fatigue_value(0);


            // Mask 1 is used while the licence screen is open; closing through Button_event(3)
            // sets 0 again.
            scr_UI_element.Camera_render_mask(1);
        }

    }
}
