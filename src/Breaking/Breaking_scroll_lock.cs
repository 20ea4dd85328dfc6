/*
 * Runs a combination-dial minigame. Start picks 3 to 5 active dials, gives each a distinct secret
 * code from 0 to 24, and moves the UI panel onto the HUD. While started, scroll or drag input
 * turns the selected dial in Update_lock. That method converts the dial's angle to a code, plays
 * feedback when the code changes, and starts a progress bar once every active dial matches. The
 * bar fills in Update, and when it is full input stops and a coroutine restores the HUD and
 * destroys the object. Button_click moves between dials while the camera eases toward each dial's
 * viewpoint, or exits early.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Breaking_scroll_lock : MonoBehaviour
{
    [Tooltip("3-5")]
    public int dufficulty_lvl;
    public Transform UI_panel;

    public Transform cursor;
    public Transform[] scroll_locks;

    public Transform[] camera_pos;
    public Transform cam;
    /// <summary>
    /// rotation_scrolls holds each dial's angle in [0, 360), scroll_codes holds the secret codes,
    /// and scroll_codes_change holds the codes the dials show now.
    /// </summary>
    float[] rotation_scrolls;
    int[] scroll_codes;
    int[] scroll_codes_change;
    public Text[] text_codes;
    public Image[] image_buttons;
    public Animator anim_sound;
    public Animator anim_phone;
    public Animator[] anim_text_numbers;
    int cur_scroll;
    /// <summary>
    /// The last code seen on the selected dial, so feedback plays only when the shown code changes.
    /// </summary>
    int old_number;
    public AudioSource[] aSources;

    public Image image_success;
    public Image image_progress;
    float progress_value;
    bool isProgress;

    public Image[] image_switches;

    public Text text_unlock;
    public GameObject button_exit;
    [HideInInspector]
    public bool isFinish;
    bool isStart;
    public Localization_module localization_module;


    void Start()
    {
        localization_module.Initialization();
        // Replaces any inspector value. Integer Random.Range excludes the upper bound, so this
        // gives 3, 4 or 5.
        dufficulty_lvl = Random.Range(3, 6);
        rotation_scrolls = new float[scroll_locks.Length];
        scroll_codes = new int[scroll_locks.Length];
        scroll_codes_change = new int[scroll_locks.Length];

        for (int i = 0; i < scroll_codes.Length; i++)
        {
            bool isDuplicate;
            // Redraws until the code differs from every earlier one, which gives unique codes in
            // 0..24. This requires no more than 25 dials.
            do
            {
                scroll_codes[i] = Random.Range(0, 25);
                isDuplicate = false;
                if (i > 0)
                    for (int j = 0; j < i; j++)
                        if (j != i & scroll_codes[j] == scroll_codes[i]) isDuplicate = true;
            } while (isDuplicate);
        }
        for (int i = 0; i < scroll_locks.Length; i++)
        {
            if (i > dufficulty_lvl - 1)
            {
                scroll_locks[i].parent.gameObject.SetActive(false);
                text_codes[i].transform.parent.gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < image_switches.Length; i++)
        {
            // Zero-duration fades make the switch flashes and the success image invisible at once.
            image_switches[i].CrossFadeAlpha(0, 0, true);
        }

        image_success.CrossFadeAlpha(0, 0, true);
        Camera.main.GetComponent<GameUI>().isHide_Controls = true;
        Transform_UI(true);
    }
    Touch currentTouch;
    void Update()
    {
        if (!isFinish & isStart)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount > 0)
                {
                    currentTouch = Input.GetTouch(0);
                    if (currentTouch.phase == TouchPhase.Moved)
                    {
                        // Sound_mix is 1 only on frames where the dial is turning.
                        anim_sound.SetFloat("Sound_mix", 1);
                        Update_lock();
                    }
                    else
                        anim_sound.SetFloat("Sound_mix", 0);
                    if (currentTouch.phase == TouchPhase.Ended)
                    {
                        anim_sound.SetFloat("Sound_mix", 0);
                    }
                }
            }

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.mouseScrollDelta.y != 0)
                {
                    anim_sound.SetFloat("Sound_mix", 1);
                    Update_lock();
                }
                else
                    anim_sound.SetFloat("Sound_mix", 0);
            }
            // The bar fills at 0.5 per second, so it takes 2 seconds. A mismatch in Update_lock
            // during that time cancels it.
            if (isProgress)
            {
                image_progress.fillAmount += Time.deltaTime * 0.5f;
                if (image_progress.fillAmount >= 1)
                {
                    cursor.gameObject.SetActive(false);
                    image_progress.transform.parent.gameObject.SetActive(false);
                    for (int i = 0; i < text_codes.Length; i++)
                        text_codes[i].color = Color.green;
                    isProgress = false;

                    text_unlock.gameObject.SetActive(true);
                    isFinish = true;
                    anim_sound.SetFloat("Sound_mix", 0);
                    image_buttons[0].gameObject.SetActive(false);
                    image_buttons[1].gameObject.SetActive(false);
                    button_exit.SetActive(false);

                    StartCoroutine(disable());
                }
            }
        }
        // Runs outside the started check, so camera easing continues even after the finish.
        Camera_transform_position();
    }

    private void Update_lock()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            rotation_scrolls[cur_scroll] += Input.mouseScrollDelta.y * 5;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            rotation_scrolls[cur_scroll] += -currentTouch.deltaPosition.y;

        // A single wrap keeps the angle in [0, 360), so -5 becomes 355.
        if (rotation_scrolls[cur_scroll] < 0) rotation_scrolls[cur_scroll] = 360 + rotation_scrolls[cur_scroll];
        if (rotation_scrolls[cur_scroll] >= 360) rotation_scrolls[cur_scroll] = rotation_scrolls[cur_scroll] - 360;
        scroll_locks[cur_scroll].localRotation = Quaternion.Euler(scroll_locks[cur_scroll].localEulerAngles.x, rotation_scrolls[cur_scroll], scroll_locks[cur_scroll].localEulerAngles.z);
        // 360 / 14.4 = 25 positions, so codes run from 0 to 24. For example, 100 degrees reads 6
        // and 355 reads 24.
        scroll_codes_change[cur_scroll] = (int)(rotation_scrolls[cur_scroll] / 14.4f);
        text_codes[cur_scroll].text = string.Empty + scroll_codes_change[cur_scroll];

        if (old_number != scroll_codes_change[cur_scroll])
        {
            // Reaching the secret code plays the success sounds and shows the success image fading
            // over 0.8 s. Any other code plays a click and flashes one random switch image for 0.5
            // s.
            if (scroll_codes_change[cur_scroll] == scroll_codes[cur_scroll])
            {
                aSources[0].Play();
                aSources[4].Play();
                image_success.CrossFadeAlpha(1, 0, true);
                image_success.CrossFadeAlpha(0, 0.8f, true);
            }
            else
            {
                Play_sound_switch();
                for (int i = 0; i < image_switches.Length; i++)
                {
                    image_switches[i].CrossFadeAlpha(0, 0, true);
                }
                int id_switch = Random.Range(0, image_switches.Length);
                image_switches[id_switch].CrossFadeAlpha(1, 0, true);
                image_switches[id_switch].CrossFadeAlpha(0, 0.5f, true);
            }
            // Playing Empty first restarts Scale_text even while it is still running.
            anim_text_numbers[cur_scroll].Play("Empty");
            anim_text_numbers[cur_scroll].Play("Scale_text");

            old_number = scroll_codes_change[cur_scroll];

            // Every active dial must match, not only the selected one. A full match starts the bar
            // unless it is already showing, and any mismatch empties and hides it.
            int count = 0;
            for (int i = 0; i < dufficulty_lvl; i++)
            {
                if (scroll_codes_change[i] == scroll_codes[i]) count++;
            }
            if (count == dufficulty_lvl)
            {
                if (!image_progress.gameObject.activeInHierarchy)
                {
                    image_progress.fillAmount = 0;
                    image_progress.transform.parent.gameObject.SetActive(true);
                    isProgress = true;
                }
            }
            else
            {
                if (image_progress.gameObject.activeInHierarchy)
                {
                    image_progress.fillAmount = 0;
                    image_progress.transform.parent.gameObject.SetActive(false);
                    isProgress = false;
                }
            }
        }
    }
    bool isCamLerp;
    private void Camera_transform_position()
    {
        if (isCamLerp)
        {
            // Each frame covers a deltaTime*5 fraction of the remaining distance. Easing stops
            // once the squared distance is under 0.02, about 0.14 units.
            cam.position = Vector3.Lerp(cam.position, camera_pos[cur_scroll].position, Time.deltaTime * 5);
            if ((cam.position - camera_pos[cur_scroll].position).sqrMagnitude < 0.02f)
                isCamLerp = false;
        }
    }

    /// <summary>
    /// Uses the first idle source of 0 to 3 so quick clicks can overlap. If all four are busy,
    /// source 0 restarts.
    /// </summary>
    private void Play_sound_switch()
    {
        if (!aSources[0].isPlaying) aSources[0].Play();
        else if (!aSources[1].isPlaying) aSources[1].Play();
        else if (!aSources[2].isPlaying) aSources[2].Play();
        else if (!aSources[3].isPlaying) aSources[3].Play();
        else
        {
            aSources[0].Stop();
            aSources[0].Play();
        }
    }
    private void Transform_UI(bool isTransform_To_Canvas)
    {
        if (isTransform_To_Canvas)
        {
            // With true, the panel goes under the parent of the HUD money text at the first
            // sibling index. With false, it moves back under this object and is hidden.
            UI_panel.SetParent(Camera.main.GetComponent<UI_element>().text_player_money.transform.parent);
            UI_panel.SetSiblingIndex(0);
            UI_panel.transform.localScale = new Vector3(1.014779f, 1.014779f, 1.014779f);
            UI_panel.transform.position = Vector3.zero;
            UI_panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            UI_panel.gameObject.SetActive(true);
        }
        else
        {
            UI_panel.SetParent(transform);
            UI_panel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// An argument of 1 enables input and shows the phone. An argument of 2 puts the cursor over
    /// the first code and stops this object's Animator.
    /// </summary>
    public void Event_anim(int id_anim)
    {
        if (id_anim == 1)
        {
            isStart = true;
            anim_phone.gameObject.SetActive(true);
        }
        if (id_anim == 2)
        {
            cursor.transform.position = new Vector3(text_codes[0].transform.position.x, cursor.transform.position.y, cursor.transform.position.z);
            GetComponent<Animator>().enabled = false;
        }
    }

    /// <summary>
    /// -1 selects the previous dial and 1 the next. The back button is hidden at the first dial and
    /// the forward button at the last active one. Both directions set old_number to the new dial's
    /// code, so switching gives no feedback, and both start the camera easing. 0 exits without
    /// unlocking.
    /// </summary>
    public void Button_click(int id_button)
    {
        if (id_button == -1)
        {
            cur_scroll--;
            if (cur_scroll == 0) image_buttons[0].gameObject.SetActive(false);
            if (!image_buttons[1].gameObject.activeSelf) image_buttons[1].gameObject.SetActive(true);
            old_number = scroll_codes_change[cur_scroll];
            isCamLerp = true;
            cursor.transform.position = new Vector3(text_codes[cur_scroll].transform.position.x, cursor.transform.position.y, cursor.transform.position.z);
        }

        if (id_button == 1)
        {
            cur_scroll++;
            if (!image_buttons[0].gameObject.activeSelf) image_buttons[0].gameObject.SetActive(true);
            if (cur_scroll == dufficulty_lvl - 1) image_buttons[1].gameObject.SetActive(false);
            old_number = scroll_codes_change[cur_scroll];
            isCamLerp = true;
            cursor.transform.position = new Vector3(text_codes[cur_scroll].transform.position.x, cursor.transform.position.y, cursor.transform.position.z);
        }
        if (id_button == 0)
        {
            Camera.main.GetComponent<GameUI>().isHide_Controls = false;
            Camera.main.GetComponent<UI_element>().Enable_change_light(true);
            UI_panel.transform.SetParent(transform);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Waits 2 seconds after the unlock, then restores the HUD controls and light changing and
    /// destroys the object along with its panel.
    /// </summary>
    IEnumerator disable()
    {
        yield return new WaitForSeconds(2);
        Camera.main.GetComponent<GameUI>().isHide_Controls = false;
        Camera.main.GetComponent<UI_element>().Enable_change_light(true);
        UI_panel.transform.SetParent(transform);
        Destroy(gameObject);
    }
}
