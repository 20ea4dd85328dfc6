/*
 * Handles police messages on the victim's side. Take_message_police zeroes locomotion, plays the
 * "Police_anim" state with the given variant, makes the Rigidbody kinematic and hides the
 * controls. Take_message_police_target turns the victim and the officer to face each other.
 * Animation events then show or hide the get-out button, play voice lines, restore control or open
 * the arrest panel. Button_police, used only in variant 2, spends fatigue to move both animators
 * to state 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Police_victim : MonoBehaviour
{
    public Button button_police;
    /// <summary>
    /// Variant from the last police message; Button_police acts only when it is 2 and then resets
    /// it to 0.
    /// </summary>
    private int state_anim;
    private Animator anim;
    /// <summary>
    /// Officer transform set by Take_message_police_target; Button_police needs it set first.
    /// </summary>
    private Transform target;
    private Rigidbody my_rigidbody;

    public AudioSource aSource;
    private ThirdPersonUserControl scr_ThirdPersonUserControl;
   
    void Start()
    {
        scr_ThirdPersonUserControl = GetComponent<ThirdPersonUserControl>();
    }
    
    public void Take_message_police(int id_message)                                     //hide, Handcuff, ejected
    {
        // Components are fetched lazily because Start only caches the user-control script.
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        if (!my_rigidbody)
        {
            my_rigidbody = GetComponent<Rigidbody>();
        }
        anim.SetFloat("Forward", 0);
        anim.SetFloat("Turn", 0);
        anim.SetFloat("Police_anim", id_message);                             //0 - arrest find to victim, 1 - arrest push to victim, 2 - get out the car,
        anim.SetInteger("Police_state", 0);
        anim.Play("Police_anim");
        anim.speed = 1;
        // Stays kinematic until Event_anim id 2 restores physics.
        my_rigidbody.isKinematic = true;
        // Input is turned off and root motion turned on only for a character with
        // ThirdPersonUserControl.
        if (scr_ThirdPersonUserControl)
        {
            scr_ThirdPersonUserControl.isCanInput = false;
            GetComponent<ThirdPersonCharacter>().isApplyRootMotion = true;
        }
        state_anim = id_message;
        Camera.main.GetComponent<GameUI>().isHide_Controls = true;
    }

    public void Take_message_police_target(Transform _target)                              //Settings character
    {
        target = _target;
        // Both rotations change only in yaw, keeping the existing x and z tilt.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, Quaternion.LookRotation(target.position - transform.position).eulerAngles.y, transform.rotation.eulerAngles.z);
        target.rotation = Quaternion.Euler(target.rotation.eulerAngles.x, Quaternion.LookRotation(transform.position - target.position).eulerAngles.y, target.rotation.eulerAngles.z);
        Camera.main.SendMessage("Button_look_camera_forward", 1);
        // The officer is placed 0.95 units along the victim's new forward.
        target.position = transform.position + transform.forward * 0.95f;
    }

    public void Button_police()                                                         //button get out the car
    {
        if (!anim)
        {
            anim = GetComponent<Animator>();
        }
        // Needs fatigue of at least 0.35 and spends 0.35, e.g. 0.5 leaves 0.15; resetting
        // state_anim blocks a second press.
        if (state_anim == 2 && scr_ThirdPersonUserControl.fatigue_value >= 0.35f)
        {
            scr_ThirdPersonUserControl.Remove_fatigue_value(0.35f);
            target.GetComponent<Animator>().SetInteger("Police_state", 1);
            anim.SetInteger("Police_state", 1);
            state_anim = 0;
            button_police.gameObject.SetActive(false);
            Camera.main.SendMessage("Button_look_camera_forward", 1);
            // Moves the officer 0.33 units to its own left.
            target.position = target.position - target.right * 0.33f;
        }
    }

    /*---------------------------In anim_event------------------------------------*/
    public void Event_anim(int id_anim)
    {
        if(id_anim == 1)            //play button get out the car
        {
            button_police.gameObject.SetActive(true);
        }
        if(id_anim == 2)            //end police anim
        {
            // Event 2 undoes the freeze and control changes made by Take_message_police.
            my_rigidbody.isKinematic = false;
            if (scr_ThirdPersonUserControl)
            {
                scr_ThirdPersonUserControl.isCanInput = true;
                GetComponent<ThirdPersonCharacter>().isApplyRootMotion = false;
            }
            Camera.main.GetComponent<GameUI>().isHide_Controls = false;
        }
        if(id_anim == 3)           //Delete button get out the car
        {
            if (button_police.gameObject.activeSelf)
            {
                button_police.gameObject.SetActive(false);
            }
        }
        if(id_anim == 4)           //Play Voice in anim
        {
            if (aSource.isPlaying)
            {
                aSource.Stop();
            }
            aSource.clip = Resources.Load("Sounds/Humans/police_stay_arrest") as AudioClip;
            aSource.Play();
        }
        if (id_anim == 5)           //Play Voice in anim
        {
            if (aSource.isPlaying)
            {
                aSource.Stop();
            }
            aSource.clip = Resources.Load("Sounds/Humans/police_stay_contr") as AudioClip;
            aSource.Play();
        }
        if (id_anim == 6)            //lose game
        {
            // The wasted panel opens only for a character with ThirdPersonUserControl.
            if (scr_ThirdPersonUserControl)
            {
                Camera.main.GetComponent<UI_element>().panel_wasted.gameObject.SetActive(true);
                Camera.main.GetComponent<UI_element>().panel_wasted.GetComponent<Wasted>().Arest();
            }
        }
    }

}
