/*
 * Countdown timer driven by a host script. Initialize binds the fill bar and label, StartTimer
 * loads the localized label prefix and sets both the current and maximum time, and Update_timer
 * must then be called once per frame. It returns true while counting, and false once time hits
 * zero or if the timer is not running; at zero it shows "0:00" and an empty dark red bar. Add_time
 * and Remove_time shift the remaining time and, when an animator is set, flash a green or red
 * delta.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Timer_manager
{
    public bool isStartTimer = false; //старт таймера
    public float time_count; //время 
    /// <summary>
    /// Set only by StartTimer and used as the full scale of the bar.
    /// </summary>
    private float time_count_max;// максимально время
    private float _minute, _sec;

    public Image time_line;
    public Text text_timer;
    public Animator anim_add_time;
    public Text text_add_time;
    public string st_timer;

    public string key_localize_text_timer;

    public void Initialize(Image _time_line, Text _text_timer)
    {
        time_line = _time_line;
        text_timer = _text_timer;
    }

    public void StartTimer(bool _isStartTimer, float _time_count)
    {
        // A null key falls back to the "Time" entry.
        if (key_localize_text_timer != null)
        {
            st_timer = LanguageManager.Instance.GetTextValue(key_localize_text_timer);
        }
        else
        {
            st_timer = LanguageManager.Instance.GetTextValue("Time");
        }

        isStartTimer = _isStartTimer;
        time_count = _time_count;
        time_count_max = _time_count;
    }

    public void Add_time(float add_count)
    {
        time_count += add_count;

        if (anim_add_time)
        {
            text_add_time.text = "+" + add_count;
            text_add_time.color = Color.green;

            anim_add_time.Play("add");
        }
    }

    public void Remove_time(float remove_count)
    {
        // This can go below zero; the next Update_timer call clamps it to 0 and stops the timer.
        time_count -= remove_count;

        if (anim_add_time)
        {
            text_add_time.text = "-" + remove_count;
            text_add_time.color = Color.red;

            anim_add_time.Play("add");
        }
    }

    public bool Update_timer()
    {
        if (isStartTimer)
        {
            time_count -= Time.deltaTime;

            // Clamping to 0 keeps the label and bar from showing negative time.
            if (time_count <= 0)
            {
                time_count =0;
                isStartTimer = false;

                if (text_timer)
                {
                    text_timer.text = st_timer + " 0:00";
                }

                if (time_line)
                {
                    time_line.fillAmount = 0;
                    time_line.color = new Color(0.628f, 0, 0, 1f);
                }

                return false;
            }
            else
            {
                if (text_timer)
                {
                    // 125.7 seconds gives minute 2 and sec 5, shown as "2:05" after the prefix,
                    // because seconds below 10 get a leading zero.
                    _minute = Mathf.FloorToInt(time_count / 60F);
                    _sec = (int)(time_count - _minute * 60);

                    if (_sec < 10)
                    { text_timer.text = st_timer + " " + _minute + ":0" + _sec; }
                    else
                    { text_timer.text = st_timer + " " + _minute + ":" + _sec; }
                }

                if (time_line)
                {
                    // InverseLerp clamps to 0 to 1, so time added past the start maximum leaves
                    // the bar full. With 30 of 60 left, fill is 0.5 and green is 0.4, so the
                    // colour shifts toward red as time runs out.
                    time_line.fillAmount = Mathf.InverseLerp(0,time_count_max, time_count);
                    time_line.color = new Color(0.628f, Mathf.InverseLerp(0, time_count_max, time_count) * 0.8f, 0, 1f);
                }

                isStartTimer = true;

                return true;
            }
        }
        else
        {
            return false;
        }
    }
}
