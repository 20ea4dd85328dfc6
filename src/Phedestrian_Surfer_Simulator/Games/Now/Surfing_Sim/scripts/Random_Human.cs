/*
 * Randomizes a humanoid's look once at Start. It sets blend-shape weights on skin for face, body
 * and hair, loads a body material by index from Resources, and may instantiate a hat, cap or
 * sunglasses under pos_Head. Male and female bodies take separate branches. For males, Human_type
 * picks either full randomization (pedestrian) or a fixed material and hat. Change_hat later
 * replaces the tracked hat.
 */
using UnityEngine;

public class Random_Human : MonoBehaviour
{
    public enum Human_type { pedestrian, builder, police, friend, pizzeria }
    public Human_type type;
    public bool isMale;
    public bool isRand_Sunglasses;
    public bool isRand_Headdress;
    public Transform pos_Head;
    /// <summary>
    /// Blend-shape indices on skin; the female branch reads face keys 0–4, the male hat roll reads
    /// hair keys 0–4, and Change_hat reads hair key 2.
    /// </summary>
    public int[] id_face_keys;
    public int[] id_hair_keys;
    public int id_fat;
    public int id_fat_uper;
    public int id_thin;
    public int id_muscles;
    public int id_clock;
    public int id_tits;
    public int id_hand;
    /// <summary>
    /// The last spawned hat or cap, kept so Change_hat can destroy it; sunglasses are not tracked.
    /// </summary>
    private GameObject temp_hat;
    public SkinnedMeshRenderer skin;                                            // male or female body
    public SkinnedMeshRenderer skin_lod;                                            // male or female body
    
    void Start()
    {
        if (isMale)                                                                 // if male skin
        {
            // Friend and pizzeria skip face and body randomization and keep the shapes they were
            // authored with.
            if (!(type == Human_type.friend) && !(type == Human_type.pizzeria))
            {
                for (int i = 0; i < id_face_keys.Length; i++)                       // rand face clone keys
                {
                    // Integer Random.Range excludes the maximum, so weights run 0–100.
                    skin.SetBlendShapeWeight(id_face_keys[i], Random.Range(0, 101));
                }

                // Values run 0–4: 1 sets fat, 2 sets thin, 3 sets random amounts of both, and 0 or
                // 4 change nothing, so each effect has a 1 in 5 chance.
                int rand_look = Random.Range(0, 5);                                                  //if 1 - fat, 2 - thin, 3 - fat+thin
                if (rand_look == 1)
                {
                    skin.SetBlendShapeWeight(id_fat, 100);
                }
                if (rand_look == 2)
                {
                    skin.SetBlendShapeWeight(id_thin, 100);
                }
                if (rand_look == 3)
                {
                    skin.SetBlendShapeWeight(id_thin, Random.Range(0, 101));
                    skin.SetBlendShapeWeight(id_fat, Random.Range(0, 101));
                }

                // Muscles have a 1 in 3 chance, and the watch below a 1 in 2 chance.
                if (Random.Range(0, 3) == 1)                                                        //if muscles - 100
                {
                    skin.SetBlendShapeWeight(id_muscles, 100);
                }

                if (Random.Range(0, 2) == 1)                                                        //if watch maydown hand - 100
                {
                    skin.SetBlendShapeWeight(id_clock, 100);
                }
            }

            if (type == Human_type.pedestrian)                                                   // if usual human
            {
                int rand_hair = 0;
                int rand_show = 0;
                if (isRand_Headdress)
                {
                    // Gives -1, 0 or 1; -1 (1 in 3) takes the spawned-headwear branch, while
                    // without isRand_Headdress it stays 0 and the hair branch runs.
                    rand_hair = Random.Range(-1, 2);
                }
                
                if (rand_hair >= 0)               // wat hat or hair
                {
                    // Values run 0–5: 0 leaves hair; 3 sets key 2 to full; 1 sets key 0 to full,
                    // with 50% chances of random weights on keys 1 and 4; 5 sets key 4 to full; 2
                    // and 4 set key 1 or 3 to rand_show, e.g. 4 gives id_hair_keys[3] at
                    // rand_show.
                    rand_hair = Random.Range(0, 6);                                                  // rand hat
                    rand_show = Random.Range(0, 101);
                    if (rand_hair != 0)                                                              // hat
                    {
                        if (rand_hair == 3)
                        {
                            skin.SetBlendShapeWeight(id_hair_keys[2], 100);
                        }
                        else
                        {
                            if (rand_hair == 1)
                            {
                                skin.SetBlendShapeWeight(id_hair_keys[rand_hair - 1], 100);
                                if (Random.Range(0, 2) == 1)
                                {
                                    skin.SetBlendShapeWeight(id_hair_keys[1], Random.Range(0, 101));
                                }
                                if (Random.Range(0, 2) == 1)
                                {
                                    skin.SetBlendShapeWeight(id_hair_keys[4], Random.Range(0, 101));
                                }                                
                            }
                            else
                            {
                                if (rand_hair == 5)
                                {
                                    skin.SetBlendShapeWeight(id_hair_keys[rand_hair - 1], 100);
                                }
                                else
                                {
                                    skin.SetBlendShapeWeight(id_hair_keys[rand_hair - 1], rand_show);
                                }                               
                            }
                        }
                    }
                }
                else                                                                             // without hair or hat
                {                                                    
                    if (Random.Range(0, 2) == 1)                                                     //50% is with hat
                    {
                        // Spawns Cap_0–Cap_3 or Hat_0–Hat_2 at the head and parents it there.
                        temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Cap_" + Random.Range(0, 4)), pos_Head.position, pos_Head.rotation,
                        pos_Head);
                    }
                    else                                                                             //50% is human
                    {
                        temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Hat_" + Random.Range(0, 3)), pos_Head.position, pos_Head.rotation,
                        pos_Head);
                    }
                }
                // Pedestrians get male_0–male_5; other types use fixed materials 6, 7, 4 and 8.
                skin.material = (Material)Resources.Load("Materials/male_" + Random.Range(0, 6));
            }
            else
            {
                if (type == Human_type.builder)
                {
                    skin.material = (Material)Resources.Load("Materials/male_6");
                    temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Hat_3"), pos_Head.position, pos_Head.rotation,
                        pos_Head);
                }
                else
                {
                    if (type == Human_type.police)
                    {
                        skin.material = (Material)Resources.Load("Materials/male_7");
                        temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Hat_4"), pos_Head.position, pos_Head.rotation,
                            pos_Head);
                    }                    
                    else
                    {
                        if (type == Human_type.friend)
                        {
                            skin.material = (Material)Resources.Load("Materials/male_4");
                        }
                        else
                        {
                            if (type == Human_type.pizzeria)
                            {
                                skin.material = (Material)Resources.Load("Materials/male_8");
                            }
                        }
                    }
                }
            }
            // The LOD mesh gets the same material so switching LOD keeps the look.
            if (skin_lod)
            {
                skin_lod.material = skin.material;
            }
        }
        else                                                                        // if female skin
        {

            // Female face weights can be negative, e.g. Range(-100, 101) gives -100 to 100.
            skin.SetBlendShapeWeight(id_face_keys[0], Random.Range(-50, 101));
            skin.SetBlendShapeWeight(id_face_keys[1], Random.Range(-30, 101));
            skin.SetBlendShapeWeight(id_face_keys[2], Random.Range(-100, 101));
            skin.SetBlendShapeWeight(id_face_keys[3], Random.Range(-100, 101));
            skin.SetBlendShapeWeight(id_face_keys[4], Random.Range(-50, 101));

            int rand_hair = 0;
            int rand_show = 0;
            if (isRand_Headdress)
            {
                rand_hair = Random.Range(-1, 2);
            }
            if (rand_hair >= 0)                                                                             // wat hat or hair
            {
                // Values run 0–2: 0 leaves hair, 1 sets hair key 0, 2 sets hair key 1.
                rand_hair = Random.Range(0, 3);                                                        // rand hair or hat
                if (rand_hair == 1)                                                                     // location of hair
                {
                    skin.SetBlendShapeWeight(id_hair_keys[0], 100);
                }
                if (rand_hair == 2)                                                                     // location of hat
                {
                    skin.SetBlendShapeWeight(id_hair_keys[1], 100);
                }
            }
            else                                                                                // without hair or hat
            {
                // Hair key 1 is set to full before the cap or hat is spawned.
                skin.SetBlendShapeWeight(id_hair_keys[1], 100);
                if (Random.Range(0, 2) == 1)                                                     //50% is with hat
                {
                    temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Cap_" + Random.Range(0, 4)), pos_Head.position, pos_Head.rotation,
                        pos_Head);
                }
                else                                                                             //50% is human
                {
                    temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Hat_" + Random.Range(0, 3)), pos_Head.position, pos_Head.rotation,
                        pos_Head);
                }               
            }
            
            // A 50/50 choice of 0 or 100.
            skin.SetBlendShapeWeight(id_tits, (Random.Range(0, 2) > 0) ? 100 : 0);

            // Values run 0–2: 1 sets both fat shapes, 2 sets thin to 50, 0 leaves them.
            int rand_look = Random.Range(0, 3);                                                      //if 1 - fat, 2 - thin
            if (rand_look == 1)
            {
                skin.SetBlendShapeWeight(id_fat, 100);
                skin.SetBlendShapeWeight(id_fat_uper, 100);
            }
            if (rand_look == 2)
            {
                skin.SetBlendShapeWeight(id_thin, 50);
            }

            // The material index 0–3 also decides the hand shape: materials 2 and 3 set it to
            // full.
            int rand_material = Random.Range(0, 4);                                                  // raydown hand - 100
            if (rand_material == 2 || rand_material == 3)
            {
                skin.SetBlendShapeWeight(id_hand, 100);
            }
            skin.material = (Material)Resources.Load("Materials/female_" + rand_material);
        }

        if (isRand_Sunglasses)
        {
            // Sunglasses have a 1 in 4 chance.
            if (Random.Range(0, 4) == 1)
            {
                Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Sunglasses"), pos_Head.position, pos_Head.rotation, pos_Head);
            }
        }
    }

    public void Change_hat(int id_hat)
    {
        if (temp_hat)
        {
            Destroy(temp_hat);
        }
        temp_hat = Instantiate((GameObject)Resources.Load("Prefabs/Custimization/Hat_" + id_hat), pos_Head.position, pos_Head.rotation,
                        pos_Head);
        // Sets hair key 2 to full, the same key male hat option 3 uses; id_hair_keys needs at
        // least 3 entries.
        skin.SetBlendShapeWeight(id_hair_keys[2], 100);
    }
}
