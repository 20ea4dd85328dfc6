/*
 * Polls a box volume every refresh_time seconds with a one-slot OverlapBoxNonAlloc and turns the
 * results into enter and exit edges. The first collider seen is stored in col_old, triggers
 * Send_Messages(1) and hides meshRenderer. A later empty poll clears it, sends Send_Messages(0)
 * when isDetect_Exit is set, and shows the renderer again. Send_Messages calls name_taker through
 * SendMessage with a payload chosen by mode.
 */
using UnityEngine;

public class Ray_poiner : MonoBehaviour
{
    public enum Hyman_type { pedestrian, builder }

    public LayerMask mask;
    public MeshRenderer meshRenderer;
    public float refresh_time;

    [Header("                ---Messages---")]
    public GameObject object_taker;
    public string name_taker;
    public types_message mode;
    public string text_message;
    public int int_message;
    public float float_message;
    public Transform transform_message;
    [Header("Only one object")]
    public bool isDetect_Exit;

    private Collider col_old;
    private Vector3 halfDimention;
    /// <summary>
    /// One slot, so each poll records at most one collider.
    /// </summary>
    private Collider[] colliders = new Collider[1];
    /// <summary>
    /// The first poll happens once game time passes 0.2 s.
    /// </summary>
    private float timer = 0.2f;

    void Start()
    {
        // OverlapBox takes half extents, e.g. a local scale of (4, 2, 4) gives (2, 1, 2).
        halfDimention = transform.localScale / 2;
    }

    void Update()
    {
        if (timer < Time.time)
        {
            Detecter_Enter();
            timer = Time.time + refresh_time;
        }
    }

    private void Detecter_Enter()                       //Player enter
    {
        Physics.OverlapBoxNonAlloc(transform.position, halfDimention, colliders, transform.rotation, mask); // 1 - max results

        // The edge check must run before the slot is cleared below.
        Detecter_Exit();

        if (colliders[0] != null)
        {
            // Clearing the slot keeps a stale hit from counting in the next poll, since NonAlloc
            // does not clear unused slots.
            colliders[0] = null;
        }
    }

    private void Detecter_Exit()                        //Player exit
    {
        if (col_old)
        {
            // An empty poll while something was inside counts as an exit.
            if (colliders[0] == null)
            {
                if (isDetect_Exit)
                {
                    Send_Messages(0);
                }

                col_old = null;

                if (meshRenderer)
                {
                    meshRenderer.enabled = true;
                }
            }
        }
        else
        {
            // A hit while nothing was inside counts as an enter; later hits are ignored until an
            // exit.
            if (colliders[0] != null)
            {
                col_old = colliders[0];                
                Send_Messages(1);

                if (meshRenderer)
                {
                    meshRenderer.enabled = false;
                }
            }
        }
    }

    private void Send_Messages(int id_trigger)
    {
        // Without an Inspector taker, the first entering collider's object is used and then kept,
        // because it is stored in the field.
        if (!object_taker)
        {
            object_taker = col_old.gameObject;
        }
        if (object_taker && name_taker != string.Empty)
        {
            if (mode == types_message.none)
            {
                object_taker.SendMessage(name_taker, text_message);
            }
            if (mode == types_message.m_int)
            {
                object_taker.SendMessage(name_taker, int_message);
            }
            if (mode == types_message.m_float)
            {
                // Float mode sends the negated value on exit and the positive value on enter.
                if (id_trigger == 0)
                {
                    object_taker.SendMessage(name_taker, -float_message);
                }
                else
                {
                    object_taker.SendMessage(name_taker, float_message);
                }
            }
            if (mode == types_message.m_object)
            {
                // Object mode sends this object on exit and the entering object on enter; col_old
                // is still set during the exit call.
                if (id_trigger == 0)
                {
                    object_taker.SendMessage(name_taker, gameObject);
                }
                else
                {
                    object_taker.SendMessage(name_taker, col_old.gameObject);
                }
            }
            if (mode == types_message.m_transform)
            {
                // Transform mode sends transform_message on enter and the taker's own transform on
                // exit.
                if (id_trigger == 1)
                {
                    object_taker.SendMessage(name_taker, transform_message);
                }
                else
                {
                    object_taker.SendMessage(name_taker, object_taker.transform);
                }
            }
        }
    }
}
