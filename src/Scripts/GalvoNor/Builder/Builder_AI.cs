/*
 * Sends builder AI characters to waypoints and makes them pick up or drop a carried object. Start
 * sends AI 0 to its first point, and each coded message string chooses an AI, a waypoint and a
 * pick-up or drop action.
 */
using UnityEngine;


public class Builder_AI : MonoBehaviour {

    public AI_Builder[] AI;
    private Pool pool;
    void Start() {
        pool = Camera.main.GetComponent<Pool>();
        AI[0].move_points[0].SetActive(true);
        AI[0].scr_AICharacterControl.target = AI[0].move_points[0].transform;
    }

    void Update() {

    }

    //0110011 - 01 - id AI. третий символ с конца - Id mission_number. последний символ - id state. 
    public void Take_Message(string id_name) {
        int id_AI = 0;int mission_number = 0;int state = 0;
        int.TryParse(id_name.Remove(2,id_name.Length-2), out id_AI);
        int.TryParse(id_name.Remove(0, id_name.Length - 3).Remove(1,2), out mission_number);
        int.TryParse(id_name.Remove(0, id_name.Length - 1), out state);

         AI[id_AI].move_points[mission_number].SetActive(true);
        AI[id_AI].scr_AICharacterControl.target = AI[id_AI].move_points[mission_number].transform;
        AI[id_AI].scr_AICharacterControl.target = AI[id_AI].move_points[mission_number].transform;
        // State 1 takes an object from the pool by the enum name and gives it to the character.
        // Any other state drops and hides portable_obj, which must have been set by an earlier
        // state-1 message for the same AI.
        if (state == 1) {
            AI[id_AI].portable_obj = pool.Instantiate_obj(AI[id_AI].type_portable_object.ToString());
            AI[id_AI].scr_AICharacterControl.SendMessage("Take_obj", AI[id_AI].portable_obj);
        } else {
            AI[id_AI].scr_AICharacterControl.SendMessage("Drop_obj", false);
            AI[id_AI].portable_obj.SetActive(false);
        }
    }
}

[System.Serializable]
public class AI_Builder {
    public string inspector_name;
    public AICharacterControl scr_AICharacterControl;
    /// <summary>
    /// Indexed by the waypoint number taken from Take_Message.
    /// </summary>
    public GameObject[] move_points;
    [Header("тип переносимого объекта")]
    public Type_pick_Obj type_portable_object;
    [HideInInspector]
    public GameObject portable_obj;
    public Obj_stock stock_from_which;
    public Obj_stock stock_in_which;
}
