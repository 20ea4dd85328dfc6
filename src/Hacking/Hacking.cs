/*
 * Wraps a Hack_phone_code instance in a MonoBehaviour. Start places this object under the player
 * control panel's parent, starts the instance and gives it a back-reference. Update forwards each
 * frame, and the button handlers forward input to the instance.
 */
using UnityEngine;

public class Hacking : MonoBehaviour
{
    public Hack_phone_code class_hack_pone_code;
    [HideInInspector]
    public bool isFinish;
    [HideInInspector]
    public bool isFail;
    void Start()
    {
        transform.SetParent(Camera.main.GetComponent<GameUI>().panels.playerControl.transform.parent);
        // As the last sibling, the panel draws above the other children of that parent.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        transform.localScale = new Vector3(1, 1, 1);
        transform.position = Vector3.zero;
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        // Start runs before scr_Hacking is set, so the instance has no back-reference during its
        // own Start.
        class_hack_pone_code.Start();
        class_hack_pone_code.scr_Hacking = this;
        isFinish = false;
    }
    void Update()
    {
        class_hack_pone_code.Update();
    }


    public void Button_enter_phone_code(int id_button)
    {
        class_hack_pone_code.Button_switsh_number(id_button);
    }

    public void Button_switch_phone_code_down(int id_button)
    {
        // Chooses which digit text the following -1 or 1 step changes.
        class_hack_pone_code.id_switch_text = id_button;
        class_hack_pone_code.Button_switsh_number(-1);
    }

    public void Button_switch_phone_code_up(int id_button)
    {
        class_hack_pone_code.id_switch_text = id_button;
        class_hack_pone_code.Button_switsh_number(1);
    }

    public void Button_exit()
    {
        // In connection_state 0, exiting destroys the object at once. Otherwise the code entry,
        // exit button and try counter are hidden, the success text is shown, and the state becomes
        // 3.
        if (class_hack_pone_code.connection_state == 0)
        {
            Destroy_this_GO();
        }
        else
        {
            class_hack_pone_code.text_enter_code.transform.parent.gameObject.SetActive(false);
            class_hack_pone_code.obj_button_exit.SetActive(false);
            class_hack_pone_code.connection_state = 3;
            class_hack_pone_code.text_try_count.transform.parent.gameObject.SetActive(false);
            class_hack_pone_code.text_successful.gameObject.SetActive(true);
        }
    }

    public void Destroy_this_GO()
    {
        Destroy(gameObject);
    }
}
