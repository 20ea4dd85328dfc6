/*
 * Keeps a queue of people waiting to interact with one counter object. Each person at Start
 * registers with element 0 of its own list, and the counter assigns queue indices. Take_Ticket
 * gives one index both interaction flags and clears them on the rest. When the served person's
 * animation event arrives, the counter removes them and serves whoever stands nearest.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ticket_system : MonoBehaviour {
    /// <summary>
    /// On a person, element 0 must be the counter; on the counter, this is the queue.
    /// </summary>
    public List<Ticket_system> tickets;
    [Header("---   For Ticket  ----")]
    public bool isTicket_person; 
    public bool isCan_interaction;
    public bool isCanVoice_interaction;
    /// <summary>
    /// Index of the person being served; -1 means none.
    /// </summary>
    int cur_id_interaction_ticket = -1;
    public int id_Ticket = -1;
    public void Start()
    {
        if (isTicket_person)
        {

            if (tickets.Count > 0 && tickets[0] != null)
            {

                tickets[0].Add_Ticket(this);
            }
        }
    }

    /// <summary>
    /// The new person's id_Ticket equals their list index, with interaction off. On the first add,
    /// index 0 becomes current and may voice, e.g. an empty queue puts the newcomer at 0.
    /// </summary>
    public void Add_Ticket(Ticket_system _person)
    {
        tickets.Add(_person);
        tickets[tickets.Count-1].isCan_interaction = false;
        tickets[tickets.Count-1].id_Ticket = tickets.Count - 1;
        if (cur_id_interaction_ticket == -1)
        {
            cur_id_interaction_ticket = 0;
            tickets[0].isCanVoice_interaction = true;
        }
    }
    /// <summary>
    /// Reindexes so every id_Ticket matches its position. A removal at or before the current index
    /// shifts it down, e.g. removing 1 with current 3 leaves current 2.
    /// </summary>
    public void Remove_Ticket(int id_remove)
    {
        tickets.RemoveAt(id_remove);
        for (int i = 0; i < tickets.Count; i++)
        {
            tickets[i].id_Ticket = i;
        }
        if (id_remove <= cur_id_interaction_ticket)
        {
            cur_id_interaction_ticket--;
        }
    }

    /// <summary>
    /// Exactly the taker gets both flags; every other person loses them.
    /// </summary>
    public void Take_Ticket(int id_taker)
    {
        cur_id_interaction_ticket = id_taker;
        for (int i = 0; i < tickets.Count;i++ )
        {
            if (i == id_taker)
            {
                tickets[i].isCan_interaction = true;
                tickets[i].isCanVoice_interaction = true;
            }
            else
            {
                 tickets[i].isCan_interaction = false;

                 tickets[i].isCanVoice_interaction = false;
            }
        }

    }

    /// <summary>
    /// Grants a request only when no one is served or the served person has lost isCan_interaction.
    /// </summary>
    public void Take_Ticket_Request(int id_request)
    {
        
        if (cur_id_interaction_ticket < 0)
        {
            Take_Ticket(id_request);
        }
        else
        {
            
                if (tickets[cur_id_interaction_ticket].isCan_interaction == false)
                {
                    Take_Ticket(id_request);
                }
        }
        
        
    }
////---------Refresh queueu--------------
    public void Event_anim(int id_anim)
    {
        // Only event 2 advances the queue: it removes the served person, reindexes, and picks the
        // nearest remaining person to the counter.
        if (id_anim == 2)
        {
            
            tickets.RemoveAt(cur_id_interaction_ticket);
            for (int i = 0; i < tickets.Count; i++)
            {
                tickets[i].id_Ticket = i;
            }
            //------Right find------
            if (tickets.Count == 0)
            {
                cur_id_interaction_ticket = -1;
            }
            else
            {
                // Starts at 100000 so any closer person replaces it; ties keep the earlier index.
                float distan_temp = 100000f;
                float distan_temp_2 = 0f;
                int id_distan_temp = 0;
                for (int i = 0; i < tickets.Count; i++)
                {
                    distan_temp_2 = Vector3.Distance(tickets[i].transform.position, transform.position);
                    if (distan_temp > distan_temp_2)
                    {
                        distan_temp = distan_temp_2;
                        id_distan_temp = i;

                    }
                }
                cur_id_interaction_ticket = id_distan_temp;
                Take_Ticket(id_distan_temp);
            }
            
        }
    }
}
