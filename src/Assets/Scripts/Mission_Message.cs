/*
 * Shows mission texts in two places found through the main camera's UI_element: an animated
 * message panel, and a talk panel with a speaker image and a skip button. Texts come from
 * message_sources when it has entries and otherwise from test_message_text, and they are localized
 * on first use. SendMessage_text steps cur_id_text through them and plays the matching animation,
 * SendMessage_text_fail does the same for failure texts, and Send_Advise shows any entry by index.
 * Setup is lazy: the first call to any of these three runs Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using UnityStandardAssets.ImageEffects;

using SmartLocalization;

[System.Serializable]
public class Mission_Message
{
    [System.Serializable]
    public class Message_source
    {
        [TextArea(0, 5)]
        public string test_message_text;

        public Sprite sprite_talker;

        public bool isIgnore_timer;
    }

    public bool isLocalize_complete;

    bool isInitialized;

    bool isAddedListener;

    public string[] key_localize_message_text;

    [TextArea(0, 5)]
    [Header("--- For TEST ---")]
    public string[] test_message_text;

    public Message_source[] message_sources;

    [HideInInspector]
    public Text text_message;

    [HideInInspector]
    public Text text_talking;

    [HideInInspector]
    public Text text_skip;

    [HideInInspector]
    public GameObject fon_text_talking;

    [HideInInspector]
    public Image image_talker;

    [HideInInspector]
    public GameObject button_skip;

    [HideInInspector]
    public Animator anim_message;

    Coroutine coroutine_talking;

    /// <summary>
    /// Starts at -1 so that the first step shows entry 0.
    /// </summary>
    public int cur_id_text = -1;

    [HideInInspector]
    public UI_element scr_UI_element;

    [HideInInspector]
    GameObject skip_taker;

    void Initialize()
    {
        // Localization runs only when there is one key per message source, and an empty key keeps
        // that entry's inspector text. The second loop patches the plain text list for as many
        // entries as both arrays share.
        if (key_localize_message_text.Length == message_sources.Length)
        {
            for (int i = 0; i < message_sources.Length; i++)
            {
                if (key_localize_message_text[i] != string.Empty)
                {
                    message_sources[i].test_message_text = LanguageManager.Instance.GetTextValue(key_localize_message_text[i]);
                }
            }

            for (int i = 0; i < test_message_text.Length && i < key_localize_message_text.Length; i++)
            {
                if (key_localize_message_text[i] != string.Empty)
                {
                    test_message_text[i] = LanguageManager.Instance.GetTextValue(key_localize_message_text[i]);
                }
            }
        }

        scr_UI_element = Camera.main.GetComponent<UI_element>();

        text_talking = scr_UI_element.text_talking;

        fon_text_talking = text_talking.transform.parent.gameObject;

        // FindChild looks these up by exact child name, so the talk panel must contain children
        // named Button_skip and image_talker.
        button_skip = fon_text_talking.transform.FindChild("Button_skip").gameObject;

        text_skip = button_skip.transform.GetChild(0).GetComponent<Text>();

        text_skip.text = LanguageManager.Instance.GetTextValue("Skip");

        image_talker = fon_text_talking.transform.FindChild("image_talker").GetComponent<Image>();

        text_message = scr_UI_element.text_message;

        anim_message = scr_UI_element.text_message.transform.parent.GetComponent<Animator>();

        // Any Button already on the skip object is removed. Object.Destroy takes effect at the end
        // of the frame, so the talking coroutine, which checks after its 0.1 s wait, adds a fresh
        // Button with a single Skip listener.
        if (button_skip.GetComponent<Button>())
        {
            Object.Destroy(button_skip.GetComponent<Button>());
        }

        isInitialized = true;

    }

    /// <summary>
    /// Forwards to the Skip_talk method on the object stored as skip_taker, which is set only when
    /// SendMessage_text was the call that ran Initialize.
    /// </summary>
    public void Skip()
    {
        skip_taker.SendMessage("Skip_talk");
    }


    /// <summary>
    /// isFinish true does nothing beyond first-time setup. Otherwise the index moves on unless it
    /// is already at the last entry: with three sources it shows 0, 1 and 2, then stays at 2 while
    /// the animation replays. isTalk sends the text to the talk panel instead of the message panel.
    /// </summary>
    public void SendMessage_text(bool isFinish, MonoBehaviour t_MonoBehaviour, int t_money = 0, bool isTalk = false)
    {
        if (!isInitialized)
        {

            Initialize();

            skip_taker = t_MonoBehaviour.gameObject;
        }

        if (!isFinish)
        {
            if (cur_id_text < (message_sources.Length > 0 ? message_sources.Length : test_message_text.Length) - 1)
            {
                cur_id_text++;

                if (!isTalk)
                {
                    if (message_sources.Length > 0)
                    {
                        text_message.text = "" + message_sources[cur_id_text].test_message_text;
                    }
                    else
                    {
                        text_message.text = "" + test_message_text[cur_id_text];
                    }
                }
                else
                {
                    if (message_sources.Length > 0)
                    {
                        text_talking.text = "" + message_sources[cur_id_text].test_message_text;
                    }
                    else
                    {
                        text_talking.text = "" + test_message_text[cur_id_text];
                    }
                }

            }

            if (message_sources.Length > 0)
            {
                if (image_talker && message_sources[cur_id_text].sprite_talker != null)
                    image_talker.sprite = message_sources[cur_id_text].sprite_talker;
            }

            if (!isTalk)
            {
                t_MonoBehaviour.StopCoroutine("CrossFadeAlpha_text");

                t_MonoBehaviour.StartCoroutine(CrossFadeAlpha_text());
            }
            else
            {
                // Stopping the running talking coroutine restarts its 6 s hide timer for the new
                // line.
                if (coroutine_talking != null)
                {
                    t_MonoBehaviour.StopCoroutine(coroutine_talking);
                }

                coroutine_talking = t_MonoBehaviour.StartCoroutine(CrossFadeAlpha_talking_text());
            }
        }

    }

    public void SendMessage_text_fail()
    {
        if (!isInitialized)
        {

            Initialize();
        }

        // The index advances only while it is below the last entry of test_message_text and, when
        // message_sources has entries, also below the last of those.
        if (cur_id_text < test_message_text.Length - 1 && (message_sources.Length == 0 || cur_id_text < message_sources.Length - 1))
        {
            cur_id_text++;

            if (message_sources.Length > 0)
            {
                text_message.text = "" + message_sources[cur_id_text].test_message_text;
            }
            else
            {
                text_message.text = "" + test_message_text[cur_id_text];
            }

        }

        if (anim_message.GetCurrentAnimatorStateInfo(0).IsName("Message_Enable"))
        {
            anim_message.Play("Message_Fail_to_next");
        }

        anim_message.Play("Message_Enable");
    }

    public void Hide_Message()
    {
        anim_message.Play("Message_Complete");
    }

    public void Hide_Message_fail()
    {
        anim_message.Play("Message_Fail");
    }

    public void Hide_Talking()
    {
        fon_text_talking.SetActive(false);
    }

    #region Tutorial

    /// <summary>
    /// Shows the entry at id_message without changing cur_id_text or checking its range. The
    /// coroutine_talking handle is shared with the talk panel, so while a talk line or earlier
    /// advice is running only the text changes and no new fade starts.
    /// </summary>
    public void Send_Advise(int id_message)
    {
        if (!isInitialized)
        {

            Initialize();
        }

        if (message_sources.Length > 0)
        {
            text_message.text = "" + message_sources[id_message].test_message_text;
        }
        else
        {
            text_message.text = "" + test_message_text[id_message];
        }

        if (coroutine_talking == null)
        {
            coroutine_talking = scr_UI_element.StartCoroutine(CrossFade_advise());
        }
    }

    IEnumerator CrossFade_advise()
    {
        anim_message.Play("Message_Enable");

        // Realtime waits keep counting while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(5.1f);

        anim_message.Play("Message_Disable");

        coroutine_talking = null;
    }

    IEnumerator CrossFadeAlpha_text()
    {
        // Plays Message_Complete_to_next when the panel is already in Message_Enable, then
        // Message_Enable; nothing follows the 5.1 s wait.
        if (anim_message.GetCurrentAnimatorStateInfo(0).IsName("Message_Enable"))
        {
            anim_message.Play("Message_Complete_to_next");
        }

        anim_message.Play("Message_Enable");

        yield return new WaitForSecondsRealtime(5.1f);

    }

    /// <summary>
    /// Hides the message panel, shows the talk panel and wires the skip button once after 0.1 s.
    /// Unless the current source sets isIgnore_timer, it hides the talk panel 6 s later; with
    /// isIgnore_timer the panel stays until Hide_Talking.
    /// </summary>
    IEnumerator CrossFadeAlpha_talking_text()
    {
        if (anim_message.GetCurrentAnimatorStateInfo(0).IsName("Message_Enable"))
        {
            anim_message.Play("Message_Complete");
        }
        else
        {
            anim_message.Play("Message_Null");
        }

        fon_text_talking.SetActive(true);

        yield return new WaitForSecondsRealtime(0.1f);

        // isAddedListener keeps the Skip listener from being added more than once.
        if (!isAddedListener)
        {
            button_skip = text_skip.transform.parent.gameObject;

            if (!button_skip.GetComponent<Button>())
            {
                button_skip.AddComponent<Button>();
            }

            button_skip.GetComponent<Button>().onClick.AddListener(() => { Skip();});

            isAddedListener = true;
        }

        if (message_sources.Length == 0 || !message_sources[cur_id_text].isIgnore_timer)
        {
            yield return new WaitForSecondsRealtime(6f);
            fon_text_talking.SetActive(false);
        }

        coroutine_talking = null;

    }

    #endregion
}
