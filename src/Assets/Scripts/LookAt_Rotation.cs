/*
 * Turns a transform about its vertical axis to face a target while keeping its own x and z angles;
 * a speed of 0 snaps it, and any other speed eases it there.
 */
using UnityEngine;

public static class LookAt_Rotation
    {
    public static void Rotation (Transform me, Transform target, float speed = 0) 
    {

        if (speed == 0) 
        {        
            me.rotation = Quaternion.Euler
                (me.rotation.eulerAngles.x, 
                 Quaternion.LookRotation (target.position - me.position).eulerAngles.y, 
                 me.rotation.eulerAngles.z);
        } 
        else 
        {
            // Each call covers Time.deltaTime * speed of the remaining turn, so speed 5 at 60 fps
            // moves about 8% per frame and needs repeated calls to arrive.
            me.rotation = Quaternion.Lerp 
                (
                    me.rotation,
                    Quaternion.Euler (me.rotation.eulerAngles.x, 
                        Quaternion.LookRotation (target.position - me.position).eulerAngles.y,
                        me.rotation.eulerAngles.z),
                    Time.deltaTime * speed
               );
        }
    }
    }
