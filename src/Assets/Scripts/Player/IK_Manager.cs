/*
 * Runs the player's carry-and-drop interaction during a mission and positions hands and feet with
 * inverse kinematics. While `mission` is on, each Update box-casts ahead of the character for
 * tagged objects within reach. Comparing_pick_up turns the hit into flags and the on-screen button
 * state, and E (or Up_Down) then calls Button_UP to take the offered object or Button_Down to
 * release the carried one. The fields `is_can_pick_up`, `is_Pick_Up`, `temp_obj`, `obj`, `stock`,
 * `isPlant` and the last cast result `_hit` connect these steps. OnAnimatorIK blends the left hand
 * to a phone point and pins hands to the carried object's goals.
 */
using UnityEngine;
using UnityEngine.UI;

public class IK_Manager : MonoBehaviour
{

    public bool useIK = false;
    public float IKWeight_LH_current;
    public float IKWeight_LH_target;

    [HideInInspector]
    public Animator anim;

    public bool current_is_aiming;
    public bool current_is_reloading;

    [Header("Stealth----------------------")]
    public bool mission;
    [HideInInspector]
    public bool is_Pick_Up;

    [HideInInspector]
    public bool isEnable_hand;
    [HideInInspector]
    public bool isEnable_foot;

    public bool is_can_pick_up;
    public bool is_collision_pick_up;
    GameObject Steal_obj;
    [HideInInspector]
    public Image Button_Pick;
    [HideInInspector]
    public Transform IK_Goal_Stealing_LH;
    [HideInInspector]
    public Transform IK_Goal_Stealing_RH;
    [HideInInspector]
    public Transform IK_Goal_LF;
    [HideInInspector]
    public Transform IK_Goal_RF;

    public LayerMask layer_mask_pick_up;
    public CapsuleCollider pick_Up_Point;
    [HideInInspector]
    public RaycastHit _hit;
    [HideInInspector]
    public RaycastHit _hit2;
    /// <summary>
    /// Half extents of the pick-up box cast, so the full box is 0.7 wide, 2.8 tall and 0.1 deep,
    /// oriented with the character.
    /// </summary>
    Vector3 halfExterns_rayBox = new Vector3(0.35f, 1.4f, 0.05f);
    [HideInInspector]
    public GameObject obj;
    [HideInInspector]
    public Type_pick_Obj type_pick_up;
    public Animator anim_button_pick;
    public Sprite Sprite_Up;
    public Sprite Sprite_Down;
    Obj_stock stock;
    bool isPlant;

    /// <summary>
    /// Fetched from the main camera in Start; Button_UP asks it for new objects by type name.
    /// </summary>
    Pool pool;

    //----phone-------
    public static bool isTalking_phone;
    public Transform talk_phone_point;
    /// <summary>
    /// Blend weight for the phone pose, eased toward 1 while talking and toward 0 after.
    /// </summary>
    float talking_phine_weight;
    public GameObject phone;
    //----phone--------

    DriveVehicle scr_DriveVehicle;

    /// <summary>
    /// Caches the components used later; anim_button_pick must be assigned because its Image is
    /// fetched here, and the main camera must carry the Pool.
    /// </summary>
    void Start()
    {
        scr_DriveVehicle = GetComponent<DriveVehicle>();
        Button_Pick = anim_button_pick.GetComponent<Image>();
        anim = GetComponent<Animator>();
        pool = Camera.main.GetComponent<Pool>();

    }
    void Update()
    {

        if (mission)
        {

            // E toggles: pick up when something is offered, otherwise drop when carrying.
            if (Input.GetKeyDown(KeyCode.E))
            {
                Up_Down();

            }
            // Casts from 1.3 units above the character's origin, forward up to 0.8 units, against
            // layer_mask_pick_up only; the hit is kept in _hit for Comparing_pick_up and for
            // planting in Button_Down.
            if (Physics.BoxCast(transform.position + Vector3.up * 1.3f, halfExterns_rayBox, transform.forward, out _hit, transform.rotation, 0.8f, layer_mask_pick_up))
            {
                Comparing_pick_up();
            }
            else
            {
                // Nothing ahead and hands empty: withdraw any offer and hide the button.
                if (!is_Pick_Up)
                {
                    // Resets _hit to its default so a collider from an earlier frame is not kept.
                    _hit = new RaycastHit();

                    isPlant = false;
                    if (is_can_pick_up)
                    {
                        Enable_Button(false);

                        is_can_pick_up = false;
                        obj = null;
                        temp_obj = null;
                    }
                    // Clears a stock reference left by a stock that offered nothing, so Button_UP
                    // cannot draw from it.
                    if (stock)
                    {
                        stock = null;
                        Enable_Button(false);
                        is_can_pick_up = false;
                    }

                }
                else
                {
                    // Carrying but nothing ahead: no drop target, so the button shows the drop
                    // sprite without the highlight.
                    _hit = new RaycastHit();
                    isPlant = false;
                    stock = null;
                    anim_button_pick.SetBool("isPick", false);
                    Button_Pick.sprite = Sprite_Down;
                }
            }

        }
        // The arm-flex request from Arm_Flex waits until no hand or foot IK is active, nothing is
        // carried and base layer 0 is in the "Grounded" state; the flag stays set until then.
        if (isArmFlex && !isEnable_hand && !isEnable_foot && !is_Pick_Up)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
            {
                anim.Play(name_anim_arm_flex);
                isArmFlex = false;
            }
        }
    }
    /// <summary>
    /// Runs only on frames where the box cast hit something. Empty-handed, it offers a "Pick_up" or
    /// "Stock" target once and withdraws the offer when the target changes. While carrying, it
    /// highlights the button for a stock or a plant place ahead.
    /// </summary>
    void Comparing_pick_up()
    {
        if (!is_Pick_Up)
        {
            if (!is_collision_pick_up)
            {
                // An offer is made only once; while it stands, the else branch checks whether to
                // withdraw it.
                if (!is_can_pick_up)
                {

                    if (_hit.collider.gameObject.tag == "Pick_up" & _hit.distance < 1)
                    {
                        is_can_pick_up = true;
                        temp_obj = _hit.collider.gameObject;
                        Enable_Button(true);
                    }
                    // is_can_pick_up is set for any stock in reach, but the button appears only if
                    // it has items, is pickable and is not a ConcreteMixer; Button_UP checks the
                    // stock again.
                    if (_hit.collider.gameObject.tag == "Stock" & _hit.distance < 1)
                    {
                        is_can_pick_up = true;
                        stock = _hit.collider.GetComponent<Obj_stock>();
                        if (stock.Count > 0 & stock.isPickable & stock.type != Type_pick_Obj.ConcreteMixer)
                        {

                            Enable_Button(true);


                        }
                    }
                }
                else
                {
                    // & binds tighter than |, so this reads: the tag is neither "Stock" nor
                    // "Pick_up", or the distance exceeds 1.
                    if (_hit.collider.gameObject.tag != "Stock" & _hit.collider.gameObject.tag != "Pick_up" | _hit.distance > 1)
                    {
                        is_can_pick_up = false;
                        stock = null;
                        temp_obj = null;
                        Enable_Button(false);
                    }
                }
            }
        }
        else
        {
            // While carrying, facing a stock keeps its reference so Button_Down can hand the
            // object to it.
            if (_hit.collider.gameObject.tag == "Stock" & _hit.distance < 1)
            {
                stock = _hit.collider.GetComponent<Obj_stock>();

                anim_button_pick.SetBool("isPick", true);
            }
            else
            {
                stock = null;
                anim_button_pick.SetBool("isPick", false);
            }

            // Generator, Canister and Wood can also be planted. Facing a "Plant_Place" sets
            // isPlant for Button_Down. The reset skips "Stock" so the stock highlight set above
            // stays.
            if (type_pick_up == Type_pick_Obj.Generator | type_pick_up == Type_pick_Obj.Canister | type_pick_up == Type_pick_Obj.Wood)
            {
                if (_hit.collider.gameObject.tag == "Plant_Place" & _hit.distance < 1)
                {
                    anim_button_pick.SetBool("isPick", true);
                    isPlant = true;
                }
                else
                {
                    if (_hit.collider.gameObject.tag != "Stock")
                    {
                        anim_button_pick.SetBool("isPick", false);
                        isPlant = false;
                    }
                }
            }
        }
    }
    bool isArmFlex;
    string name_anim_arm_flex;
    /// <summary>
    /// Requests the "ArmFlex0" state; Update plays it once its conditions hold.
    /// </summary>
    public void Arm_Flex()
    {
        isArmFlex = true;
        name_anim_arm_flex = "ArmFlex" + 0;
    }
    GameObject temp_obj;
    /// <summary>
    /// Called by the Animator during its IK pass. The phone blend runs first, so when a carry or
    /// hand goal is active, Move_OnAnimatorIK's later left-hand settings replace the phone pose.
    /// </summary>
    void OnAnimatorIK()
    {
        //--------For talk phone------------
        if (talk_phone_point)
        {
            if (isTalking_phone)
            {
                phone.SetActive(true);
                // Eases the weight toward 1; at 60 fps each frame closes about 1/96 of the
                // remaining gap, so the hand reaches the phone over several seconds.
                talking_phine_weight = Mathf.Lerp(talking_phine_weight, 1, Time.deltaTime / 1.6f);
                anim.SetIKPosition(AvatarIKGoal.LeftHand, talk_phone_point.position);
                anim.SetIKRotation(AvatarIKGoal.LeftHand, talk_phone_point.rotation);
                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, talking_phine_weight);
                anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, talking_phine_weight);
            }
            else
            {
                if (talking_phine_weight != 0)
                {
                    // Fades out faster, about 1/15 of the gap per frame at 60 fps. Below 0.01 the
                    // weight snaps to 0 and the phone is hidden, and the != 0 check then stops
                    // further IK writes.
                    talking_phine_weight = Mathf.Lerp(talking_phine_weight, 0, Time.deltaTime * 4);
                    if (talking_phine_weight < 0.01f)
                    {
                        talking_phine_weight = 0;
                        phone.SetActive(false);
                    }
                    anim.SetIKPosition(AvatarIKGoal.LeftHand, talk_phone_point.position);
                    anim.SetIKRotation(AvatarIKGoal.LeftHand, talk_phone_point.rotation);
                    anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, talking_phine_weight);
                    anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, talking_phine_weight);
                }
            }
        }
        Move_OnAnimatorIK();
    }
    public void SetUseIK(bool enabled)
    {
        useIK = enabled;
    }
    /// <summary>
    /// Applies full-weight IK goals. Hand goals come from isEnable_hand or from carrying during a
    /// mission, and both use the same two goal transforms that Button_UP takes from the carried
    /// object. Foot goals come from isEnable_foot.
    /// </summary>
    void Move_OnAnimatorIK()
    {
        if (isEnable_hand)
        {

            if (IK_Goal_Stealing_LH)
            {
                anim.SetIKPosition(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.position);

                anim.SetIKRotation(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.rotation);

                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
            }
            if (IK_Goal_Stealing_RH)
            {


                anim.SetIKPosition(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.position);
                anim.SetIKRotation(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.rotation);
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
            }

        }
        if (isEnable_foot)
        {

            if (IK_Goal_LF)
            {


                anim.SetIKPosition(AvatarIKGoal.LeftFoot, IK_Goal_LF.position);
                anim.SetIKRotation(AvatarIKGoal.LeftFoot, IK_Goal_LF.rotation);
                anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1f);
                anim.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1f);
            }
            if (IK_Goal_RF)
            {

                anim.SetIKPosition(AvatarIKGoal.RightFoot, IK_Goal_RF.position);
                anim.SetIKRotation(AvatarIKGoal.RightFoot, IK_Goal_RF.rotation);
                anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1f);
                anim.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1f);
            }
        }
        // While carrying during a mission, both hands are pinned to the carried object's goal
        // children.
        if (mission)
        {
            if (is_Pick_Up)
            {
                if (IK_Goal_Stealing_LH)
                {

                    anim.SetIKPosition(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.position);

                    anim.SetIKRotation(AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.rotation);

                    anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                    anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
                }
                if (IK_Goal_Stealing_RH)
                {


                    anim.SetIKPosition(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.position);
                    anim.SetIKRotation(AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.rotation);
                    anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
                    anim.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
                }
            }
        }
    }
    /// <summary>
    /// Drives the button's animator parameters; showing also switches the sprite back to the
    /// pick-up image.
    /// </summary>
    public void Enable_Button(bool isEnable)
    {
        if (isEnable)
        {
            if (Button_Pick.sprite != Sprite_Up)
            {

                Button_Pick.sprite = Sprite_Up;
            }

            anim_button_pick.SetBool("isPick", true);
            anim_button_pick.SetBool("isHide", false);

        }
        else
        {

            anim_button_pick.SetBool("isPick", false);
            anim_button_pick.SetBool("isHide", true);


        }
    }
    /// <summary>
    /// A standing offer takes precedence over dropping.
    /// </summary>
    public void Up_Down()
    {
        if (is_can_pick_up)
        {

            Button_UP();

        }
        else
        {
            if (is_Pick_Up)
            {
                Button_Down();

            }

        }
    }
    /// <summary>
    /// Takes the offered object. If a stock is in reach with items, a new object is drawn from the
    /// pool and the stock's count reduced. The object is then attached and the carry state is set.
    /// </summary>
    void Button_UP()
    {
        //--------Create New obj from stock.------

        if (stock && stock.Count > 0 & stock.isPickable)
        {
            // A mixed stock is asked which content type to hand out. If it answers with the mixed
            // type itself, no object is created and nothing is taken.
            if (stock.type == Type_pick_Obj.Cement_Sand_Stone_Canister_Wood)
            {
                if (stock.Count > 0)
                {
                    string type_temp = stock.type_pick_up_collection().ToString();
                    if (type_temp != "Cement_Sand_Stone_Canister_Wood")
                    {
                        temp_obj = pool.Instantiate_obj(stock.type_pick_up_collection().ToString());
                    }
                    else
                    {
                        temp_obj = null;
                    }
                }
            }
            else
            {
                temp_obj = pool.Instantiate_obj(stock.type.ToString());
            }
            // The stock loses an item only when the pool returned an object.
            if (temp_obj)
            {
                stock.Remove_Obj();
                temp_obj.SetActive(true);
                
            }

        }
        if (temp_obj)
        {
            obj = temp_obj;

            // Objects without Pull_up_object are parented and snapped to pick_Up_Point, with
            // physics frozen and their own collider off. The point's capsule is enabled to stand
            // in for them. Pull_up objects stay in place.
            if (!obj.GetComponent<Pull_up_object>())
            {

                if (obj.GetComponent<Rigidbody>())
                {

                    obj.GetComponent<Rigidbody>().isKinematic = true;
                }

                obj.transform.SetParent(pick_Up_Point.transform);
                obj.transform.position = pick_Up_Point.transform.position;
                obj.transform.rotation = pick_Up_Point.transform.rotation;
                obj.GetComponent<Collider>().enabled = false;
                pick_Up_Point.enabled = true;

            }
            is_Pick_Up = true;
            is_can_pick_up = false;
            is_collision_pick_up = false;
            // Notifies the object with "0" on pick-up; Button_Down sends "1" or "2" depending on
            // type.
            obj.SendMessage("transform_object", "0");
            anim_button_pick.SetBool("isPick", false);
            anim_button_pick.SetBool("isHide", false);
            Button_Pick.sprite = Sprite_Down;
            // A Pick_up_object needs children named "IK_GOAL_LH" and "IK_GOAL_RH"; these become
            // the hand IK goals.
            if (obj.GetComponent<Pick_up_object>())
            {
                type_pick_up = obj.GetComponent<Pick_up_object>().type;
                IK_Goal_Stealing_LH = obj.transform.FindChild("IK_GOAL_LH").transform;
                IK_Goal_Stealing_RH = obj.transform.FindChild("IK_GOAL_RH").transform;
            }
            else if (obj.GetComponent<Pull_up_object>())
            {
                type_pick_up = obj.GetComponent<Pull_up_object>().type;
            }
            // Vehicle driving is disabled while carrying and re-enabled in Button_Down.
            scr_DriveVehicle.enabled = false;
        }

    }
    /// <summary>
    /// Releases the carried object into the character's parent with physics restored. It then hands
    /// it to a stock in reach or plants it using the last cast hit. The pick-up point's capsule is
    /// turned off in every case.
    /// </summary>
    public void Button_Down()
    {
        if (obj)
        {
            obj.transform.SetParent(transform.parent);

            if (obj.GetComponent<Rigidbody>())
            {

                obj.GetComponent<Rigidbody>().isKinematic = false;
            }
            obj.GetComponent<Collider>().enabled = true;

            is_Pick_Up = false;
            if (type_pick_up == Type_pick_Obj.Concrete | type_pick_up == Type_pick_Obj.Water | type_pick_up == Type_pick_Obj.Garbage)
            {
                obj.SendMessage("transform_object", "1");

            }
            if (type_pick_up == Type_pick_Obj.Generator)
            {
                obj.SendMessage("transform_object", "2");

            }

            // Stock acceptance: a ConcreteMixer takes any type whose hash code is below 4, other
            // stocks take their own type, and a Generator stock also takes a Canister.
            if (stock && obj.GetComponent<Pick_up_object>())
            {
                if (stock.type == Type_pick_Obj.ConcreteMixer)
                {
                    if (obj.GetComponent<Pick_up_object>().type.GetHashCode() < 4)
                    {
                        stock.Add_Obj(obj);
                    }

                }
                else
                {

                    if (obj.GetComponent<Pick_up_object>().type == stock.type)
                    {

                        stock.Add_Obj(obj);
                    }
                }
                if (obj.GetComponent<Pick_up_object>().type == Type_pick_Obj.Canister & stock.type == Type_pick_Obj.Generator)
                {
                    stock.Add_Obj(obj);

                }
                Enable_Button(false);
                stock = null;



            }
            // Planting uses the collider from the most recent cast and sends it "Plant" with the
            // object when it has a Plant_place.
            if (isPlant)
            {
                if (_hit.collider.GetComponent<Plant_place>())
                {
                    _hit.collider.SendMessage("Plant", obj);


                }
                Enable_Button(false);
                isPlant = false;
            }

            temp_obj = null;
            Button_Pick.sprite = Sprite_Up;
            isPlant = false;

            scr_DriveVehicle.enabled = true;

            Enable_Button(false);
        }
        pick_Up_Point.enabled = false;
    }
    /// <summary>
    /// Starting a mission shows the button in its hidden animation state. Ending one hides the
    /// button object, and the mission flag gates the whole Update loop.
    /// </summary>
    public void Active_Mission(bool isActive)
    {
        if (isActive)
        {
            mission = true;
            Button_Pick.gameObject.SetActive(true);
            anim_button_pick.SetBool("isHide", true);
            anim_button_pick.Play("Hide");
        }
        else
        {
            mission = false;
            Button_Pick.gameObject.SetActive(false);
        }
    }
}
