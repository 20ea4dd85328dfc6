/*
 * Spawns the story mission prefab at the saved Story_mission index, and missions call Load_Mission
 * again after raising it. is_test overrides the saved index at start.
 */
using UnityEngine;

public class Mission_manager_story : MonoBehaviour
{
    public int cur_Mission;
    public string[] name_mission_prefab;
    public bool is_test;
    public int id_Mission;

    // Use this for initialization
    void Start()
    {
        if (is_test)
        {
            PlayerPrefs.SetInt("Story_mission", id_Mission);
        }
        Load_Mission();
    }

    public void Load_Mission()
    {
        cur_Mission = PlayerPrefs.GetInt("Story_mission");
        if (name_mission_prefab.Length > 0 && cur_Mission < name_mission_prefab.Length)
        {
            Instantiate(Resources.Load("Prefabs/Missions/" + name_mission_prefab[cur_Mission]), Vector3.zero, Quaternion.identity);
        }
        // From index 4 on, objectives are generated. For example, index 5 with four prefabs spawns
        // nothing but still calls GenerationAims.
        if (cur_Mission>=4)
        {
            GetComponent<GameUI>().scr_Objectives_manager.GenerationAims();
        }
    }
}
