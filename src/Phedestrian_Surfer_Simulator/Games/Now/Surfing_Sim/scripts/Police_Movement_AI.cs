/*
 * Drives a police character toward a target by turning its yaw toward the target and turning the
 * Animator's root-motion displacement into Rigidbody velocity. Update measures the squared
 * distance to the current target and can gate movement by detect_distance. When not patrolling, it
 * raycasts forward for a vehicle and asks Path_find_at_car for a door path, whose callback
 * TakePath switches the AI into a patrol along that path. Update_movement either moves and checks
 * stop distances against the ticket system, calling Interaction when close enough, or, when
 * stopped, decides whether to start again and runs Patrol_function. Reaching the end of a
 * last-stop path parents the officer to the vehicle, freezes the car and player control, and opens
 * the arrest panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Police_Movement_AI : MonoBehaviour
{
    /// <summary>
    /// Its enabled flag gates the vehicle raycast and, when cleared, ends patrol; its target is the
    /// vehicle the officer is parented to on arrest.
    /// </summary>
    private VehicleCamera scr_VehicleCamera;
    public Transform target_move;
    /// <summary>
    /// Pursued character kept while target_move is swapped to patrol points; Update restores
    /// target_move from it when patrol is dropped.
    /// </summary>
    public Transform target_move_temp;
    public Transform target_look;
    /// <summary>
    /// Read in Interaction to tell whether the pursued character is driving a car or bike.
    /// </summary>
    private Animator target_anim;

    private Animator anim;
    private Rigidbody my_Rigidbody;
    private Transform my_transform;
    public GameObject shadow;
    public GameObject shadow_land;

    //--------Process Move & Look-----------
    public float m_MoveSpeedMultiplier = 1f;
    public bool isMove;
    public bool isLook;
    /// <summary>
    /// Compared against squared distances, so 1 means 1 unit and the 0.35 set by TakePath means
    /// about 0.59 units.
    /// </summary>
    public float stopping_distance = 1f;
    public bool isCanInteraction = true;
    [Header("    ---Patrol moving---")]                   //Circle patrol
    public bool isPatrol;
    [Header("    ---Patrol moving---")]                   //Circle patrol
    public bool isPatrol_last_stop;
    [Header("    ---Patrol moving---")]                   //Circle patrol
    public bool isRandom_patrol;
    public Transform[] patrol_point;
    /// <summary>
    /// Time.time deadline at which a random patrol picks its next point.
    /// </summary>
    private float patrol_timer;
    /// <summary>
    /// Index of the next sequential point; it is incremented right after being assigned, so a value
    /// equal to the array length means the last point was already targeted.
    /// </summary>
    private int id_patrol;
    public AudioSource aSource;
    public AudioSource aSource_voice;
    [HideInInspector]
    public Timer_manager timer_voice;
    /// <summary>
    /// Compared against the squared distance, so 100 means within 10 units; 0 turns the range gate
    /// off.
    /// </summary>
    public float detect_distance;
    public Ticket_system ticket_system;
    /// <summary>
    /// Set once the forward ray hits a vehicle so the door path is requested only once; cleared
    /// when patrol is abandoned.
    /// </summary>
    public bool isRefresh_vehicle;
    /// <summary>
    /// Squared distance to target_move, refreshed at the top of each Update and reused by
    /// Update_movement.
    /// </summary>
    private float dist_to_target_move;
    public bool isApply_look_stop = true;
    private bool isCarArrest;

    void Start()
    {
        my_transform = transform;
        my_Rigidbody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        // Falls back to the Inspector target, because target_move_temp must be non-null on the
        // next line.
        if (!target_move_temp && target_move)
        {
            target_move_temp = target_move;
        }
        target_anim = target_move_temp.GetComponent<Animator>();
        if (isPatrol)
        {
            isMove = false;
            // A random patrol is teleported to a random point and left standing until patrol_timer
            // expires; a sequential patrol starts moving at once.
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
            // The first random move happens 6–8 seconds after start.
            patrol_timer = Time.time + Random.Range(6f, 8f);
            target_move = patrol_point[isRandom_patrol ? Random.Range(0, patrol_point.Length) : id_patrol];
        }
        scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
    }

    void Update()
    {
        // sqrMagnitude avoids a square root; thresholds below are squared, e.g. 17 is about 4.1
        // units and 5 about 2.24 units.
        dist_to_target_move = (target_move.position - transform.position).sqrMagnitude;
        if (!isPatrol)
        {
            // Only while pursuing and while the vehicle camera is active.
            if (!isRefresh_vehicle && scr_VehicleCamera.enabled)
            {
                RaycastHit hit;
                // A 3-unit ray from 1 unit above the pivot along the officer's facing.
                if (Physics.Raycast(transform.position + Vector3.up * 1, transform.forward, out hit, 3))
                {
                    if (hit.collider.tag == "Vehicle" || hit.collider.tag == "Stock")
                    {
                        isRefresh_vehicle = true;
                        // The door path comes from the camera's target vehicle, not from the
                        // collider that was hit.
                        CarComponents temp = scr_VehicleCamera.target.GetComponent<CarComponents>();
                        if (temp)
                        {
                            // TakePath is passed as the callback that installs the returned path
                            // as a patrol.
                            Path_find_at_car.GetIn_Left_door(temp.path_points, temp.transform, transform, TakePath);
                        }
                    }
                }
            }
        }
        else
        {
            // Leaves patrol when farther than about 4.1 units from the current point or when the
            // vehicle camera turns off, and resumes pursuing target_move_temp with stopping
            // distance 1.
            if(dist_to_target_move > 17 || !scr_VehicleCamera.enabled)
            {
                target_move = target_move_temp;
                stopping_distance = 1;
                isPatrol = false;
                isRefresh_vehicle = false;
            }
        }
        if(detect_distance == 0)
        {
            Update_movement();
        }
        else
        {
            // Out of range, only the animator's Forward is zeroed; the Rigidbody velocity is left
            // as it was.
            if(dist_to_target_move < detect_distance)
            {
                Update_movement();
            }
            else
            {
                anim.SetFloat("Forward", 0);
            }
        }
    }

    private void Update_movement()                                              //Update move
    {
        if (isMove && isCanInteraction)
        {
            // Plays the stop voice line only for a ticket person with voice allowed and only when
            // Update_timer returns false, then restarts the timer with a random 5–15 s interval.
            if (ticket_system && ticket_system.isTicket_person && ticket_system.isCanVoice_interaction && !timer_voice.Update_timer())
            {
                timer_voice.StartTimer(true, Random.Range(5f, 15f));
                if (aSource_voice.isPlaying)
                {
                    aSource_voice.Stop();
                }
                aSource_voice.clip = Resources.Load("Sounds/Humans/Voice/cop_stop_3") as AudioClip;
                aSource_voice.Play();
            }

            if (target_move)
            {
                // Skipped when time is paused, which avoids dividing by a zero deltaTime.
                if (Time.deltaTime > 0)                                                                      // calculate motion parameters
                {
                    // Root-motion displacement over the frame becomes a velocity, e.g. 0.05 units
                    // in 0.02 s with multiplier 1 gives 2.5 units/s; the current vertical velocity
                    // is kept so gravity still acts.
                    Vector3 velocity = (anim.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;                // we preserve the existing y part of the current velocity.
                    velocity.y = my_Rigidbody.velocity.y;
                    my_Rigidbody.velocity = velocity;
                }

                // Only yaw is blended toward the target while x and z tilt are kept; at 60 fps the
                // factor is about 0.14 of the remaining turn per frame.
                my_transform.rotation = Quaternion.Lerp(my_transform.rotation,
                                                          Quaternion.Euler(my_transform.rotation.eulerAngles.x,
                                                          Quaternion.LookRotation(target_move.position - my_transform.position).eulerAngles.y,
                                                          my_transform.rotation.eulerAngles.z), Time.deltaTime * 8.5f);

                anim.SetFloat("Forward", 0.5f * m_MoveSpeedMultiplier); // move

                if (!isPatrol)                                                                      //if not patrol
                {
                    if (ticket_system && ticket_system.isTicket_person)
                    {
                        // Within about 2.24 units, the siren-off request goes to the first ticket
                        // on every frame spent in range.
                        if (dist_to_target_move <= 5)                                               //turn off sirene
                        {
                            ticket_system.tickets[0].Take_Ticket_Request(ticket_system.id_Ticket);   //send message off siren
                            // With interaction allowed, the arrest starts inside
                            // stopping_distance; otherwise the officer halts at about 2.24 units.
                            if (ticket_system.isCan_interaction)
                            {
                                if (dist_to_target_move <= stopping_distance)
                                {
                                    Interaction();
                                }
                            }
                            else
                            {
                                if (dist_to_target_move <= 5)
                                {
                                    isMove = false;
                                    anim.SetFloat("Forward", 0);
                                }
                            }
                        }
                        else
                        {
                            // Leaving that range clears isCan_interaction, so the next close
                            // approach halts instead of arresting.
                            if (ticket_system.isCan_interaction)
                            {
                                ticket_system.isCan_interaction = false;
                            }
                        }
                    }
                }
                else                                                                                        //if it is patrol
                {
                    // Stopping here lets Patrol_function assign the next point on the following
                    // frame.
                    if (dist_to_target_move <= stopping_distance)
                    {
                        isMove = false;
                        anim.SetFloat("Forward", 0);
                    }
                }
            }
        }
        else
        {
            if (!isPatrol)                                                                          //if not patrol
            {
                if (ticket_system && ticket_system.isTicket_person)
                {
                    if (!ticket_system.isCan_interaction)
                    {
                        // This check uses the true distance, not the squared one: the officer
                        // restarts once the target is more than 6 units away.
                        if (Vector3.Distance(transform.position, target_move.position) > 6)                     //target far
                        {
                            isMove = true;                                                   // start move
                        }
                    }
                    else
                    {
                        isMove = true;                                                    // start move
                    }
                }
            }
            // Runs on every stopped frame; Patrol_function itself checks isPatrol.
            Patrol_function();                                                                                              //Patrol_function
        }
    }

    private void Interaction()
    {
        // With the officer kinematic, colliderless and without gravity, it can be parented or
        // animated freely; clearing isCanInteraction keeps Update_movement out of its moving
        // branch from now on.
        my_Rigidbody.isKinematic = true;
        GetComponent<CapsuleCollider>().enabled = false;
        my_Rigidbody.useGravity = false;
        isCanInteraction = false;
        isMove = false;
        anim.SetFloat("Forward", 0);
        // A driving target is arrested inside its vehicle: the officer is parented to it, the
        // vehicle root is frozen, the officer faces the target and the wasted panel is shown.
        if (target_anim.GetBool("DriveCar") || target_anim.GetBool("DriveBike"))
        {
            if (scr_VehicleCamera.target)
            {
                my_transform.parent = scr_VehicleCamera.target;
                Rigidbody temp_rigidbody = scr_VehicleCamera.target.root.GetComponent<Rigidbody>();
                temp_rigidbody.isKinematic = true;
            }                                                                                       //set parent

            LookAt_Rotation.Rotation(my_transform, target_move_temp, 0);
            Camera.main.GetComponent<UI_element>().panel_wasted.gameObject.SetActive(true);
            Camera.main.GetComponent<UI_element>().panel_wasted.GetComponent<Wasted>().Arest();
        }
        else
        {
            // A target on foot receives variant 2 through Police_victim.Take_message_police, then
            // this transform, so the victim faces the officer and places it 0.95 units in front.
            target_move.SendMessage("Take_message_police", 2);
            target_move.SendMessage("Take_message_police_target", transform);
            anim.SetFloat("Police_anim", 1);
            anim.SetInteger("Police_state", 0);
            anim.Play("Police_anim");
            shadow.SetActive(false);
        }
        timer_voice.StartTimer(false, 0);
    }

    private void Interaction_sound()
    {
        if(aSource_voice.isPlaying)
        {
            aSource_voice.Stop();
        }
        // Random.Range with ints excludes the maximum, so rand is 0, 1 or 2, each choosing one
        // clip.
        int rand = Random.Range(0, 3);
        if (rand == 0)
        {
            aSource_voice.clip = Resources.Load("Sounds/Humans/Voice/Stop_strongle_You_underarrest") as AudioClip;
        }
        else
        {
            if (rand == 1)
            {
                aSource_voice.clip = Resources.Load("Sounds/Humans/Voice/Dont_move_You_underarrest") as AudioClip;
            }
        }
        if (rand == 2)
        {
            aSource_voice.clip = Resources.Load("Sounds/Humans/Voice/You_underarrest") as AudioClip;
        }
        aSource_voice.Play();        
    }
    /***************************************MOVEMENT SYSTEM***************************************/
    /*________start move_____*/
    public void Move_simple()
    {
        isMove = true;
    }
    /*________send from anim event_____*/    
    public void Event_anim(int id_anim)
    {
        // Animation events: 0 plays the handcuff sound, 1 plays the landing sound and disables
        // this component, and -1 shows the landing shadow and stops voice interaction.
        if(id_anim == 0)                            //handcuffs
        {
            if (aSource.isPlaying)
            {
                aSource.Stop();
            }
            aSource.clip = Resources.Load("Sounds/Humans/handcuffs") as AudioClip;
            aSource.Play();
        }

        if (id_anim == 1)                             //landing
        {
            if (aSource.isPlaying)
            {
                aSource.Stop();
            }
            aSource.clip = Resources.Load("Sounds/Humans/landing_arrest") as AudioClip;
            aSource.Play();
            // Disabling the component stops Update, so the officer no longer moves or checks
            // targets.
            enabled = false;
        }
        else
        {
            if(id_anim == -1)       //shadow
            {
                shadow_land.SetActive(true);
                my_Rigidbody.interpolation = RigidbodyInterpolation.None;
                ticket_system.isCanVoice_interaction = false;
            }
        }
    }

    /*________send victim to police_____*/
    public void Take_target_ticket(Transform m_target)
    {
        // Only the target is set here; patrol and movement flags are unchanged.
        target_move = m_target;
        if (ticket_system)
        {
            // A slot is appended, but index 0 is then overwritten, so the first entry becomes the
            // target's Ticket_system, which Update_movement uses for the siren request.
            ticket_system.tickets.Add(new Ticket_system());
            ticket_system.tickets[0] = m_target.GetComponent<Ticket_system>();
        }
    }

    /// <summary>
    /// Callback for Path_find_at_car: it installs the door path as a sequential patrol that ends in
    /// the arrest, and stops movement so Patrol_function targets point 0 on the next stopped frame.
    /// </summary>
    void TakePath(Transform[] _path, bool isRight_side)                //Settings character
    {
        patrol_point = _path;
        stopping_distance = 0.35f;
        id_patrol = 0;
        isMove = false;
        isPatrol = true;
        isPatrol_last_stop = true;
    }
    
    /*________Moving to AI_Waypoint_MANAGER or from it to the Last waypoint_____*/
    public void Move_transition(Transform _target_move)
    {
        // Components are fetched lazily in case this is called before Start.
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        if (!my_Rigidbody)
        {
            my_Rigidbody = GetComponent<Rigidbody>();
        }
        // A null target means stand still, leave patrol and only look.
        if (_target_move)
        {
            target_move = _target_move;
            isMove = true;
        }
        else                                                                          //Get AI in car
        {
            isMove = false;
            isPatrol = false;
            isLook = true;
            anim.SetFloat("Forward", 0);
            my_Rigidbody.velocity = Vector3.zero;
        }            
    }

    private void Patrol_function()                               //Move to Patrol point
    {
        // Does nothing when not patrolling or when the array is empty.
        if (isPatrol && patrol_point.Length > 0)
        {
            if (isRandom_patrol)
            {
                // Every 3–8 seconds a random point is chosen; the ternary on the next line can
                // only take its random branch here.
                if (patrol_timer < Time.time)
                {
                    patrol_timer = Time.time + Random.Range(3f, 8f);
                    isMove = true;
                    target_move = patrol_point[isRandom_patrol ? Random.Range(0, patrol_point.Length) : id_patrol];
                }
            }
            else
            {
                // A looping patrol wraps the index, e.g. with 3 points the targets go 0, 1, 2, 0,
                // 1…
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
                    // With 3 points the targets are 0, 1 and 2; after stopping at point 2 the
                    // index is 3, which starts the arrest: the officer is parented to the vehicle,
                    // the player's camera and driving are turned off, the car is frozen, the
                    // camera is moved to the left-door view, the wasted panel is shown and this
                    // component is disabled.
                    if (id_patrol >= patrol_point.Length)
                    {
                        Move_transition(null);
                        id_patrol = 0;
                        my_Rigidbody.isKinematic = true;
                        transform.parent = scr_VehicleCamera.target;
                        LookAt_Rotation.Rotation(my_transform, target_move_temp, 0);
                        Camera.main.GetComponent<PlayerCamera>().enabled = false;
                        CarComponents temp_car = scr_VehicleCamera.target.GetComponent<CarComponents>();
                        target_move_temp.GetComponent<DriveVehicle>().enabled = false;
                        scr_VehicleCamera.enabled = false;
                        temp_car.GetComponent<Rigidbody>().isKinematic = true;
                        if (temp_car)
                        {
                            Camera.main.transform.position = temp_car.camera_get_in_left.position;
                            Camera.main.transform.rotation = temp_car.camera_get_in_left.rotation;
                        }
                        Camera.main.GetComponent<UI_element>().panel_wasted.gameObject.SetActive(true);
                        Camera.main.GetComponent<UI_element>().panel_wasted.GetComponent<Wasted>().Arest();
                        enabled = false;
                    }                                                                                               //Successfully End Patrol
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
