/*
 * Runs a scripted evening sequence as a numbered step machine. Start places the UI pointer hands,
 * sets the clock and positions the player. Update then polls UI panels, the clock, PlayerPrefs and
 * SMS status each frame and calls Steps to move cur_step, and Steps applies each step's entry
 * actions. Timed moves go through the paused coroutine, and while it waits cur_step is parked at
 * -100 so no Update branch fires. Steps 3–7 and 14–18 move back and forth as the big map and phone
 * panels open or close, and step 19 calls Finish, which raises the saved story index, requests the
 * next mission and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class First_day_pizza: MonoBehaviour
{
    public Transform point_player;
    /// <summary>
    /// Current step. The value -100 means a paused coroutine is pending. Ids that no Update branch
    /// checks, such as 12, hold until a coroutine moves on.
    /// </summary>
    int cur_step;
    public Mission_Cameras camera_manager;
	public Mission_Message message_manager;
    Objectives_manager scr_Objectives_manager;
    VehicleCamera scr_VehicleCamera;
    GameUI scr_GameUI;
    bool isCall_to_sleep;
    /// <summary>
    /// Baseline money saved on entering step 9. A later player_money_temp below it moves step 9 to
    /// step 11.
    /// </summary>
    int temp_money;
    /// <summary>
    /// Pointer hands matched by index with pos_tut_radar and with the radar UI objects in Start, so
    /// those arrays need at least as many entries.
    /// </summary>
    public Transform[] tut_hands;
    public Vector3[] pos_tut_radar;

    Coroutine coroutine_briefing;
    int id_briefing;
    void Start()
    {
        camera_manager.Initialization(null, this);
        // Each hand is parented under its radar UI object so it moves with that UI, placed at its
        // configured local offset, and hidden until a step shows it.
        for (int i = 0; i < tut_hands.Length; i++)
        {
            tut_hands[i].SetParent(camera_manager.scr_UI_element.tut_radar_objects[i]);
            tut_hands[i].localPosition = pos_tut_radar[i];
            tut_hands[i].gameObject.SetActive(false);
        }
        scr_Objectives_manager = camera_manager.scr_GameUI.panels.miniMap.transform.GetComponentInChildren<Objectives_manager>();
        scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
        scr_GameUI = Camera.main.GetComponent<GameUI>();
        App_SMS.Deactive_SMS(1);
        App_SMS.Deactive_SMS(2);

        camera_manager.scr_UI_element.warps[0].gameObject.SetActive(true);
        camera_manager.scr_UI_element.warps[0].radar_source.radar_icon.gameObject.SetActive(true);
        // Setting the clock to 20:59 makes the step -1 to 0 check in Update (hour at least 20)
        // pass on the first frame.
        UI_element.time_world_h = 20;
        UI_element.time_world_m = 59;

        // The player is moved to point_player only within the first 10 seconds since the game
        // started; a later load leaves the player where they are.
        if (Time.time < 10)
        {
            camera_manager.scr_UI_element.player.transform.position = point_player.position;
            camera_manager.scr_UI_element.player.transform.rotation = point_player.rotation;
        }

        // Steps(-1) only sets cur_step, since no branch in Steps reacts to -1.
        Steps(-1);
    }

    void Update()
    {
        // Checks run top to bottom within one frame, so a transition made by one block can be
        // changed again later in the same frame. For example, in the step 3 block, opening the
        // phone sets 4, and a closed big map then overrides it with 5.
        if (cur_step == -1 && UI_element.time_world_h >= 20)
        {
            Steps(0);
        }
        // The licence congratulation is detected through the active state of its animator's
        // grandparent object. Its appearing moves to step 1 and its closing moves to step 2.
        if (cur_step == 0 && camera_manager.scr_UI_element.driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.activeSelf)
        {
            Steps(1);
        }
        if (cur_step == 1 && !camera_manager.scr_UI_element.driving_licence_sources.anim_driving_licence_cong.transform.parent.parent.gameObject.activeSelf)
        {
            Steps(2);
        }
        // If the licence panel never shows, reaching 22:00 while no mission is flagged jumps from
        // step 0 or 1 straight to step 2.
        if( (cur_step == 0 || cur_step == 1) && !camera_manager.scr_UI_element.isMission && UI_element.time_world_h>=22)
        {
            Steps(2);
        }
        // When SMS 1 reports status 2, cur_step is set to -100 first so this block cannot start a
        // second paused(0) on later frames while the 2.2-second wait runs.
        if (cur_step == 2 && App_SMS.Check_sms_status(1) == 2)
        {
            cur_step = -100;
            StartCoroutine(paused(0));
        }
        if(cur_step == 3)
        {
            if (scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(4);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(5);
            }
        }
        if (cur_step == 4)
        {
            // While on step 4, hand 2 is hidden once the phone icons animator is in its
            // phone_load_0 state, without leaving the step.
            if (tut_hands[2].gameObject.activeSelf)
            {
                if (scr_GameUI.panels.phone_icons.GetCurrentAnimatorStateInfo(0).IsName("phone_load_0"))
                {
                    tut_hands[2].gameObject.SetActive(false);
                }
            }
            // With the else-if, an open phone map wins over closed phone icons. The big map check
            // below still runs and can override either.
            if (scr_GameUI.panels.phone_map.activeSelf)
            {
                Steps(6);
            }
            else if (!scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(3);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(5);
            }
        }
        if (cur_step == 5 && scr_GameUI.panels.bigMap.activeSelf)
        {
            Steps(4);
        }
        if (cur_step == 6)
        {
            // Step 6 moves to 7 once the saved map_status_4 flag equals 1, and step 7 drops back
            // to 6 if the flag changes again.
            if (PlayerPrefs.GetInt("map_status_4") == 1)
            {
                Steps(7);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(5);
            }
            if (scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(4);
            }
        }
        if (cur_step == 7)
        {
            if (PlayerPrefs.GetInt("map_status_4") != 1)
            {
                Steps(6);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(8);
            }
        }
        // temp_room must exist and carry a Hotel component; the short-circuit keeps GetComponent
        // from being called on a missing room.
        if (cur_step == 8 && camera_manager.scr_UI_element.temp_room && camera_manager.scr_UI_element.temp_room.GetComponent<Hotel>())
        {
            Steps(9);
        }
        // Leaving the room (temp_room null) moves to step 10. Step 10 returns to 9 when a Hotel
        // room is entered again, and that re-entry rereads temp_money.
        if (cur_step == 9)
        {
            if (camera_manager.scr_UI_element.temp_room)
            {
                if (temp_money > camera_manager.scr_UI_element.player_money_temp)
                {
                    Steps(11);
                }
            }
            else
            {
                Steps(10);
            }
        }
        if (cur_step == 10 && camera_manager.scr_UI_element.temp_room && camera_manager.scr_UI_element.temp_room.GetComponent<Hotel>())
        {
            Steps(9);
        }
        // Step 11 waits until the controls are shown again. Step 12 then starts the 3-second pause
        // that sends the second SMS.
        if (cur_step == 11 && !scr_GameUI.isHide_Controls)
        {
            Steps(12);
        }

        // Same pattern as SMS 1: park at -100, and paused(2) moves to step 14 after 2.2 seconds.
        if (cur_step == 13 && App_SMS.Check_sms_status(2) == 2)
        {
            cur_step = -100;
            StartCoroutine(paused(2));
        }
        if (cur_step == 14)
        {
            if (scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(15);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(18);
            }
        }
        if (cur_step == 15)
        {
            if (scr_GameUI.panels.phone_works.activeSelf)
            {
                Steps(16);
            }
            else if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(18);
            }
            else if (!scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(14);
            }
        }
        if (cur_step == 16)
        {
            // activeInHierarchy is true only while the promo text and all its parents are active,
            // so the text counts only while its panel is on screen.
            if (scr_GameUI.phone_work_info_source_demands.text_promo_needed.gameObject.activeInHierarchy)
            {
                Steps(17);
            }
            if (!scr_GameUI.panels.bigMap.activeSelf)
            {
                Steps(18);
            }
            if (scr_GameUI.panels.phone_icons.gameObject.activeSelf)
            {
                Steps(15);
            }
        }
        if (cur_step == 17 && !scr_GameUI.panels.bigMap.activeSelf)
        {
            Steps(19);
        }
        if (cur_step == 18 && scr_GameUI.panels.bigMap.activeSelf)
        {
            Steps(15);
        }
    }

    void Steps(int id_step)
    {
        // Ids with no branch below, such as -1, 1, 11 and 13, only change cur_step.
        cur_step = id_step;
        if(cur_step == 0)
        {
            // Skipped when objective slot 0 already holds "0101", so entering step 0 again does
            // not repeat the call.
            if (scr_Objectives_manager.id_aim[0] != "0101")
            {
                scr_Objectives_manager.Take_aim(0, 1, 1);
            }
        }
        if (cur_step == 2)
        {
            // The clock moves to 22:05, past the hour-22 fallback, but that check applies only at
            // steps 0 and 1, so it does not fire again.
            UI_element.Set_World_Time(22, 5);
            App_SMS.Active_SMS(1);
            camera_manager.scr_GameUI.isHide_Controls = true;
            scr_GameUI.scr_Map_manager.UnPlace_in_border(4);
        }
        // Entering any step from 3–8 or 14–19 first hides every hand, so only the hand chosen
        // below, if any, is visible at entry. Steps 9–13 leave the hands as they were.
        if ((cur_step >= 3 && cur_step <= 8) || (cur_step >= 14 && cur_step <= 19))
        {
            for (int i = 0; i < tut_hands.Length; i++)
            {
                tut_hands[i].gameObject.SetActive(false);
            }
        }
        if (cur_step == 3)
        {
            tut_hands[0].gameObject.SetActive(true);
        }
        if (cur_step == 4)
        {
            tut_hands[2].gameObject.SetActive(true);
        }
        if (cur_step == 5)
        {
            tut_hands[1].gameObject.SetActive(true);
        }
        if (cur_step == 6)
        {
            tut_hands[3].gameObject.SetActive(true);
            message_manager.cur_id_text = 1;
            message_manager.SendMessage_text(false, this, 0, true);
            message_manager.button_skip.gameObject.SetActive(false);
        }
        if (cur_step == 7)
        {
            tut_hands[1].gameObject.SetActive(true);
            message_manager.Hide_Talking();
        }
        if (cur_step == 8)
        {
            // paused(5) makes its two objective calls 10 and 15 real-time seconds after step 8
            // starts. It keeps running even if the step changes meanwhile.
            StartCoroutine(paused(5));
            message_manager.button_skip.gameObject.SetActive(true);
            message_manager.SendMessage_text(false, this, 0, true);
        }
        if (cur_step == 9)
        {
            message_manager.SendMessage_text(false, this, 0, false);
            // The baseline comes from the saved player_money, while Update compares it with
            // UI_element.player_money_temp.
            temp_money = PlayerPrefs.GetInt("player_money");
        }
        // Setting the index to -1 means a later visit to step 10 skips the fail message unless
        // cur_id_text is 1 again by then.
        if (cur_step == 10 && message_manager.cur_id_text == 1)
        {
            message_manager.cur_id_text = -1;
            message_manager.SendMessage_text(false, this, 0, false);
            message_manager.SendMessage_text_fail();
        }
        if (cur_step == 12)
        {
            StartCoroutine(paused(1));
        }
        if (cur_step == 14)
        {
            tut_hands[0].gameObject.SetActive(true);
            message_manager.cur_id_text = 3;
            message_manager.SendMessage_text(false, this, 0, true);
        }
        if (cur_step == 15)
        {
            tut_hands[4].gameObject.SetActive(true);
            message_manager.cur_id_text = 3;
            message_manager.SendMessage_text(false, this, 0, true);
        }
        if (cur_step == 16)
        {
            message_manager.cur_id_text = 4;
            message_manager.SendMessage_text(false, this, 0, true);
            // Dialogue 4 is shown at once. paused(3) shows hand 5 and sends dialogue 4 again after
            // 2.2 seconds.
            StartCoroutine(paused(3));
        }
        if (cur_step == 17)
        {
            message_manager.cur_id_text = 5;
            message_manager.button_skip.gameObject.SetActive(true);
            message_manager.SendMessage_text(false, this, 0, true);
            // paused(4) shows hand 1 after 10 seconds. The step itself ends only when the big map
            // closes, which leads to step 19.
            StartCoroutine(paused(4));
        }
        if (cur_step == 18)
        {
            tut_hands[1].gameObject.SetActive(true);
        }
        if (cur_step == 19)
        {
            message_manager.Hide_Talking();
            // Controls hidden at step 2 and by paused(1) are shown again before the mission ends.
            scr_GameUI.isHide_Controls = false;
            Finish();
        }
    }
    public void Finish()
    {
        // The hands are moved back under this object so the Destroy below removes them with it
        // instead of leaving them on the radar UI.
        for (int i = 0; i < tut_hands.Length; i++)
        {
            tut_hands[i].SetParent(transform);
        }
        message_manager.Hide_Message();
        PlayerPrefs.SetInt("Story_mission", PlayerPrefs.GetInt("Story_mission") + 1);
        // SendMessage calls Load_Mission on every component of the UI object's GameObject that
        // defines it, and that method reads the Story_mission value raised just above.
        camera_manager.scr_UI_element.SendMessage("Load_Mission");
        Destroy(gameObject);
    }
    public void Skip_talk()
    {
        // Skip works only at step 8, where it also clears the dialogue index to -1 and shows
        // controls again. At steps 17 and 19 it only hides the talking view, and other steps
        // ignore it.
        if (cur_step == 8)
        {
            message_manager.Hide_Talking();
            message_manager.cur_id_text = -1;
            message_manager.SendMessage_text(false, this, 0, false);
            scr_GameUI.isHide_Controls = false;
        }
        if(cur_step == 17 || cur_step == 19)
        {
            message_manager.Hide_Talking();
        }
    }
    /// <summary>
    /// Each id waits in real time, so the wait is unaffected by Time.timeScale. Ids 0, 1 and 2 end
    /// by calling Steps, while ids 3, 4 and 5 only show hands, dialogue or objectives.
    /// </summary>
    IEnumerator paused(int id_pause)
    {      
       if(id_pause == 0)
        {
            yield return new WaitForSecondsRealtime(2.2f);
            message_manager.cur_id_text = 1;
            message_manager.SendMessage_text(false, this, 0, true);
            message_manager.button_skip.gameObject.SetActive(false);
            Steps(3);
        }
        else if (id_pause == 1)
        {
            yield return new WaitForSecondsRealtime(3f);
            scr_GameUI.isHide_Controls = true;
            App_SMS.Active_SMS(2);
            Steps(13);
        }
        else if(id_pause == 2)
        {
            yield return new WaitForSecondsRealtime(2.2f);
            message_manager.cur_id_text = 3;
            message_manager.SendMessage_text(false, this, 0, true);
            message_manager.button_skip.gameObject.SetActive(false);
            Steps(14);
        }
        else if (id_pause == 3)
        {
            yield return new WaitForSecondsRealtime(2.2f);
            tut_hands[5].gameObject.SetActive(true);
            message_manager.cur_id_text = 4;
            message_manager.SendMessage_text(false, this, 0, true);
        }
        else if (id_pause == 4)
        {
            yield return new WaitForSecondsRealtime(10f);
            tut_hands[1].gameObject.SetActive(true);
        }
        else if (id_pause == 5)
        {
            yield return new WaitForSecondsRealtime(10f);
            scr_Objectives_manager.Take_aim(1, 0, 2);
            yield return new WaitForSecondsRealtime(5f);
            scr_Objectives_manager.Take_aim(0, 2, 4);
        }
    }
}
