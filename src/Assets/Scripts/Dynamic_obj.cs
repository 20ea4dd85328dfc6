/*
 * Moves the object to unused_pos on every trigger contact, whatever the other collider is.
 */
using UnityEngine;

public class Dynamic_obj : MonoBehaviour
{
    public Vector3 unused_pos;

    void OnTriggerEnter(Collider other)
    {
        transform.position = unused_pos;
    }
}
