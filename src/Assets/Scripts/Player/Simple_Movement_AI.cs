/*
 * Moves a character toward `target_move` by turning its animator root motion into rigidbody
 * velocity. It turns only around the vertical axis toward the target and stops within
 * `stopping_distance`. The target comes from TSNavigation waypoints, from patrol points picked by
 * Patrol_function whenever the character is idle, or from Move_transition. After some stops a look
 * phase turns the character toward `target_look` or the arrival point's facing.
 */
using UnityEngine;

public class Simple_Movement_AI : MonoBehaviour
{
    public float m_MoveSpeedMultiplier = 1f;
    public float m_RotationSpeedMultipler = 8.5f;
    public float stopping_distance = 1f;
    //AI Input System
    public Transform target_move;
    public Transform target_look;

    //Output vars
    [HideInInspector]
    public Animator anim;
    Rigidbody my_Rigidbody;
    Transform my_transform;

    public bool isMove;
    public bool isLook;

    public bool isApply_look_stop = true;

    [Header("    ---Patrol moving---")]
    public bool isPatrol;
    [Header("    ---Patrol moving---")]
    public bool isPatrol_last_stop;
    [Header("    ---Patrol moving---")]
    public bool isRandom_patrol;
    public Transform[] patrol_point;
    float patrol_timer;
    float look_timer;
    public int id_patrol = 0;
    TSNavigation scr_TSNavigation;
    /// <summary>
    /// Helper transform created in Start and moved each frame to the current navigation waypoint.
    /// </summary>
    Transform t_transform_move;

    /// <summary>
    /// Cleared on every enable so the first Update after it reapplies the rotation freeze.
    /// </summary>
    bool isFrezeRot = false;

    /// <summary>
    /// With TSNavigation present, creates a helper object that tracks the current waypoint. With
    /// patrol on, random mode spawns at a random point and waits 6 to 8 seconds before moving,
    /// while ordered mode starts moving at once toward patrol_point[id_patrol].
    /// </summary>
    void Start()
    {
        scr_TSNavigation = GetComponent<TSNavigation>();
        if (scr_TSNavigation)
        {
            t_transform_move = new GameObject().transform;
            t_transform_move.name = "target_move_" + name;
            t_transform_move.position = scr_TSNavigation.waypoints[scr_TSNavigation.currentWaypoint].point;
            target_move = t_transform_move;
        }

        my_transform = GetComponent<Transform>();
        my_Rigidbody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        if (isPatrol)
        {
            isMove = false;
            if (isRandom_patrol)
            {
                int id_rand = Random.Range(0, patrol_point.Length);
                transform.position = patrol_point[id_rand].position;
                transform.rotation = patrol_point[id_rand].rotation;


            }
            else
            {
                isMove = true;
            }
            patrol_timer = Time.time + Random.Range(6f, 8f);
            target_move = patrol_point[isRandom_patrol ? Random.Range(0, patrol_point.Length) : id_patrol];
        }
    }
    void OnEnable()
    {
        isFrezeRot = false;
    }
    void Update()
    {

        if (!isFrezeRot)
        {
            my_Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            isFrezeRot = true;
        }
        // Navigation overrides other targets: the helper follows the current waypoint and movement
        // is forced on every frame.
        if (scr_TSNavigation)
        {
            t_transform_move.position = scr_TSNavigation.waypoints[scr_TSNavigation.currentWaypoint].point;
            isMove = true;
        }
        if (isMove)
        {


            if (target_move)
            {

                if (isLook)
                {
                    isLook = false;
                }

                if (Time.deltaTime > 0)
                {
                    // Converts this frame's root-motion offset to velocity; for example, 0.05
                    // units over 0.02 s gives 2.5 units/s times the multiplier. The deltaTime
                    // check avoids dividing by zero while paused.
                    Vector3 velocity = (anim.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;
                    
                    // we preserve the existing y part of the current velocity.
                    velocity.y = my_Rigidbody.velocity.y;
                    my_Rigidbody.velocity = velocity;
                }

                // Takes only the yaw of the direction to the target and keeps the current x and z
                // angles; at 60 fps the lerp factor is about 0.14 per frame.
                my_transform.rotation = Quaternion.Lerp(my_transform.rotation,
                                                     Quaternion.Euler(my_transform.rotation.eulerAngles.x,
                                                        Quaternion.LookRotation(target_move.position - my_transform.position).eulerAngles.y,
                                                        my_transform.rotation.eulerAngles.z),
                                                     Time.deltaTime * m_RotationSpeedMultipler);

                anim.SetFloat("Forward", 0.5f * m_MoveSpeedMultiplier);

                if (Vector3.Distance(transform.position, target_move.position) <= stopping_distance)
                {

                    // & binds tighter than |: random patrol or no patrol enters a two-second look
                    // phase, while ordered patrol stops without one and moves on.
                    if (isRandom_patrol | !isRandom_patrol & !isPatrol)
                    {

                        isLook = true;
                        look_timer = Time.time + 2;
                        anim.SetFloat("Forward", 0);
                    }
                    isMove = false;
                }

            }
        }
        else
        {
            // Idle frames let the patrol pick the next point.
            Patrol_function();
        }
        //------look_at---------------------
        if (isLook)
        {
            if (target_look)
            {
                // With a look target, the turn has no timer and continues until the next move
                // clears isLook.
                LookAt_Rotation.Rotation(transform, target_look, 10);

            }
            else
            {
                if (isApply_look_stop)
                {
                    // Without a look target, turns to the arrival point's own yaw for two seconds.
                    my_transform.rotation = Quaternion.Lerp(my_transform.rotation,
                                                     Quaternion.Euler(my_transform.rotation.eulerAngles.x,
                                                    target_move.rotation.eulerAngles.y,
                                                        my_transform.rotation.eulerAngles.z),
                                                     Time.deltaTime * 5);
                    if (look_timer <= Time.time)
                        isLook = false;
                }
            }
        }

    }
    //if Target == null -> speed move = 0
    public void Move_transition(Transform _target_move = null)
    {
        // Fetches components here because other scripts may call this before Start. A non-null
        // target starts a move. Null stops the character, turns patrol off and starts a two-second
        // look phase.
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        if (!my_Rigidbody)
        {
            my_Rigidbody = GetComponent<Rigidbody>();
        }
        if (_target_move)
        {
            target_move = _target_move;
            isMove = true;

        }
        else
        {

            isMove = false;
            isPatrol = false;
            isLook = true;
            look_timer = Time.time + 2;
            anim.SetFloat("Forward", 0);
            my_Rigidbody.velocity = Vector3.zero;
        }
    }
    //--------Patrol system moving-------------
    void Patrol_function()
    {
        // Random patrol picks a random point (possibly the same one) every 3 to 8 seconds. Ordered
        // patrol advances id_patrol, wrapping to 0, or with isPatrol_last_stop ends after the last
        // point.
        if (isPatrol && patrol_point.Length > 0)
        {

            if (isRandom_patrol)
            {
                if (patrol_timer < Time.time)
                {
                    patrol_timer = Time.time + Random.Range(3f, 8f);
                    isMove = true;
                    target_move = patrol_point[isRandom_patrol ? Random.Range(0, patrol_point.Length) : id_patrol];
                }

            }
            else
            {
                if (!isPatrol_last_stop)
                {
                    if (id_patrol >= patrol_point.Length)
                    {

                        id_patrol = 0;
                    }
                    isMove = true;
                    target_move = patrol_point[id_patrol];
                    id_patrol++;
                }
                else
                {
                    if (id_patrol >= patrol_point.Length)
                    {

                        // Move_transition(null) also clears isPatrol, so the patrol ends here.
                        Move_transition(null);
                        id_patrol = 0;
                    }
                    else
                    {
                        isMove = true;
                        target_move = patrol_point[id_patrol];
                        id_patrol++;
                    }
                }
            }
        }
    }
}
