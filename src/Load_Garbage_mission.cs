/*
 * Starts a mission when a collider whose tag is in reaction_tags enters this trigger. It loads the
 * prefab from Resources at "Prefabs/Missions/" plus name_mission_prefab, passes itself to the
 * prefab through Take_Loader, and deactivates itself until the mission reactivates it. While the
 * saved level is 0, Check_work_demands(1) returning true blocks the start and shows a message that
 * hides after 8 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Load_Garbage_mission : MonoBehaviour
{
    public string[] reaction_tags;
    public string name_mission_prefab;

    [Space(15)]
    public bool isEnter_Car;
    public GameObject[] take_gameObject;

    private GameObject temp_mission;

    public Mission_Message message_manager;
    private Coroutine temp_Coroutine;

    /// <summary>
    /// Each tag is tried in turn. With isEnter_Car false, colliders whose parent is tagged Vehicle
    /// are ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        for (int a = 0; a < reaction_tags.Length; a++)
        {
            if (!isEnter_Car)
            {
                //Если не внутри тачки
                if (!other.transform.parent)
                {
                    Compare_(a, other);
                }
                else if(other.transform.parent.tag != "Vehicle")
                {
                    Compare_(a, other);
                }
            }
            else
            {
                Compare_(a, other);
            }
        }
    }


    public void Compare_(int i, Collider other)
    {
        //Запуск миссии
        if (other.gameObject.tag == "" + reaction_tags[i])
        {
            //Если первый мусорщик - 1
            if (PlayerPrefs.GetInt("Garbagerlvl") == 0)
            {
                // A false result loads the mission. A true result shows message -1 instead.
                if (!Camera.main.GetComponent<GameUI>().Check_work_demands(1))
                {
                    Load_mission(i);
                }
                else
                {
                    message_manager.cur_id_text = -1;
                    message_manager.SendMessage_text(false, this, 0, false);

                    // Restarting the hide coroutine keeps the message on screen for 8 s after the
                    // latest entry.
                    if(temp_Coroutine != null)
                    {
                        StopCoroutine(temp_Coroutine);
                    }

                    temp_Coroutine = StartCoroutine(disable_message());
                }
            }
            else
            {
                Load_mission(i);
            }
        }
    }

    IEnumerator disable_message()
    {
        yield return new WaitForSeconds(8);
        Camera.main.GetComponent<UI_element>().text_message.transform.parent.GetComponent<Animator>().Play("Message_Disable");
        temp_Coroutine = null;
    }
    /// <summary>
    /// Запуск миссии
    /// </summary>
    /// <param name="id_mission"></param>
    public void Load_mission(int id_mission)
    {
        // The mission is spawned at the world origin, and the prefab must be under a Resources
        // folder.
        temp_mission = Instantiate(Resources.Load("Prefabs/Missions/" + name_mission_prefab), Vector3.zero, Quaternion.identity) as GameObject;
        temp_mission.SendMessage("Take_Loader", gameObject);
        // Deactivating the trigger stops further entries from spawning more missions until the
        // mission calls SetActive(true) on it.
        gameObject.SetActive(false);
    }
}
