/*
 * Randomly fills the hotel lobby when the scene starts. When the world hour is strictly between
 * 6.5 and 21, visitors 1 and 2 each appear on a coin flip, and every active one of visitors 0 to 2
 * gets a random sitting idle; at other hours all three are hidden. A second coin flip either
 * places the talking pair 3 and 4 at a random point or shows visitor 5 on the phone.
 */
using UnityEngine;

public class Hotel : MonoBehaviour {

    public Animator[] anim_visitors;
    public Transform[] visitor_random_points;
    UI_element scr_UI_element;

	void Start () {

        scr_UI_element = Camera.main.GetComponent<UI_element>();


        //активация персонажей в дневное время
        if (UI_element.time_world_h > 6.5f & UI_element.time_world_h < 21)
        {
            // Random.Range(0, 2) with ints returns 0 or 1, so each visitor has an even chance.
            anim_visitors[1].gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);
            anim_visitors[2].gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);


            //Анимация на рандом
            if (anim_visitors[0].gameObject.activeSelf)
            {
                anim_visitors[0].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
            }

            if (anim_visitors[1].gameObject.activeSelf)
            {
                anim_visitors[1].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
            }

            if (anim_visitors[2].gameObject.activeSelf)
            {
                anim_visitors[2].SendMessage("Take_message", Random.Range(0, 2) == 1 ? "BenchSittingIdle" : "OfficeSittingReadingLeanBackIdle");
            }
        }
        else
        {
            anim_visitors[0].gameObject.SetActive(false);
            anim_visitors[1].gameObject.SetActive(false);
            anim_visitors[2].gameObject.SetActive(false);
        }

        //Анимация посетителей с другом 3
        if (Random.Range(0, 2) == 1)
        {
            anim_visitors[3].gameObject.SetActive(true);
            anim_visitors[4].gameObject.SetActive(true);
            // The integer max of Random.Range is exclusive, so the index stays within 0 to
            // Length-1.
            int id_point = Random.Range(0, visitor_random_points.Length);
            anim_visitors[3].transform.parent.position = visitor_random_points[id_point].position;
            anim_visitors[3].transform.parent.rotation = visitor_random_points[id_point].rotation;
            anim_visitors[3].Play("Talk_cycle_0");
            anim_visitors[4].SendMessage("Take_message", "CoffeeIdle");
        }
        else
        {
            anim_visitors[5].gameObject.SetActive(true);
            anim_visitors[5].SendMessage("Take_message", "PhoneIdle");
        }


    }

	void Update () {

	}
}
