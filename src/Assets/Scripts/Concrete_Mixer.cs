/*
 * Drives a buildable concrete mixer through a state machine kept in state. In state 0 it is a
 * construction box, which becomes the mixer once its Obj_stock count reaches 3. In state 1 it
 * accepts the first three ingredient kinds up to limits 2, 2 and 3, and in state 2 the fourth kind
 * up to 4. In state 3 it processes over several frames and then resets to state 1. Power from
 * PowerOn gates loading, the drum rotation, the loop sound and processing; AddObj and AddCount
 * feed ingredients, and CompareCount makes every state change from the counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Concrete_Mixer : MonoBehaviour {

    public bool isTest;

    [HideInInspector]
    public bool isCanWork;

    public bool isWork;

    bool isProcessing;

    public Transform rotateTransform;

    public Text[] text_counts;

    public Image imageProcessing;

    public Text  text_need_energy;

    int state;

    public AudioSource aSource_loop;
    public AudioSource aSource;

    public AudioClip aClip_loop;

    public AudioClip[] aClip_load;

    /// <summary>
    /// Loaded amount per ingredient id 0–3; text_counts needs at least as many entries, since every
    /// slot's label is refreshed.
    /// </summary>
    [HideInInspector]
    public int[] counts = new int[4];

    /// <summary>
    /// The first three sum to 7, the stage-one target; the fourth adds 4 more, and the total of 11
    /// starts processing.
    /// </summary>
    [HideInInspector]
    public int[] limits = new int[4] { 2, 2, 3, 4 };

    [HideInInspector]
    public float percentComplete;

    public float processingSpeed;

    public MeshRenderer[] parts;

    [Tooltip("0 - нормальный, 1 - прозрачный")]
    public Material[] materials;

    public Transform[] buckets;

    public Vector3[] buckets_position;

    public Quaternion[] buckets_rotation;

    Obj_stock scr_Obj_stock;

    /// <summary>
    /// Object last handed in through AddObj; it is given back to the player when it cannot be
    /// loaded.
    /// </summary>
    GameObject addObject;

    // Use this for initialization
    void Start ()
    {
        scr_Obj_stock = GetComponent<Obj_stock>();

        if (!isCanWork)
            text_need_energy.transform.parent.gameObject.SetActive(true);

        percentComplete = 0;

        aSource_loop.clip = aClip_loop;
        aSource_loop.loop = true;

        // ZeroingCount sets state to 1, so the construction-box check has to come after it to
        // leave an unbuilt mixer in state 0.
        ZeroingCount();

        if (scr_Obj_stock.type == Type_pick_Obj.ConstructionBox)
            state = 0;

        // Bucket poses are captured once at start; the buckets are shown again after each batch
        // finishes.
        buckets_position = new Vector3[buckets.Length];
        buckets_rotation = new Quaternion[buckets.Length];

        for (int i = 0; i < buckets.Length; i++)
        {
            buckets_position[i] = buckets[i].position;
            buckets_rotation[i] = buckets[i].rotation;
        }

        // Test mode clears the saved CocreteMixerState preference.
        if (isTest)
        {
            PlayerPrefs.SetInt("CocreteMixerState", 0);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (state == 0)
        {
            // Reaching 3 stored items builds the mixer: the new state is saved, and ConstructMixer
            // applies the UI for the current power state.
            if (scr_Obj_stock.Count == 3)
            {
                state = 1;

                PlayerPrefs.SetInt("CocreteMixerState", state);

                ConstructMixer(true);
            }
        }

        if (rotateTransform)
        {
            if (isWork)
            {
                // The drum turns 0.4 degrees around z each frame while working, so its speed
                // follows the frame rate.
                rotateTransform.rotation = Quaternion.Euler(rotateTransform.rotation.eulerAngles.x, rotateTransform.rotation.eulerAngles.y, rotateTransform.rotation.eulerAngles.z + 0.4f);
            }
        }

        if (isProcessing)
        {
            // processingSpeed is added once per frame, so a value of 0.01 finishes a batch in 100
            // frames.
            percentComplete += processingSpeed;

            if (percentComplete >= 1)
            {
                addObject = null;

                percentComplete = 1;

                isProcessing = false;

                imageProcessing.transform.parent.gameObject.SetActive(false);

                // After completion the bar is cleared and the counts and labels reset, and
                // ZeroingCount returns the mixer to state 1 for a new batch.
                percentComplete = 0;

                ZeroingCount();

                for (int i = 0; i < buckets.Length; i++)
                {
                    buckets[i].gameObject.SetActive(true);
                }
            }

            imageProcessing.fillAmount = percentComplete;
        }

    }

    /// <summary>
    /// Outside state 0, power-up shows the UI for the current state, resumes processing in state 3
    /// and lets CompareCount restart the drum and loop sound. Power-down hides that UI and pauses
    /// processing without clearing percentComplete, so progress resumes where it stopped.
    /// </summary>
    public void PowerOn(bool isOn)
    {
        if (isOn)
        {
            isCanWork = true;

            if (state != 0)
            {
                text_need_energy.transform.parent.gameObject.SetActive(false);

                if (state == 1)
                {
                    for (int i = 0; i < counts.Length - 1; i++)
                    {
                        text_counts[i].transform.parent.gameObject.SetActive(true);
                    }
                }

                if (state == 2)
                {
                    text_counts[counts.Length - 1].transform.parent.gameObject.SetActive(true);
                }

                if (state == 3)
                {
                    imageProcessing.transform.parent.gameObject.SetActive(true);

                    isProcessing = true;
                }

                CompareCount();
            }
        }
        else
        {
            isCanWork = false;

            if (state != 0)
            {
                isWork = false;

                text_need_energy.transform.parent.gameObject.SetActive(true);

                aSource_loop.Stop();

                if (state == 1)
                {
                    for (int i = 0; i < counts.Length - 1; i++)
                    {
                        text_counts[i].transform.parent.gameObject.SetActive(false);
                    }
                }

                if (state == 2)
                {
                    text_counts[counts.Length - 1].transform.parent.gameObject.SetActive(false);
                }

                if (state == 3)
                {
                    imageProcessing.transform.parent.gameObject.SetActive(false);

                    isProcessing = false;
                }
            }
        }
    }

    public void AddObj(GameObject obj)
    {
        addObject = obj;

        // The hash code of the picked object's type serves as the ingredient id.
        AddCount(obj.GetComponent<Pick_up_object>().type.GetHashCode());
    }

    /// <summary>
    /// A load is accepted only while powered, for ids 0–3, and while that kind is below its limit.
    /// Otherwise the handed-in object is put back under the main camera's parent and shown again,
    /// which relies on addObject having been set by AddObj.
    /// </summary>
    public void AddCount(int id_Count)
    {
        if (isCanWork)
        {
            if (id_Count < 4)
            {
                if (counts[id_Count] < limits[id_Count])
                {
                    // Inside the accepted branch the count changes only for ids 0–2 in state 1 or
                    // id 3 in state 2, yet the label update, CompareCount and the load sound run
                    // for any id.
                    if (state == 1)
                    {
                        if (id_Count < 3)
                        {
                            counts[id_Count]++;
                        }
                    }

                    if (state == 2)
                    {
                        if (id_Count == 3)
                        {
                            // The fourth kind goes in two at a time, 0 then 2 then 4, so two loads
                            // fill its limit of 4.
                            counts[id_Count] += 2;
                        }
                    }

                    text_counts[id_Count].text = counts[id_Count] + "/" + limits[id_Count];

                    CompareCount();

                    if (id_Count < 3)
                    {
                        aSource.clip = aClip_load[0];
                    }
                    else
                    {
                        aSource.clip = aClip_load[1];
                        aSource.volume = 1;
                    }

                    aSource.Play();
                }
                else
                {
                    addObject.transform.SetParent(Camera.main.transform.parent);
                    addObject.SetActive(true);
                }
            }
        }
        else
        {
            addObject.transform.SetParent(Camera.main.transform.parent);
            addObject.SetActive(true);
        }
            
        
    }

    public void ZeroingCount()
    {
        for (int i = 0; i < counts.Length; i++)
        {
            counts[i] = 0;

            text_counts[i].text = counts[i] + "/" + limits[i];
        }

        state = 1;

        CompareCount();
    }

    void CompareCount()
    {
        int count = 0;
        // Sum of the first three limits, 7 with the defaults.
        int limit = limits[0] + limits[1] + limits[2];

        for (int j = 0; j < counts.Length; j++)
        {
            if (counts[j] > 0)
            {
                count += counts[j];
            }
        }

        if(count > 0)
        {
            if (isCanWork)
            {
                isWork = true;

                if(!aSource_loop.isPlaying)
                    aSource_loop.Play();
            }
                
        }
        else
        {
            isWork = false;

            aSource_loop.Stop();
        }

        // While stage one is below 7, a handed-in Water object is returned to the player; &
        // evaluates both sides, and addObject counts as true only when it refers to a live object.
        if (count < limit & addObject)
        {
            if (addObject.GetComponent<Pick_up_object>().type == Type_pick_Obj.Water)
            {
                addObject.transform.SetParent(Camera.main.transform.parent);
                addObject.SetActive(true);
            }
        }

        // At exactly 7 every label is hidden and then only the fourth kind's label is shown,
        // moving to state 2.
        if (count == limit)
        {
            for (int i = 0; i < counts.Length; i++)
            {
                text_counts[i].transform.parent.gameObject.SetActive(false);
            }

            state = 2;

            text_counts[3].transform.parent.gameObject.SetActive(true);
        }

        // At 7 + 4 = 11 the fourth label hides, the bar is reset and shown, and processing begins
        // in state 3.
        if (count == limit + limits[3])
        {
            text_counts[3].transform.parent.gameObject.SetActive(false);

            imageProcessing.fillAmount = 0;

            isProcessing = true;

            state = 3;

            imageProcessing.transform.parent.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Building reapplies the current power state through PowerOn and then switches the stock type
    /// to ConcreteMixer. Dismantling switches back to ConstructionBox, shows the box counter, gives
    /// every part the transparent material at index 1 and asks each part to refresh it; state
    /// itself is not changed here.
    /// </summary>
    public void ConstructMixer(bool isConstruct)
    {
        if (isConstruct)
        {
            if (isCanWork)
                PowerOn(true);
            else
                PowerOn(false);

            scr_Obj_stock.type = Type_pick_Obj.ConcreteMixer;
        }
        else
        {
            scr_Obj_stock.type = Type_pick_Obj.ConstructionBox;

            scr_Obj_stock.text_count.transform.parent.gameObject.SetActive(true);

            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].material = materials[1];

                parts[i].SendMessage("RefreshMaterial");
            }

            text_need_energy.transform.parent.gameObject.SetActive(false);
        }
    }


}
