/*
 * Runs a code-guessing minigame. The player swipes to plug in a cable, waits for a loading
 * animation, then guesses a random four-digit code of distinct digits with up, down and submit
 * buttons, and each guess is scored per digit into a history table. Update drives connection_state
 * from swipe-in (0) through loading (1), guessing (2), result timer (3) and swipe-out (4) to done
 * (5). Button_switsh_number handles guessing and moves the state to 3 on a win or after the last
 * try. The class is a plain serializable object, not a MonoBehaviour, so its owner must call
 * Start, Update and the button method itself. Outcomes are reported through scr_Hacking's isFinish
 * and isFail flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SmartLocalization;

[Serializable]
public class Hack_phone_code
{
    /// <summary>
    /// Receives the time penalty after each wrong non-final guess. It is a separate field from
    /// timer, which paces the result screen.
    /// </summary>
    [HideInInspector]
    public Timer_manager         timer_manager;
    public GameObject            panel_Hacking;
    public GameObject            panel_advice;
    public GameObject            obj_button_exit;
    /// <summary>
    /// Number of accepted, duplicate-free guesses. It runs from 0 up to try_max + 1, and once it
    /// passes try_max the submit button does nothing.
    /// </summary>
    int                          try_count = 0;
    /// <summary>
    /// Index of the code digit that the up and down buttons change. It is set from outside and must
    /// be 0 to 3, because it indexes the four-slot arrays.
    /// </summary>
    [HideInInspector]
    public int                   id_switch_text = 0;
    /// <summary>
    /// The secret code. After Start it holds four distinct digits, or 0,1,2,3 in test mode.
    /// </summary>
    int[]                        enter_number   = new int[4];
    /// <summary>
    /// The player's current guess. -1 marks a digit not yet chosen, and any -1 makes a submit count
    /// as a duplicate.
    /// </summary>
    int[]                        choose_numbers = new int[4] { -1, -1, -1, -1 };
    int[,]                       history_number = new int[4, 6];
    /// <summary>
    /// Total guesses allowed. With 6, guesses 1 to 5 fill history rows 0 to 4 and the 6th is scored
    /// only on the entry slots, so source needs at least try_max - 1 rows.
    /// </summary>
    public int                   try_max = 6;
    [HideInInspector]
    public Hacking               scr_Hacking;
    public Text                  text_try_count;
    /// <summary>
    /// Warning shown when a submitted guess repeats a digit or leaves one unset.
    /// </summary>
    public Text                  text_dublicate;
    public Text                  text_successful;
    public Text                  text_enter_code;
    public Localization_module[] localization_modules;
    /// <summary>
    /// One entry per code digit. text_history_number[0] shows the chosen digit, and
    /// image_history_fon[0..2] are recoloured or hidden once that digit is matched.
    /// </summary>
    public Hack_phone_code_source[] source_enter;
    /// <summary>
    /// One entry per history row. Within a row, index i of image_history_fon and
    /// text_history_number is the column for code digit i.
    /// </summary>
    public Hack_phone_code_source[] source;
    /// <summary>
    /// Indexed by role: 0 marks a digit absent from the code and the failure text, 1 a digit
    /// present at another position, 3 a matched slot background, and 4 matched digits and the
    /// success text.
    /// </summary>
    public Color[]          colors;
    public AudioSource      aSource;
    public AudioSource      aSource_usb;
    public AudioSource      aSource_click;
    public AudioSource      aSource_hack;
    public AudioSource      aSource_ambient;
    public AudioClip[]      aClips;
    public Animator         anim_phone_usb;
    public Animator         anim_phone_loading;
    public Animator         anim_text_try_count;
    [HideInInspector]
    public int              connection_state = 0;
    [Header("----- Only for test -----")]
    public bool isTest = false;
    Touch          currentTouch;
    Vector2        touch_start_pos;
    bool           isTouch;
    /// <summary>
    /// Cable insertion progress from 0 (out) to 1 (fully in), fed to the USB_connect animator
    /// float. Only an exact 0 or 1 triggers a state change.
    /// </summary>
    float          temp_usb_connect = 0;
    float          new_usb_connect  = 0;
    [HideInInspector]
    public Timer_manager    timer;
    public Animator         tuttorial_hand_start;
    // Инициализация начального состояния.
    public void Start()
    {
        // Clears the code, the guess and the connection state. It does not reset try_count or the
        // history table, so a second call does not give fresh tries.
        if (!panel_advice.activeSelf)
            panel_advice.SetActive(true);

        // Подгрузить текст.
        for (int i = 0; i < localization_modules.Length; i++)
            localization_modules[i].Initialization();

        // Обнулить код.
        for (int i = 0; i < enter_number.Length; i++)
            enter_number[i] = -1;

        // Если тестирование кода.
        if (isTest)
        {
            // A fixed code lets results be checked by hand.
            enter_number[0] = 0;
            enter_number[1] = 1;
            enter_number[2] = 2;
            enter_number[3] = 3;
        }
        else
        {
            // Сгенерировать код.
            do { enter_number[0] = UnityEngine.Random.Range(0, 10); } while (enter_number[0] == enter_number[1] | enter_number[0] == enter_number[2] | enter_number[0] == enter_number[3]);
            // Each slot is redrawn until it differs from the other three. Unfilled slots still
            // hold -1, so slot 0 succeeds on the first draw and each later slot only has to avoid
            // the earlier digits, giving four distinct digits from 0 to 9.
            do { enter_number[1] = UnityEngine.Random.Range(0, 10); } while (enter_number[1] == enter_number[0] | enter_number[1] == enter_number[2] | enter_number[1] == enter_number[3]);
            do { enter_number[2] = UnityEngine.Random.Range(0, 10); } while (enter_number[2] == enter_number[0] | enter_number[2] == enter_number[1] | enter_number[2] == enter_number[3]);
            do { enter_number[3] = UnityEngine.Random.Range(0, 10); } while (enter_number[3] == enter_number[0] | enter_number[3] == enter_number[1] | enter_number[3] == enter_number[2]);
        }

        // Обнулить выбранные числа.
        for (int i = 0; i < enter_number.Length; i++)
            choose_numbers[i] = -1;

        // Returns Update to waiting for the swipe-in.
        connection_state = 0;
        if (panel_Hacking.gameObject.activeSelf)
            panel_Hacking.gameObject.SetActive(false);

        if (text_successful.gameObject.activeSelf)
            text_successful.gameObject.SetActive(false);

        if (!text_try_count.transform.parent.gameObject.activeSelf)
            text_try_count.transform.parent.gameObject.SetActive(true);

        if (!panel_advice.activeSelf)
            panel_advice.SetActive(true);
    }

    /// <summary>
    /// Called every frame by the owner. It only moves connection_state forward: 0 to 1, 1 to 2, 3
    /// to 4 and 4 to 5.
    /// </summary>
    public void Update()
    {
        // Debug test.
        if (Input.GetKeyDown(KeyCode.C))
        {
            // The C key sets the cable fully in during state 0 or fully out during state 4,
            // skipping the swipe.
            if (connection_state == 0)
                temp_usb_connect = 1;
            if (connection_state == 4)
                temp_usb_connect = 0;
        }

        // Перемещение USB кабеля.
        if (connection_state == 0 | connection_state == 4)
        {
            #region USB connection state.
            if (Input.touchCount > 0)
            {
                currentTouch = Input.GetTouch(0);
                switch (currentTouch.phase)
                {
                    // The start point is taken only on Began, so the distance below is measured
                    // from where the current touch started.
                    case TouchPhase.Began: touch_start_pos = currentTouch.position; break;


                }
                // In state 0 a leftward drag plugs the cable in. The distance is clamped to 0..250
                // pixels and mapped to 0..1; for example, start x 600 and current x 475 give
                // 125/250 = 0.5. In state 4 a rightward drag unplugs it the same way, from 1 down
                // to 0.
                if (connection_state == 0)
                    temp_usb_connect = Mathf.InverseLerp(0, 250, Mathf.Clamp(touch_start_pos.x - currentTouch.position.x, 0, 250));
                else
                    temp_usb_connect = 1 - Mathf.InverseLerp(0, 250, Mathf.Clamp(currentTouch.position.x - touch_start_pos.x, 0, 250));

                // On release a partial drag snaps back: in state 0 anything below 1 returns to 0,
                // and in state 4 anything above 0 returns to 1. Only a full 250-pixel drag changes
                // state.
                if (currentTouch.phase == TouchPhase.Ended)
                {
                    touch_start_pos = Vector2.zero;
                    if (connection_state == 0)
                    {
                        if (temp_usb_connect < 1)
                            temp_usb_connect = 0;
                    }
                    else
                    {
                        if (temp_usb_connect > 0)
                            temp_usb_connect = 1;
                    }
                }

            }
            anim_phone_usb.SetFloat("USB_connect", temp_usb_connect);

            // The exact comparison works because InverseLerp of the clamped 250 returns exactly 1.
            if (temp_usb_connect == 1 & connection_state == 0)
            {
                anim_phone_usb.SetBool("Show_phone", true);
                connection_state = 1;
                anim_phone_loading.gameObject.SetActive(true);
                panel_advice.SetActive(false);
                aSource_usb.Play();
                aSource_hack.Play();
                tuttorial_hand_start.gameObject.SetActive(false);
            }

            // State 5 has no branch, so once Destroy_this_GO has been called nothing more runs
            // here.
            if (temp_usb_connect == 0 & connection_state == 4)
            {
                connection_state = 5;
                scr_Hacking.Destroy_this_GO();
            }
            #endregion
        }
        else if (connection_state == 1) // Загрузка экрана.
        {
            #region Enter_video_state.
            // Waits for the loading animator's base layer to reach the state named Empty, then
            // opens the guessing panel in state 2.
            if (anim_phone_loading.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
            {
                connection_state = 2;
                anim_phone_loading.gameObject.SetActive(false);
                panel_Hacking.SetActive(true);
                // A duration of 0 hides the duplicate warning immediately.
                text_dublicate.CrossFadeAlpha(0.0f, 0, true);

                if (!text_try_count.transform.parent.gameObject.activeSelf)
                    text_try_count.transform.parent.gameObject.SetActive(true);
                // The label from localization_modules[3] is followed by the remaining tries; for
                // example, try_max 6 and try_count 0 show 6.
                text_try_count.text = localization_modules[3].name + ": " + (try_max - try_count);

                aSource_hack.Stop();
                aSource_ambient.Play();
            }
            #endregion
        }
        else if (connection_state == 3) // Отключения устройства после удачного взлома.
        {
            #region Finish_enter_code.
            // The result screen lasts until the 2.5-second timer started on a win or a loss ends.
            // Both outcomes then go to state 4 and wait for the cable to be swiped out.
            if (timer.Update_timer() == false)
            {
                anim_phone_usb.SetBool("Show_phone", false);
                tuttorial_hand_start.gameObject.SetActive(true);
                tuttorial_hand_start.Play("tuttorial_swipe_Exit");
                connection_state = 4;
                text_successful.text = localization_modules[2].name;
            }
            #endregion
        }
    }

    // Button_switsh_numbers.
    public void Button_switsh_number(int id_button)
    {
        // id_button 1 and -1 step the selected digit up and down with wrap-around, and 0 submits
        // the guess; any other value does nothing. From the unset -1, stepping up gives 0 and
        // stepping down gives 9.
        if (id_button == 1)
        {
            choose_numbers[id_switch_text]++;
            if (choose_numbers[id_switch_text] >= 10)
                choose_numbers[id_switch_text] = 0;
            source_enter[id_switch_text].text_history_number[0].text = "" + choose_numbers[id_switch_text];
            aSource_click.Play();
        }
        if (id_button == -1)
        {
            choose_numbers[id_switch_text]--;
            if (choose_numbers[id_switch_text] <= -1)
                choose_numbers[id_switch_text] = 9;
            source_enter[id_switch_text].text_history_number[0].text = "" + choose_numbers[id_switch_text];
            aSource_click.Play();
        }
        if (id_button == 0)
        {
            // First counts positions whose digit repeats elsewhere or is unset. For example,
            // 1,1,2,3 counts 2, and 4,-1,-1,5 counts 4, because each -1 matches the other and is
            // also counted as unset. Any nonzero count rejects the guess without using a try.
            int temp_dublicate_count = 0;
            // A try_count above try_max means the game is over, so further submits are ignored.
            if (try_count <= try_max)
            {
                aSource_click.Play();
                // Проверка на повторение цифр.
                if (choose_numbers[0] == choose_numbers[1] | choose_numbers[0] == choose_numbers[2] | choose_numbers[0] == choose_numbers[3])
                    temp_dublicate_count++;
                if (choose_numbers[1] == choose_numbers[0] | choose_numbers[1] == choose_numbers[2] | choose_numbers[1] == choose_numbers[3])
                    temp_dublicate_count++;
                if (choose_numbers[2] == choose_numbers[0] | choose_numbers[2] == choose_numbers[1] | choose_numbers[2] == choose_numbers[3])
                    temp_dublicate_count++;
                if (choose_numbers[3] == choose_numbers[0] | choose_numbers[3] == choose_numbers[1] | choose_numbers[3] == choose_numbers[2])
                    temp_dublicate_count++;
                for (int i = 0; i < enter_number.Length; i++)
                {
                    if (choose_numbers[i] == -1)
                        temp_dublicate_count++;
                }
                if (temp_dublicate_count > 0)
                {
                    // Shows the warning at once, then fades it out over 5 seconds.
                    text_dublicate.CrossFadeAlpha(1.0f, 0, true);
                    text_dublicate.CrossFadeAlpha(0.0f, 5, true);
                }
                else
                {
                    // From here temp_dublicate_count is known to be 0, and it is reused as the
                    // count of exact-position matches.
                    try_count++;
                    text_dublicate.CrossFadeAlpha(0.0f, 0, true);
                    // Non-final guesses are recorded in history row try_count - 1. The guess that
                    // makes try_count equal try_max goes to the else branch instead.
                    if (try_count < try_max)
                    {
                        // 0 when the digit is absent from the code, 1 when it occurs at another
                        // position; it doubles as the index into colors.
                        int temp_text_explanation = 0;
                        // Проверить цифры с шифром.
                        for (int i = 0; i < enter_number.Length; i++)
                        {
                            // An exact match hides the history cell's background and marks that
                            // digit's entry slot. Nothing here undoes that mark, so it stays for
                            // later guesses.
                            if (enter_number[i] == choose_numbers[i])
                            {
                                temp_dublicate_count++;
                                // В таблице вывести зелёные показатели цифры.
                                source[try_count - 1].image_history_fon[i].gameObject.SetActive(false);
                                source_enter[i].image_history_fon[0].color = colors[3];
                                source_enter[i].image_history_fon[1].gameObject.SetActive(false);
                                source_enter[i].image_history_fon[2].gameObject.SetActive(false);
                                source_enter[i].text_history_number[0].color = colors[4];
                                source[try_count - 1].text_history_number[i].color = colors[4];
                            }
                            else
                            {
                                // Scans the whole code. The exact position has already been ruled
                                // out, so a hit means the digit is in the wrong place.
                                for (int g = 0; g < enter_number.Length; g++)
                                {
                                    if (enter_number[g] == choose_numbers[i])
                                        temp_text_explanation = 1;
                                }
                                // В таблице вывести красные показатели цифры.
                                source[try_count - 1].image_history_fon[i].color = colors[temp_text_explanation];
                                if (temp_text_explanation == 1)
                                {
                                    // Misplaced digits get a background turned 45 degrees and
                                    // scaled to 0.8, while absent ones get an unrotated, full-size
                                    // background, so the two cases differ by shape as well as
                                    // colour.
                                    source[try_count - 1].image_history_fon[i].transform.rotation = Quaternion.Euler(0, 0, 45);
                                    source[try_count - 1].image_history_fon[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                                }
                                else
                                {
                                    source[try_count - 1].image_history_fon[i].transform.rotation = Quaternion.Euler(0, 0, 0);
                                    source[try_count - 1].image_history_fon[i].transform.localScale = new Vector3(1f, 1f, 1f);
                                }
                                // Reset so the next position starts as absent.
                                temp_text_explanation = 0;

                            }
                            // Copies the text shown in the entry slot rather than formatting
                            // choose_numbers.
                            source[try_count - 1].text_history_number[i].text = source_enter[i].text_history_number[0].text;
                        }

                        // Проверка на совпадение цифр.
                        if (temp_dublicate_count == 4)
                        {
                            // Four exact matches win. Otherwise Random.Range(6, 13) is taken off
                            // timer_manager; with int arguments this is a value from 6 to 12,
                            // since the upper bound is excluded.
                            aSource.clip = aClips[1];
                            aSource.loop = false;
                            aSource.Play();
                            connection_state = 3;
                            obj_button_exit.SetActive(false);
                            text_try_count.transform.parent.gameObject.SetActive(false);
                            text_successful.color = colors[4];
                            text_successful.text = localization_modules[0].name;
                            text_successful.gameObject.SetActive(true);
                            timer.StartTimer(true, 2.5f);
                            scr_Hacking.isFinish = true;
                            aSource_ambient.Stop();
                        }
                        else
                        {
                            // Если кол-во попыток не достигло проигрыша.
                            // Убавление таймера.
                            timer_manager.Remove_time(UnityEngine.Random.Range(6, 13));
                        }

                        // Reveals the history row's container, the grandparent of its first
                        // background image, only after the row has been filled.
                        source[try_count - 1].image_history_fon[0].transform.parent.parent.gameObject.SetActive(true);
                        text_try_count.text = localization_modules[3].name + ": " + (try_max - try_count);
                        anim_text_try_count.Play("Bump");
                    }
                    else
                    {
                        // The final try is scored only on the entry slots, with no history row and
                        // no time penalty. try_count is pushed past try_max so later submits are
                        // ignored.
                        if (try_count == try_max)
                        {
                            try_count++;
                            temp_dublicate_count = 0;
                            // Проверить цифры с шифром.
                            for (int i = 0; i < enter_number.Length; i++)
                            {
                                if (enter_number[i] == choose_numbers[i])
                                {
                                    temp_dublicate_count++;
                                    // В таблице вывести зелёные показатели цифры.
                                    source_enter[i].image_history_fon[0].color = colors[3];
                                    source_enter[i].image_history_fon[1].gameObject.SetActive(false);
                                    source_enter[i].image_history_fon[2].gameObject.SetActive(false);
                                    source_enter[i].text_history_number[0].color = colors[4];
                                }
                            }
                            // Проверка на совпадение цифр.
                            if (temp_dublicate_count == 4)
                            {
                                aSource.clip = aClips[1];
                                aSource.loop = false;
                                aSource.Play();
                                connection_state = 3;
                                obj_button_exit.SetActive(false);
                                text_try_count.transform.parent.gameObject.SetActive(false);
                                text_successful.color = colors[4];
                                text_successful.text = localization_modules[0].name;
                                text_successful.gameObject.SetActive(true);
                                timer.StartTimer(true, 2.5f);
                                scr_Hacking.isFinish = true;
                                aSource_ambient.Stop();
                            }
                            else
                            {
                                // A loss also goes through state 3 and the result timer, so the
                                // cable swipe-out follows a loss too. colors[0] and
                                // localization_modules[1] mark the failure.
                                text_try_count.transform.parent.gameObject.SetActive(false);
                                connection_state = 3;
                                obj_button_exit.SetActive(false);
                                text_successful.color = colors[0];
                                text_successful.text = localization_modules[1].name;
                                text_successful.gameObject.SetActive(true);
                                timer.StartTimer(true, 2.5f);
                                scr_Hacking.isFail = true;
                            }
                        }
                    }
                }
            }
        }
    }
}
/// <summary>
/// Serializable group of UI references, set in the Inspector, for one entry slot or one history
/// row. See source_enter and source for how its indices are used.
/// </summary>
[Serializable]
public class Hack_phone_code_source
{
    public string       name;
    public Image[]      image_history_fon;
    public Text[]       text_history_number;
}
