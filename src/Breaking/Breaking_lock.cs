/*
 * Runs a multi-pin lock-picking minigame. Start reads the thief level from PlayerPrefs to choose
 * how many entries of locks are active, gives each active pin a random target height, and moves
 * the UI panel onto the HUD. Once Event_anim(1) sets isStart, Update sends drags or scrolls to
 * Update_lock, which moves the current pin and colours it by its distance to the target. Update
 * sends releases or clicks to Unlock, which either sets the pin and advances cur_lock or drops
 * back one pin. After the last active pin is set, the panel returns to this object, which then
 * destroys itself.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class Breaking_lock : MonoBehaviour
{
    public Animator anim_unlock_key;
    public Transform panel_UI_breking_lock;
    public Text text_message;
    public string[] name_message;
    public AudioSource[] aSources;


    public Locks[] locks;
    int cur_lock;
    int difficult_lvl;
    Touch currentTouch;
    Vector2 touch_start_pos;
    bool isTouch, isStart;
    [HideInInspector]
    public bool isFinish;

    public GameObject tuttorial_canvas;
    public Localization_module localization_module;
    public Localization_module[] localization_modules;
    [Header("--- ONLY FOR TEST -----")]
    public bool isTest;

    void Start()
    {
        localization_module.Initialization();
        for (int i = 0; i < localization_modules.Length; i++)
        {
            localization_modules[i].Initialization();
        }
        // The panel goes under the grandparent of the HUD money text at sibling index 2. Scale and
        // position are reset because SetParent keeps world values by default.
        panel_UI_breking_lock.SetParent(Camera.main.GetComponent<UI_element>().text_player_money.transform.parent.parent);
        panel_UI_breking_lock.SetSiblingIndex(2);
        panel_UI_breking_lock.transform.localScale = new Vector3(1, 1, 1);
        panel_UI_breking_lock.transform.position = Vector3.zero;
        panel_UI_breking_lock.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        panel_UI_breking_lock.gameObject.SetActive(true);

        // A missing key reads as 0, which gives 3 pins. Level 1 gives 4, level 2 gives 5, and any
        // other value uses every entry of locks. Entries from difficult_lvl onward are hidden
        // below.
        int thief_lvl = PlayerPrefs.GetInt("Thieflvl");
        if (thief_lvl == 0) difficult_lvl = 3;
        else if (thief_lvl == 1) difficult_lvl = 4;
        else if (thief_lvl == 2) difficult_lvl = 5;
        else difficult_lvl = locks.Length;

        isStart = false;
        isFinish = false;
        GetComponent<Animator>().enabled = true;
        cur_lock = 0;
        for (int i = 0; i < locks.Length; i++)
        {
            if (i < difficult_lvl)
            {
                // Test mode widens the window from the default 10 to 15, so the green zone grows
                // from ±3 to ±4.5.
                if (isTest)
                    locks[i].complete_range_value = 15;

                // Integer Random.Range gives 20 to 69, which is used as blend shape 0. Blend shape
                // 1 at 100 is the locked pose that Unlock clears to 0.
                locks[i].percent_line_y = UnityEngine.Random.Range(20, 70);

                locks[i].skin_lock.SetBlendShapeWeight(0, locks[i].percent_line_y);
                locks[i].skin_lock.SetBlendShapeWeight(1, 100);

                // Four percent per unit around zero: 60 gives -(60-50)/4 = -2.5 and 30 gives
                // (50-30)/4 = 5, so targets lie between -4.75 and 7.5.
                locks[i].pos_complete = locks[i].percent_line_y >= 50 ? 0 - (locks[i].percent_line_y - 50) / 4 : 0 + (50 - locks[i].percent_line_y) / 4;

                // Pins travel 11 units either side of the parent's local y, and each pin starts at
                // the bottom.
                locks[i].pos_min = locks[i].skin_lock.transform.parent.localPosition.y - 11;
                locks[i].pos_max = locks[i].skin_lock.transform.parent.localPosition.y + 11;

                locks[i].pos_lock_y = locks[i].pos_min;
                locks[i].skin_lock.transform.localPosition = new Vector3(locks[i].skin_lock.transform.localPosition.x, locks[i].pos_lock_y, locks[i].skin_lock.transform.localPosition.z);
                // Spring z scale falls linearly with pin height: it is 2500 at y = -11 and about
                // 1000 at y = 11. The same formula is repeated wherever a pin moves.
                locks[i].spring.localScale = new Vector3(locks[i].spring.localScale.x, locks[i].spring.localScale.y, (2500 - 68.18f * (11 + locks[i].pos_lock_y)));
                locks[i].material = locks[i].skin_lock.materials[0];
                locks[i].material.color = Color.white;
            }
            else
            {
                locks[i].skin_lock.gameObject.SetActive(false);
                locks[i].spring.gameObject.SetActive(false);
            }
        }
        text_message.text = "";
        Camera.main.GetComponent<GameUI>().isHide_Controls = true;
    }
    void Update()
    {
        if (!isFinish & isStart)
        {
            // On devices the first touch is used: moving it adjusts the pin and lifting it
            // attempts the unlock. The Windows editor uses the scroll wheel and left click
            // instead. Other platforms get no input here.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount > 0)
                {
                    currentTouch = Input.GetTouch(0);
                    if (currentTouch.phase == TouchPhase.Moved) Update_lock();
                    if (currentTouch.phase == TouchPhase.Ended) Unlock();
                }
            }
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.mouseScrollDelta.y != 0) Update_lock();
                if (Input.GetMouseButtonDown(0)) Unlock();
            }
        }
    }

    private void Update_lock()
    {
        // Scrolling raises the pin. The touch delta is subtracted, so dragging up lowers it. Both
        // results are clamped to pos_min..pos_max.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            locks[cur_lock].pos_lock_y = Mathf.Clamp(locks[cur_lock].pos_lock_y + Input.mouseScrollDelta.y, locks[cur_lock].pos_min, locks[cur_lock].pos_max);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            locks[cur_lock].pos_lock_y = Mathf.Clamp(locks[cur_lock].pos_lock_y - currentTouch.deltaPosition.y, locks[cur_lock].pos_min, locks[cur_lock].pos_max);
        locks[cur_lock].skin_lock.transform.localPosition = new Vector3(locks[cur_lock].skin_lock.transform.localPosition.x, locks[cur_lock].pos_lock_y, locks[cur_lock].skin_lock.transform.localPosition.z);
        locks[cur_lock].spring.localScale = new Vector3(locks[cur_lock].spring.localScale.x, locks[cur_lock].spring.localScale.y, (2500 - 68.18f * (11 + locks[cur_lock].pos_lock_y)));
        // Green means within 0.3 × complete_range_value of the target, ±3 by default, and it is
        // the only zone where Unlock succeeds. Yellow covers ±10. With a target of 5, a pin at 7
        // is green and one at 9 is yellow. The colour checks make the sound and message fire once,
        // on entering a zone.
        if (locks[cur_lock].pos_lock_y <= locks[cur_lock].pos_complete + locks[cur_lock].complete_range_value * 0.3f & locks[cur_lock].pos_lock_y >= locks[cur_lock].pos_complete - locks[cur_lock].complete_range_value * 0.3f)
        {
            if (locks[cur_lock].material.color != Color.green)
            {
                locks[cur_lock].material.color = Color.green;
                aSources[2].Stop();
                aSources[2].Play();
                text_message.text = localization_modules[0].name + " :)";
                text_message.color = Color.green;
            }
        }
        else if (locks[cur_lock].pos_lock_y <= locks[cur_lock].pos_complete + locks[cur_lock].complete_range_value & locks[cur_lock].pos_lock_y >= locks[cur_lock].pos_complete - locks[cur_lock].complete_range_value)
        {
            if (locks[cur_lock].material.color != Color.yellow)
            {
                locks[cur_lock].material.color = Color.yellow;
                text_message.text = localization_modules[1].name + " :|";
                text_message.color = Color.yellow;
            }
        }
        else
        {
            locks[cur_lock].material.color = Color.white;
            text_message.text = localization_modules[2].name + " :(";
            text_message.color = Color.red;
        }
        // Sends the pin height as 0 at pos_min and 1 at pos_max.
        anim_unlock_key.SetFloat("Pos_value", Mathf.InverseLerp(locks[cur_lock].pos_min, locks[cur_lock].pos_max, locks[cur_lock].pos_lock_y));
    }

    private void Unlock()
    {
        // Uses the same green test as Update_lock, so the pin must show green when it is released.
        if (locks[cur_lock].pos_lock_y <= locks[cur_lock].pos_complete + locks[cur_lock].complete_range_value * 0.3f & locks[cur_lock].pos_lock_y >= locks[cur_lock].pos_complete - locks[cur_lock].complete_range_value * 0.3f)
        {
            aSources[0].Play();
            locks[cur_lock].skin_lock.transform.localPosition = new Vector3(locks[cur_lock].skin_lock.transform.localPosition.x, locks[cur_lock].pos_complete, locks[cur_lock].skin_lock.transform.localPosition.z);
            locks[cur_lock].spring.localScale = new Vector3(locks[cur_lock].spring.localScale.x, locks[cur_lock].spring.localScale.y, (2500 - 68.18f * (11 + locks[cur_lock].pos_complete)));
            locks[cur_lock].skin_lock.SetBlendShapeWeight(1, 0);
            locks[cur_lock].material.color = Color.green;
            cur_lock++;
            // Another pin remains: it restarts at the bottom and the key moves to its x and z.
            if (cur_lock < difficult_lvl)
            {
                locks[cur_lock].pos_lock_y = locks[cur_lock].pos_min;
                locks[cur_lock].skin_lock.transform.localPosition = new Vector3(locks[cur_lock].skin_lock.transform.localPosition.x, locks[cur_lock].pos_lock_y, locks[cur_lock].skin_lock.transform.localPosition.z);
                anim_unlock_key.transform.position = new Vector3(locks[cur_lock].skin_lock.transform.position.x, anim_unlock_key.transform.position.y, locks[cur_lock].skin_lock.transform.position.z);
                anim_unlock_key.SetFloat("Pos_value", 0);
            }
            else
            {
                aSources[3].Play();
                aSources[4].Stop();
                // isFinish stops Update before it reads locks[cur_lock], which now points past the
                // active pins.
                isFinish = true;

                panel_UI_breking_lock.gameObject.SetActive(false);
                // The panel sits under the HUD canvas, so it is moved back under this object to be
                // destroyed with it after 2 seconds.
                panel_UI_breking_lock.SetParent(transform);
                Camera.main.GetComponent<GameUI>().isHide_Controls = false;
                Destroy(gameObject,2);
            }
        }
        else
        {
            // A miss on the first pin does nothing. On a later pin, the current pin resets to the
            // bottom and cur_lock steps back. The previous pin is re-locked with blend shape 1 at
            // 100, so it must be set again.
            if (cur_lock > 0)
            {
                aSources[1].Play();
                locks[cur_lock].material.color = Color.white;
                text_message.text = localization_modules[2].name + " :(";
                text_message.color = Color.red;
                locks[cur_lock].pos_lock_y = locks[cur_lock].pos_min;
                locks[cur_lock].skin_lock.transform.localPosition = new Vector3(locks[cur_lock].skin_lock.transform.localPosition.x, locks[cur_lock].pos_lock_y, locks[cur_lock].skin_lock.transform.localPosition.z);
                locks[cur_lock].spring.localScale = new Vector3(locks[cur_lock].spring.localScale.x, locks[cur_lock].spring.localScale.y, (2500 - 68.18f * (11 + locks[cur_lock].pos_lock_y)));

                cur_lock--;
                locks[cur_lock].skin_lock.SetBlendShapeWeight(1, 100);
                locks[cur_lock].pos_lock_y = locks[cur_lock].pos_min;
                locks[cur_lock].skin_lock.transform.localPosition = new Vector3(locks[cur_lock].skin_lock.transform.localPosition.x, locks[cur_lock].pos_lock_y, locks[cur_lock].skin_lock.transform.localPosition.z);
                locks[cur_lock].spring.localScale = new Vector3(locks[cur_lock].spring.localScale.x, locks[cur_lock].spring.localScale.y, (2500 - 68.18f * (11 + locks[cur_lock].pos_lock_y)));
                locks[cur_lock].material.color = Color.white;
                anim_unlock_key.transform.position = new Vector3(locks[cur_lock].skin_lock.transform.position.x, anim_unlock_key.transform.position.y, locks[cur_lock].skin_lock.transform.position.z);
                anim_unlock_key.SetFloat("Pos_value", 0);
            }
        }
    }

    /// <summary>
    /// An argument of 1 starts input and stops this object's Animator. An argument of 2 quits
    /// without finishing, restoring the HUD and destroying the object at once.
    /// </summary>
    public void Event_anim(int id_anim)
    {
        if (id_anim == 1)
        {
            isStart = true;
            GetComponent<Animator>().enabled = false;
        }
        if (id_anim == 2)
        {
            aSources[4].Stop();
            panel_UI_breking_lock.gameObject.SetActive(false);
            panel_UI_breking_lock.SetParent(transform);
            Camera.main.GetComponent<GameUI>().isHide_Controls = false;
            Destroy(gameObject);
        }
    }

    public void Active_tuttorial()
    {
        tuttorial_canvas.SetActive(true);
    }
}
/// <summary>
/// Holds per-pin data. The inspector sets the renderer, the spring and complete_range_value, which
/// is the half-width of the yellow window; Start fills the hidden fields.
/// </summary>
[System.Serializable]
public class Locks
{
    [HideInInspector]
    public float percent_line_y;
    [HideInInspector]
    public float pos_lock_y;
    public SkinnedMeshRenderer skin_lock;
    public Transform spring;
    [HideInInspector]
    public Material material;
    [HideInInspector]
    public float pos_min;
    [HideInInspector]
    public float pos_max;
    [HideInInspector]
    public float pos_complete;
    public float complete_range_value = 10;
}
