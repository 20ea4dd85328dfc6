/*
 * Plays scripted camera flights for a mission. Initialization must run first to pick up the main
 * camera, its PlayerCamera, GameUI and UI_element, and the player. Comparison is then called
 * repeatedly: for each flight switched on by Start_Lerp_Camera it records the camera's starting
 * pose once through Cam_pos and steps the camera with Lerp_Cameras. A flight ends by fading, by
 * flying back to the recorded pose or through Stop_Lerp_Camera, and each ending restores player
 * control and can send a message, move the player and switch on the next flight.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class Mission_Cameras
{

    [HideInInspector]
    public Transform camera;

    public Cameras[] cameras;

    [HideInInspector]
    public UI_element scr_UI_element;

    [HideInInspector]
    public PlayerCamera scr_PlayerCamera;

    [HideInInspector]
    public GameUI scr_GameUI;

    [HideInInspector]
    public int cur_cam;

    [HideInInspector]
    public Transform player;

    [HideInInspector]
    public Mission_Message message_manager;

    [HideInInspector]
    MonoBehaviour mbh;

    [HideInInspector]
    public bool isWork;

    /// <summary>
    /// Camera pose when the latest flight began; every flight that returns instead of fading flies
    /// back to this one shared pose.
    /// </summary>
    Vector3 camPos_start;

    Quaternion camRot_Start;

    public void Initialization(Mission_Message _message_manager, MonoBehaviour _mbh)
    {
        scr_UI_element = Camera.main.GetComponent<UI_element>();
        scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
        scr_GameUI = Camera.main.GetComponent<GameUI>();
        player = scr_PlayerCamera.target;
        camera = Camera.main.transform;
        message_manager = _message_manager;
        mbh = _mbh;
    }


    /// <summary>
    /// Locks player controls and records the current camera pose. Then, for every flight currently
    /// switched on, it marks the pose as recorded so Comparison won't call it again, sends the next
    /// message if asked, places the player and, with a start fade, jumps the camera straight to the
    /// current waypoint.
    /// </summary>
    public void Cam_pos()
    {
        Enable_Control(false);

        camPos_start = camera.transform.position;
        camRot_Start = camera.transform.rotation;

        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].isCanLerp)
            {
                cameras[i].is_rec_cam_pos = true;

                // Each SendMessage_text call moves the message manager to its next text, so before
                // and after messages are used up in order.
                if(cameras[i].isMessage_Before)
                    message_manager.SendMessage_text(false, mbh, 0, cameras[i].isMessage_Talk);

                cur_cam = i;

                if (cameras[i].player_pos_before)
                {
                    player.transform.position = cameras[i].player_pos_before.position;

                    player.transform.rotation = cameras[i].player_pos_before.rotation;
                }

                if (cameras[i].isBlack_in_Start)
                {
                    scr_UI_element.anim_image_warp.Play("Locate_Disable");

                    camera.transform.position = cameras[i].transforms[cameras[i].cur_camera].position;

                    camera.transform.rotation = cameras[i].transforms[cameras[i].cur_camera].rotation;
                }
            }
        }
    }

    /// <summary>
    /// Each call advances active flights by one step of easing scaled by Time.deltaTime.
    /// </summary>
    public void Comparison()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].isCanLerp)
            {
                // A flight switched on later, for example through isNext_camera, still has
                // is_rec_cam_pos false, so Cam_pos runs again and re-records the start pose from
                // wherever the camera is now.
                if (!cameras[i].is_rec_cam_pos)
                    Cam_pos();

                Lerp_Cameras(i);
            }
        }
    }

    public void Enable_Control(bool isEnable)
    {
        scr_PlayerCamera.enabled = isEnable;
        scr_GameUI.isHide_Controls = !isEnable;
    }

    /// <summary>
    /// Only sets the flag; setup happens on the next Comparison call. Neither cur_camera nor
    /// is_rec_cam_pos is reset, here or when a flight ends, so a rerun resumes at its last waypoint
    /// and keeps the earlier start pose.
    /// </summary>
    public  void Start_Lerp_Camera(int id_cam)
    {
        cameras[id_cam].isCanLerp = true;
    }

    /// <summary>
    /// Ends a flight early with the same steps as a natural finish, plus the fade animation and
    /// hiding the talk panel. With isNext_camera set, a flight must exist at id_cam + 1.
    /// </summary>
    public  void Stop_Lerp_Camera(int id_cam)
    {
        Debug.Log("Stop_lerp_camera");

        scr_UI_element.anim_image_warp.Play("Locate_Disable");

        cameras[id_cam].isCanLerp = false;

        if (cameras[id_cam].isNext_camera)
        {
            cameras[id_cam + 1].isCanLerp = true;
        }

        isWork = false;

        if (cameras[id_cam].isMessage_After)
            message_manager.SendMessage_text(false, mbh, 0, cameras[id_cam].isMessage_Talk);

        Enable_Control(true);

        if (cameras[id_cam].player_pos_after)
        {
            player.position = cameras[id_cam].player_pos_after.position;

            player.rotation = cameras[id_cam].player_pos_after.rotation;
        }

        if (message_manager != null)
        {
            message_manager.Hide_Talking();
        }
    }

    public  void Lerp_Cameras(int id_cmeras)
    {
        if (!camera)
        {
            camera = Camera.main.transform;
        }

        if (cameras[id_cmeras].isCanLerp)
        {
            isWork = true;

            if (!cameras[id_cmeras].is_Come_Back)
            {
                // Exponential easing: each frame covers Time.deltaTime * speed_camera of the
                // remaining gap, for example 0.02 * 2 = 4%, so the camera never lands exactly and
                // close_dist decides arrival; a close_dist of 0 may never be met.
                camera.position = Vector3.Lerp(camera.position, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].position, Time.deltaTime * cameras[id_cmeras].speed_camera);

                // With a target set, the camera aims at it the whole way and ignores waypoint
                // rotations.
                if (cameras[id_cmeras].target)
                {
                    camera.LookAt(cameras[id_cmeras].target.position);
                }
                else
                {
                    camera.rotation = Quaternion.Lerp(camera.rotation, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].rotation, Time.deltaTime * cameras[id_cmeras].speed_camera);
                }

                if (Vector3.Distance(camera.position, cameras[id_cmeras].transforms[cameras[id_cmeras].cur_camera].position) < cameras[id_cmeras].close_dist)
                {
                    // Within close_dist of a waypoint, the next waypoint becomes the goal. After
                    // the last one, the flight either fades out and ends here or turns back toward
                    // the start pose.
                    if (cameras[id_cmeras].transforms.Length - 1 > cameras[id_cmeras].cur_camera)
                    {
                        cameras[id_cmeras].cur_camera++;
                    }
                    else
                    {
                        if (cameras[id_cmeras].isBlack_in_Finish)
                        {
                            scr_UI_element.anim_image_warp.Play("Locate_Disable");

                            cameras[id_cmeras].isCanLerp = false;

                            if (cameras[id_cmeras].isNext_camera)
                            {
                                cameras[id_cmeras + 1].isCanLerp = true;
                            }

                            isWork = false;

                            if (cameras[id_cmeras].isMessage_After)
                                message_manager.SendMessage_text(false, mbh, 0, cameras[id_cmeras].isMessage_Talk);

                            Enable_Control(true);

                            if (cameras[id_cmeras].player_pos_after)
                            {
                                player.position = cameras[id_cmeras].player_pos_after.position;

                                player.rotation = cameras[id_cmeras].player_pos_after.rotation;
                            }
                        }
                        else
                        {
                            cameras[id_cmeras].is_Come_Back = true;
                        }
                    }

                }
            }
            else
            {
                // The return trip uses fixed rates, 2.5 for position and 4 for rotation, and
                // finishes once the camera is within 0.03 units of the start pose.
                camera.position = Vector3.Lerp(camera.position, camPos_start, Time.deltaTime * 2.5f);

                camera.rotation = Quaternion.Lerp(camera.rotation, camRot_Start, Time.deltaTime * 4);

                if (Vector3.Distance(camera.position, camPos_start) < 0.03f)
                {
                    cameras[id_cmeras].isCanLerp = false;

                    if (cameras[id_cmeras].isNext_camera)
                    {
                        cameras[id_cmeras + 1].isCanLerp = true;
                    }

                    isWork = false;

                    if (cameras[id_cmeras].isMessage_After)
                        message_manager.SendMessage_text(false, mbh, 0, cameras[id_cmeras].isMessage_Talk);

                    Enable_Control(true);

                    if (cameras[id_cmeras].player_pos_after)
                    {
                        player.position = cameras[id_cmeras].player_pos_after.position;

                        player.rotation = cameras[id_cmeras].player_pos_after.rotation;
                    }
                }
            }
        }
    }
}
