/*
 * Dents a skinned mesh through its blend shapes when it is hit. A car builds up damage at the
 * front or rear on every qualifying collision after a 3 s start delay, while a street light bends
 * once, toward the side of the hit.
 */
using System.Collections;
using UnityEngine;

public class Deformation : MonoBehaviour
{
    public enum Deformation_type
    {
        Car,
        Street_light
    }

    public Deformation_type type;

    public SkinnedMeshRenderer deform_skin;

    private Vector3 col_pos;

    public float deformation_value;

    bool isDeform;

    /// <summary>
    /// Set by pause three seconds after Start, and only for cars; until then car collisions leave
    /// the mesh untouched. Street lights ignore this flag.
    /// </summary>
    bool isCanDefform;

    void Start()
    {
        if (type == Deformation_type.Car)
        {
            StartCoroutine(pause());
        }
    }

    IEnumerator pause()
    {
        yield return new WaitForSeconds(3f);
        isCanDefform = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        // | binds tighter than &&, so this requires a non-null skin and a collider tagged Vehicle
        // or Untagged.
        if (deform_skin != null && collision.collider.tag ==  "Vehicle" | collision.collider.tag == "Untagged")
        {

            // The hit point is the colliding object's pivot, expressed in this object's local
            // space; a positive z counts as a front hit.
            col_pos = transform.InverseTransformPoint(collision.transform.position);
            if (col_pos.z > 0)
            {
                if (type == Deformation_type.Car)
                {
                    if (isCanDefform)
                    {
                        // Front hits raise shapes 0 and 1 together by deformation_value; once
                        // shape 0 reaches 100, further front hits change nothing.
                        if (deform_skin.GetBlendShapeWeight(0) < 100)
                        {
                            deform_skin.SetBlendShapeWeight(0, deform_skin.GetBlendShapeWeight(0) + deformation_value);
                            deform_skin.SetBlendShapeWeight(1, deform_skin.GetBlendShapeWeight(1) + deformation_value);
                        }
                    }
                }
            }
            else
            {
                if (type == Deformation_type.Car)
                {
                    if (isCanDefform)
                    {
                        // Rear hits do the same with shapes 4 and 5, gated by shape 4.
                        if (deform_skin.GetBlendShapeWeight(4) < 100)
                        {
                            deform_skin.SetBlendShapeWeight(4, deform_skin.GetBlendShapeWeight(4) + deformation_value);
                            deform_skin.SetBlendShapeWeight(5, deform_skin.GetBlendShapeWeight(5) + deformation_value);
                        }
                    }
                }
            }

            if (type == Deformation_type.Street_light)
            {
                if (!isDeform)
                {
                    // Each local unit of offset maps to a weight of 20, clamped to 100: x = 2.5
                    // gives 50 on shape 3, and x = -6 gives 100 on shape 1. The z offset drives
                    // shapes 2 and 0 the same way.
                    if (col_pos.x >= 0)
                    {
                        deform_skin.SetBlendShapeWeight(3, Mathf.Clamp(col_pos.x * 20, 0, 100));
                    }
                    else
                    {
                        deform_skin.SetBlendShapeWeight(1, Mathf.Clamp(-col_pos.x * 20, 0, 100));
                    }

                    if (col_pos.z >= 0)
                    {
                        deform_skin.SetBlendShapeWeight(2, Mathf.Clamp(col_pos.z * 20, 0, 100));
                    }
                    else
                    {
                        deform_skin.SetBlendShapeWeight(0, Mathf.Clamp(-col_pos.z * 20, 0, 100));
                    }

                    // A street light deforms only on its first qualifying hit.
                    isDeform = true;
                }
            }
        }
    }
}
