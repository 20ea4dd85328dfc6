/*
 * When a collider tagged reaction_tag leaves this trigger, sends the message named
 * name_message_taker with id_message to message_taker, if one is assigned.
 */
using UnityEngine;

public class On_trigger_door : MonoBehaviour 
{
    public string    reaction_tag;
    public GameObject message_taker;
    public string    name_message_taker;
    public int       id_message = 0;
    void OnTriggerExit(Collider other)
    {
        if (other.tag == reaction_tag)
        {
            if (message_taker)
                message_taker.SendMessage(name_message_taker, id_message);
        }

    }
}
