/*
 * Runs a scripted opening mission as a step machine. Start turns off warps, sets the clock to
 * 10:59 and enters step 0, where a chained briefing coroutine plays dialogue with the friend and
 * two camera lerps. Update polls camera, room and pointer state to move cur_step through a taxi
 * ride, a room visit and an exam pointer, then back to a vehicle, and Steps applies each step's
 * actions. Step 9 calls Finish, which restores the bike and warps, raises the saved story index,
 * requests the next mission and destroys this object one second later.
 */
using UnityEngine;
using System.Collections;

public class Mission_0: MonoBehaviour
{
    int cur_step;
    VehicleCamera scr_VehicleCamera;
    public Animator anim_friend;
    public Transform[] positions;
    public VehicleControl scr_taxi;
    public Mission_Cameras camera_manager;
    public Mission_Message message_manager;
    /// <summary>
    /// Pointer found in the room at step 6. Update waits for it to become active (step 7) and then
    /// to be destroyed, which Unity's null check reports as false (step 8).
    /// </summary>
    GameObject temp_GO;

    Coroutine coroutine_briefing;
    /// <summary>
    /// Index of the current briefing line, from 0 to 5. Each briefing run or a Skip_talk call
    /// advances it.
    /// </summary>
    int id_briefing;
    void Start()
    {
        camera_manager.Initialization(null, this);
        scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
        camera_manager.scr_UI_element.Enable_Warps(false);
        camera_manager.scr_UI_element.player_vehicles[0].GetComponent<Radar_target>().Disable();
        UI_element.time_world_h = 10;
        UI_element.time_world_m = 59;
        Steps(0);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.B))
        {
            Skip_talk();
        }
        camera_manager.Comparison();
        // The vehicle camera becoming enabled moves step 1 to 2 and step 8 to 9.
        if(cur_step == 1 && scr_VehicleCamera.enabled)
        {
            Steps(2);
        }
        // No code sets step 4; the player camera becoming enabled moves step 3 straight to 5.
        if (cur_step == 3 && camera_manager.scr_PlayerCamera.enabled)
        {
            Steps(5);
        }
        if (cur_step == 5 && camera_manager.scr_UI_element.temp_room)
        {
            Steps(6);
        }
        if (cur_step == 6 && temp_GO.activeSelf)
        {
            Steps(7);
        }
        if (cur_step == 7 && !temp_GO)
        {
            Steps(8);
        }
        if (cur_step == 8 && scr_VehicleCamera.enabled)
        {
            Steps(9);
        }
    }

    void Steps(int id_step)
    {
        cur_step = id_step;
        if (id_step == 0)
        {
            // Step 0 places the player, starts camera lerp 0 and begins the briefing chain, which
            // ends by calling Steps(1).
            camera_manager.player.position = positions[0].position;
            camera_manager.player.rotation = positions[0].rotation;
            camera_manager.Start_Lerp_Camera(0);
            coroutine_briefing = StartCoroutine(briefing()); 
        }
        if (id_step == 1)
        {
            // The bike's handle trigger stays hidden until Finish enables it again, and the warps
            // likewise stay off from Start until Finish.
            camera_manager.scr_UI_element.player_vehicles[0].GetComponent<BikeComponents>().handleTrigger.gameObject.SetActive(false);
            message_manager.cur_id_text = 4;
            message_manager.SendMessage_text(false, this, 0, false);
            anim_friend.SetBool("IsTalking", false);
            camera_manager.scr_UI_element.anim_image_warp.Play("Locate_Disable");
            camera_manager.Stop_Lerp_Camera(1);
            camera_manager.scr_PlayerCamera.Look_camera(30, 20, 10);
        }
        if (id_step == 2)
        {
            scr_taxi.vehicleStatus = VehicleStatus.AI;
            // cur_step is already 2, which paused_cor checks before its wait. The joystick shown
            // here is hidden again when Take_Message receives "sit_taxi".
            StartCoroutine(paused_cor());
            message_manager.Hide_Message();
            camera_manager.scr_GameUI.panels.playerControl.transform.FindChild("Joystick (Movement)").gameObject.SetActive(true);
        }
        if(id_step == 3)
        {
            // Velocity is zeroed and the body made kinematic before the move so the taxi stays at
            // positions[1] instead of carrying momentum.
            scr_taxi.GetComponent<Rigidbody>().velocity = Vector3.zero;
            scr_taxi.GetComponent<Rigidbody>().isKinematic = true;
            scr_taxi.transform.position = positions[1].position;
            scr_taxi.transform.rotation = positions[1].rotation;
            Camera.main.GetComponent<GameControl>().GetOutVehicle();
            scr_taxi.GetComponent<CarComponents>().getIn_trigger.gameObject.SetActive(false);
        }
        if(id_step == 5)
        {
            camera_manager.scr_UI_element.warps[3].gameObject.SetActive(true);
            scr_taxi.vehicleStatus = VehicleStatus.EmptyOff;
            message_manager.SendMessage_text(false, this, 0, false);
            camera_manager.scr_PlayerCamera.Look_camera(0, 20, 10);
        }
        if(id_step == 6)
        {
            camera_manager.scr_UI_element.warps[3].GetComponent<Radar_target>().Disable();
            message_manager.SendMessage_text(false, this, 0, false); 
            // FindChild looks up a direct child by name. The pointer is kept for the step 6 and 7
            // checks, and the room's WarpPoint is hidden.
            temp_GO = camera_manager.scr_UI_element.temp_room.transform.FindChild("pointer_exam_on").gameObject;
            camera_manager.scr_UI_element.temp_room.transform.FindChild("WarpPoint").gameObject.SetActive(false);
        }
        if(id_step == 7)
        {
            message_manager.SendMessage_text(false, this, 0, false); 
        }
        if (id_step == 8)
        {
            message_manager.SendMessage_text(false, this, 0, false);
        }
        if (id_step == 9)
        {
            message_manager.SendMessage_text(false, this, 0, false);
            Finish(true);
        }
    }
    public void Take_Message(string id_name)
    {
        if (id_name == "sit_taxi")
        {
            camera_manager.scr_GameUI.panels.playerControl.transform.FindChild("Joystick (Movement)").gameObject.SetActive(false);
        }
    }
    void Finish(bool isWin)
    {       
        camera_manager.scr_UI_element.player_vehicles[0].GetComponent<BikeComponents>().handleTrigger.gameObject.SetActive(true);
        camera_manager.scr_UI_element.player_vehicles[0].SetActive(true);
        PlayerPrefs.SetInt("Story_mission", PlayerPrefs.GetInt("Story_mission") + 1);
        camera_manager.scr_UI_element.SendMessage("Load_Mission");
        camera_manager.scr_UI_element.Enable_Warps(true);        
        // Load_Mission is requested first, and this object is destroyed one second later.
        Destroy(gameObject, 1);
    }

    public void Skip_talk()
    {
        if(cur_step == 0)
        {
            StopCoroutine(coroutine_briefing);
            id_briefing++;
            if(id_briefing <=5)
            {
                coroutine_briefing = StartCoroutine(briefing());
            }
        }
    }
    IEnumerator paused_cor()
    {             
       // cur_step is checked only once, at the start. After that the 3-second and 1-second waits
       // run on to Steps(3) even if the step changes.
       if(cur_step == 2)
        {
            yield return new WaitForSeconds(3f);
            scr_taxi.vehicleStatus = VehicleStatus.Player;
            camera_manager.scr_UI_element.anim_image_warp.Play("Location_very_long");
            yield return new WaitForSeconds(1f);
            Steps(3);
        }
    }
    IEnumerator briefing()
    {
        if (cur_step == 0)
        {
            if (id_briefing == 0)
            {
                message_manager.SendMessage_text(false, this, 0, true);
                yield return new WaitForSeconds(0.1f);
                anim_friend.SetBool("IsTalking", true);
                yield return new WaitForSeconds(6f);
                id_briefing++;
                coroutine_briefing = StartCoroutine(briefing());
                Debug.Log("0");
            }
            else if(id_briefing == 3)
            {
                camera_manager.Stop_Lerp_Camera(0);
                camera_manager.Start_Lerp_Camera(1);
                message_manager.SendMessage_text(false, this, 0, true);
                yield return new WaitForSeconds(6f);
                id_briefing++;
                coroutine_briefing = StartCoroutine(briefing());
                Debug.Log("3");
            }
            else if(id_briefing == 5)
            {
                message_manager.Hide_Talking();
                Steps(1);
            }
            else
            {
                message_manager.SendMessage_text(false, this, 0, true);
                yield return new WaitForSeconds(6f);
                id_briefing++;
                coroutine_briefing = StartCoroutine(briefing());
                Debug.Log("x");
            }
        }
    }
}
