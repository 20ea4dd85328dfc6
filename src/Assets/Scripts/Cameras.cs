/*
 * Serializable settings for one scripted camera flight, read and changed by Mission_Cameras:
 * waypoints the camera visits in order, plus flags for fades, messages and moving the player
 * before and after.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

    [System.Serializable]
    public class Cameras
    {
        public string Name;

        public Transform[] transforms;

        public Transform target;

        public bool isCanLerp;

        /// <summary>
        /// Index into transforms of the waypoint currently approached; Lerp_Cameras advances it and
        /// never resets it.
        /// </summary>
        public int cur_camera;

        public float speed_camera;

        public float close_dist;

        public bool isBlack_in_Start;

        public bool isBlack_in_Finish;

        public bool isMessage_Before;

        public bool isMessage_After;

        public bool isMessage_Talk;

        public Transform player_pos_before;

        public Transform player_pos_after;

        [HideInInspector]
        public bool is_rec_cam_pos;

        [HideInInspector]
        public bool is_Come_Back;

        public bool isNext_camera;
    }
