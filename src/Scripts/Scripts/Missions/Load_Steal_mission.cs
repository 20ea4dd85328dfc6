/*
 * Serves as the entry point for the stealing job at a location. Start moves its UI panel onto the
 * main canvas and reads the saved thief level. Take_message receives the "Start_mission" request,
 * and Start_mission then runs a briefing in place, spawns a mission prefab at night, or shows a
 * refusal message at other hours. Spawned prefabs get this object through Take_Loader, and Finish
 * ends a tutorial run and tells the player object the mission is off. Update ends tutorials and
 * brings back the start pointer once the player walks away, and OnDestroy removes the moved panel
 * and any message left showing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Load_Steal_mission: MonoBehaviour
{
	public string name_mission_prefab; 
	public Transform panel_UI;
	public Animator dealer;
    public Button _button_action_stealing;
    public Text _text_message;
    public Text text_amount;
    public Text text_money;
    public Animator anim_add_money;
    public Image _noise_line;

    public Tuttorial_signalling_code scr_Tuttorial_signalling_code;
    public Mission_Cameras camera_manager;
	public Mission_Message message_manager;
	public Warp_Room scr_Warp_Room;
    public GameObject pointer_mission;

    public GameObject head_ray_trigger_door;
    public GameObject tutorial_dor;
    public GameObject tuttorial_signalling;

    public bool isMission_tutorial;

    [Header("---ONLY FOR TEST---")]
    public bool isTest; 
    /// <summary>
    /// Instance spawned by Start_mission. While it exists, Update keeps the pointer hidden and
    /// OnDestroy leaves panel_UI in place.
    /// </summary>
    GameObject temp_mission;
    /// <summary>
    /// Pending disable_message run. While it is non-null the pointer cannot reappear, and it is
    /// stopped before a new one starts.
    /// </summary>
    Coroutine temp_Coroutine;
    [HideInInspector] public GameObject player;
    UI_element scr_UI_element;
    Transform vehicle_pos;
    /// <summary>
    /// Saved Thieflvl, read once in Start. Levels 0 and 2 have their own tutorial paths, and other
    /// values go straight to Start_mission.
    /// </summary>
    int lvl;

    void Start()
	{
        camera_manager.Initialization(message_manager, this);
        player = scr_Warp_Room.player;
		dealer.SendMessage("Take_head_target", player.GetComponent<Player_body>().pos_Head);
        Transform_UI(true);
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        lvl = PlayerPrefs.GetInt("Thieflvl");
        // Levels 0 and 1 hide the signalling tutorial's parent object, so only level 2 uses it.
        if (lvl == 0 || lvl == 1)
        {
            tuttorial_signalling.transform.parent.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        camera_manager.Comparison();
		if (isMission_tutorial)
        {
            // A level 0 tutorial finishes when tutorial_dor is deactivated. A level 2 tutorial
            // ends when the signalling component is disabled, and that path only clears the flag
            // without calling Finish.
            if (lvl == 0 && !tutorial_dor.activeSelf)
            {
                Finish();
            }
            if(lvl == 2 && !scr_Tuttorial_signalling_code.enabled)
            {
                isMission_tutorial = false;
            }
        }
        // The pointer returns only when no tutorial, spawned mission or pending message is active
        // and the player is more than 2 units away, since a squared distance above 4 means a
        // distance above 2.
        if (!isMission_tutorial && !temp_mission && !pointer_mission.activeSelf && temp_Coroutine == null)
        {
            if ((pointer_mission.transform.position - player.transform.position).sqrMagnitude > 4f)
            {
                pointer_mission.gameObject.SetActive(true);
            }
        }
    }

    void OnDestroy()
    {   
        // Start reparented panel_UI to the canvas, so it would outlive this object unless
        // destroyed here while no spawned mission exists.
        if (!temp_mission && panel_UI)
        {
            Destroy(panel_UI.gameObject);
        }
        // A pending message coroutine stops when this object is destroyed, so its disable
        // animation is played here immediately.
        if (temp_Coroutine != null && scr_UI_element.text_message.transform.parent)
        {
            scr_UI_element.text_message.transform.parent.GetComponent<Animator>().Play("Message_Disable");
        }      
        if (isMission_tutorial)
        {
            if (message_manager.anim_message)
            {
                message_manager.Hide_Message_fail();
            }
            if (scr_Tuttorial_signalling_code && scr_Tuttorial_signalling_code.message_manager.anim_message)
            {
                scr_Tuttorial_signalling_code.message_manager.Hide_Message_fail();
            }
        }
    }

    IEnumerator briefing()
    {
        // Timeline: the first line appears at 0.5 s, three more SendMessage_text calls follow at
        // 6.5, 12.5 and 18.5 s, and the skip button returns at 25.5 s.
        camera_manager.cameras[0].isCanLerp = true;
        yield return new WaitForSeconds(0.5f);
        message_manager.cur_id_text = 0;
        message_manager.SendMessage_text(false, this, 0, true); 
        message_manager.button_skip.SetActive(false);
        yield return new WaitForSeconds(6f);
        message_manager.SendMessage_text(false, this, 0, true); 
        yield return new WaitForSeconds(6f);
        message_manager.SendMessage_text(false, this, 0, true); 
        yield return new WaitForSeconds(6f);
        message_manager.SendMessage_text(false, this, 0, true); 
        yield return new WaitForSeconds(7f);
        message_manager.button_skip.SetActive(true);
    }
    IEnumerator disable_message()
    {
        yield return new WaitForSeconds(8f);
        scr_UI_element.text_message.transform.parent.GetComponent<Animator>().Play("Message_Disable");
        // Clearing the handle after hiding the message lets Update show the pointer again.
        temp_Coroutine = null;
    }

    public void Finish()
    {        
        if (isMission_tutorial)
        {
            // A tutorial run at a level other than 2 also turns off the door trigger and head
            // tracking, shows Congratulation and the phone work message, and restores the pointer.
            if (lvl != 2)
            {
                head_ray_trigger_door.SetActive(false);
                player.GetComponent<Head_track>().isLook_to_target = false;
                isMission_tutorial = false;
                camera_manager.scr_UI_element.Congratulation(2, 0, 3);
                Camera.main.SendMessage("Take_message_phone_work", "03015");
                pointer_mission.SetActive(true);
                message_manager.Hide_Message();
            }
            else
            {
                isMission_tutorial = false;
                message_manager.Hide_Message();
            }
        }
        // Runs on every call, tutorial or not, so any caller also switches off the player's
        // mission state.
        player.SendMessage("Active_Mission", false);      
    }

    void Start_mission()
    {
        // With no thief experience at level 0, the dealer briefing runs here instead of spawning a
        // prefab. isTest replaces the 25.5-second briefing with dialogue 4.
        if (PlayerPrefs.GetFloat("Thiefexp") == 0 && lvl == 0)
        {
            LookAt_Rotation.Rotation(dealer.transform, player.transform, 0f);
            LookAt_Rotation.Rotation(player.transform, dealer.transform, 0f);
            head_ray_trigger_door.SetActive(true);
            isMission_tutorial = true;        
            if (!isTest)
            {
                StartCoroutine(briefing());
            }
            else
            {
                message_manager.cur_id_text = 4;
                message_manager.SendMessage_text(false, this, 0, false); 
            }
        }
        else if(UI_element.time_world_h >= 23 || UI_element.time_world_h <= 6)
        {
            player.GetComponent<Player_body>().Clothe_caps(1, 5);
            // Below 40 experience at level 0, the tutorial prefab is spawned; it is neither set as
            // mission_obj nor sent Start_mission, while the named prefab gets both.
            if (PlayerPrefs.GetFloat("Thiefexp") < 40 && lvl == 0)
            {
                temp_mission = Instantiate(Resources.Load("Prefabs/Missions/" + "Tuttorial_steal"), Vector3.zero, Quaternion.identity) as GameObject;
            }
            else
            {
                temp_mission = Instantiate(Resources.Load("Prefabs/Missions/" + name_mission_prefab), Vector3.zero, Quaternion.identity) as GameObject;
                scr_UI_element.mission_obj = temp_mission;
                temp_mission.SendMessage("Start_mission");
            }          
            scr_UI_element.isMission = true;    
            scr_UI_element.Enable_Warps(false); 
            player.SendMessage("Active_Mission", true);  
            // Both kinds of prefab receive this loader. Vehicle 1 is then placed at the
            // Vehicle_pos child of the room's Point2.
            temp_mission.SendMessage("Take_Loader", this);
            vehicle_pos = scr_Warp_Room.Point2.transform.FindChild("Vehicle_pos");
            scr_UI_element.player_vehicles[1].SetActive(true);
            scr_UI_element.player_vehicles[1].transform.position = vehicle_pos.position;
            scr_UI_element.player_vehicles[1].transform.rotation = vehicle_pos.rotation;
        }
        else
        {
            message_manager.cur_id_text = 5;
            message_manager.SendMessage_text(false, this, 0, false); 
            // Restarting the coroutine resets the 8-second timer so an earlier run cannot hide
            // this newer message early.
            if (temp_Coroutine != null)
            {
                StopCoroutine(temp_Coroutine);
            }
            temp_Coroutine = StartCoroutine(disable_message());
        }     
    }

    public void Take_message(string id_name)
    {
        if (id_name == "Start_mission")
        {
            if (lvl == 0)
            {
                // At level 0 the job starts only when Check_work_demands(3) returns false.
                // Otherwise dialogue -1 is shown and hidden after 8 seconds.
                if(!scr_UI_element.GetComponent<GameUI>().Check_work_demands(3))
                {
                    Start_mission();
                }
                else
                {
                    message_manager.cur_id_text = -1;
                    message_manager.SendMessage_text(false, this, 0, false);
                    if (temp_Coroutine != null)
                    {
                        StopCoroutine(temp_Coroutine);
                    }
                    temp_Coroutine = StartCoroutine(disable_message());
                }               
            }
            else if(lvl == 2)
            {
                // At level 2 the signalling tutorial is enabled until the saved tut_steal count
                // reaches 6, and after that the job starts directly.
                if (PlayerPrefs.GetInt("tut_steal") < 6)
                {
                    isMission_tutorial = true;
                    scr_Tuttorial_signalling_code.enabled = true;
                }
                else
                {
                    Start_mission();
                }
            }
            else
            {
                Start_mission();
            }
        }       
    }

    void Transform_UI(bool isTransform_To_Canvas)
    {
        if (isTransform_To_Canvas)
        {
            panel_UI.SetParent(camera_manager.scr_UI_element.text_player_money.transform.parent);
            // Sibling index 0 draws the panel behind the other children of the money text's
            // parent. Scale and anchored position are reset because SetParent keeps the world
            // transform by default.
            panel_UI.SetSiblingIndex(0);
            panel_UI.localScale = new Vector3(1, 1, 1);
            panel_UI.position = Vector3.zero;
            panel_UI.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            panel_UI.gameObject.SetActive(true);
        }
        else
        {
            panel_UI.gameObject.SetActive(false);
            panel_UI.SetParent(transform);
        }
    }   
}
