/*
 * Runs a tutorial mission as a step machine held in cur_step. Odd steps wait for the player to
 * pick something up and even steps wait for it to be put down. Update polls the IK_Manager each
 * frame and calls Steps to move between each odd and even pair, and Steps sets arrows, pickable
 * flags and visibility for the new step. Negative steps switch the camera, show a message and then
 * jump to the matching positive step. SetBuild_Info must run first, because its Steps(0) sets up
 * references. Take_Message("Start_mission") then begins the phases: clear garbage, fill the
 * concrete mixer, place the generator, fill the stocks, carry wood, carry canisters, and finally
 * Finish destroys the mission object.
 */
using UnityEngine;
using System;

public class Builder_LvL_1_1 : MonoBehaviour {
    [Header("  ---- Managers ----   ")]
    public Mission_Cameras camera_manager;
    public Mission_Message message_manager;

    /// <summary>
    /// Reward passed to scr_Build_info.Finish when the last step completes.
    /// </summary>
    public int money;
    Build_info scr_Build_info;
    IK_Manager scr_IK_Manager;
    /// <summary>
    /// Holds negative values only for a moment, since each negative step calls Steps again with the
    /// positive step before returning.
    /// </summary>
    public int cur_step;
    Pool pool;
    public Obj_stock car_stock;
    public Obj_stock trailer_stock;
    /// <summary>
    /// The object the player is carrying or last carried, so the arrow can point back to it after a
    /// drop; a step forgets it once the object turns inactive, that is, once it has been consumed.
    /// </summary>
    GameObject temp_box;


    public GameObject[] garbages;
    GameObject garbage_Container;

    public Obj_stock concrete_Mixer;
    Generator generator;
    /// <summary>
    /// Indexed as cement, sand, stone, wood, canisters (0 to 4) by the step 8 drop handling; steps
    /// 10 and 12 aim at index 3 and 4.
    /// </summary>
    public Obj_stock[] stocks;

    /// <summary>
    /// Sized to garbages.Length in Initialization; arrows2 is only allocated in step 5, so steps 7
    /// and 8 depend on step 5 having placed the generator.
    /// </summary>
    Look_at[] arrows;
    Look_at[] arrows2;
    Look_at arrow_one;

    /// <summary>
    /// Index of the camera the last negative step started lerping, so Skip_talk stops that same
    /// camera.
    /// </summary>
    int cur_camera;

    void Start()
    {
        camera_manager.Initialization(message_manager, this);
    }
    void Update()
    {

        camera_manager.Comparison();

        // Re-sends message 0 with the final flag false, the same call step -11 makes.
        if (Input.GetKeyDown(KeyCode.M))
        {
            message_manager.SendMessage_text(false, this, 0, false);
        }


        // Each even step drops back to its odd step when the object is released, so every progress
        // check runs on a drop rather than on a pick-up.
        if (cur_step == 1)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Garbage) { Steps(2); }
        }
        if (cur_step == 2)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(1); }
        }
        if (cur_step == 3)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.ConstructionBox) { Steps(4); }
        }
        if (cur_step == 4)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(3); }
        }

        // Unlike the other odd steps, step 5 advances on a pick-up of any type.
        if (cur_step == 5)
        {
            if (scr_IK_Manager.is_Pick_Up) { Steps(6); }
        }
        if (cur_step == 6)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(5); }
        }

        if (cur_step == 7)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.ConstructionBox)
            {
                Steps(8);
            }
        }
        if (cur_step == 8)
        {
            if (!scr_IK_Manager.is_Pick_Up)
            {
                // Hides every active stock that now has a positive Count and shows the Build_info
                // stock of the same material; for example, a delivery that raises stocks[1].Count
                // to 1 reveals sand[0]. Step 7 then recounts the stocks that are still active.
                for (int i = 0; i < stocks.Length; i++)
                {
                    if (stocks[i].gameObject.activeSelf && stocks[i].Count > 0)
                    {
                        stocks[i].gameObject.SetActive(false);
                        if (i == 0) { scr_Build_info.stocks.cement[0].gameObject.SetActive(true); }
                        if (i == 1) { scr_Build_info.stocks.sand[0].gameObject.SetActive(true); }
                        if (i == 2) { scr_Build_info.stocks.stone[0].gameObject.SetActive(true); }
                        if (i == 3) { scr_Build_info.stocks.wood[0].gameObject.SetActive(true); }
                        if (i == 4) { scr_Build_info.stocks.canisters[0].gameObject.SetActive(true); }
                    }
                }
                
                Steps(7);
            }
        }
        if (cur_step == 9)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Wood) { Steps(10); }
        }
        if (cur_step == 10)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(9); }
        }


        if (cur_step == 11)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Canister) { Steps(12); }
        }
        if (cur_step == 12)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(11); }
        }

    }

    /// <summary>
    /// cur_step is set before anything else, so a nested call overwrites it. Each block tests the
    /// parameter, not cur_step, so after a nested call returns, no later block of the outer call
    /// fires.
    /// </summary>
    void Steps(int id_step)
    {
        cur_step = id_step;

        if (id_step == 0) { Initialization(); }

        // Each camera step records cur_camera for Skip_talk, enables that camera's lerp, shows
        // message 0, then enters the positive step; this one also tags every garbage object
        // Pick_up.
        if (id_step == -1) { cur_camera = 0; camera_manager.cameras[0].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); for (int i = 0; i < garbages.Length; i++) { garbages[i].tag = "Pick_up"; } Steps(1); }
        if (id_step == -3) { cur_camera = 1; camera_manager.cameras[1].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(3); }
        if (id_step == -5) { cur_camera = 2; camera_manager.cameras[2].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(5); }

        if (id_step == -7) { cur_camera = 3; camera_manager.cameras[3].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(7); }
        if (id_step == -9) { cur_camera = 4; camera_manager.cameras[4].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(9); }
        // No camera switch here, so cur_camera stays at 4 for Skip_talk.
        if (id_step == -11) { message_manager.SendMessage_text(false, this, 0, false); Steps(11); }


        if (id_step == 1)
        {
            if (arrow_one) { arrow_one.gameObject.SetActive(false); }

            bool isGarbage_left = false;
            // Pulls a new arrow from the pool for every garbage object each time step 1 runs.
            // Inactive garbage gets a hidden arrow, so arrows[i] always matches garbages[i].
            for (int i = 0; i < garbages.Length; i++)
            {
                arrows[i] = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
                if (garbages[i].activeSelf)
                {
                    arrows[i].Pos_target = garbages[i];
                    arrows[i].Height_offset = 1.5f;
                    isGarbage_left = true;
                }
                else { arrows[i].gameObject.SetActive(false); }
            }

            // When no garbage is active, the mixer phase starts: the trailer's first item becomes
            // pickable and the trailer Count is set to the mixer's maxCount.
            if (!isGarbage_left) { concrete_Mixer.gameObject.SetActive(true); trailer_stock.collection[0].isPickable = true; trailer_stock.Count = concrete_Mixer.maxCount; Steps(-3); }
        }

        if (id_step == 2)
        {
            for (int i = 0; i < arrows.Length; i++) { arrows[i].gameObject.SetActive(false); }

            // Step 2 takes a fresh arrow on every entry and points it at the garbage container.
            arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
            arrow_one.Pos_target = garbage_Container;
            arrow_one.Height_offset = 2.5f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 3)
        {
            // The mixer is full only when Count equals maxCount exactly; until then step 3 only
            // re-aims the arrow.
            if (concrete_Mixer.Count == concrete_Mixer.maxCount)
            {
                concrete_Mixer.gameObject.SetActive(false);
                scr_Build_info.concrete_Mixers[0].gameObject.SetActive(true);
                arrow_one.gameObject.SetActive(false);

                temp_box = null;
                // Reloads the trailer with one item and switches pickability from collection item
                // 0 to item 1 for the generator phase.
                trailer_stock.Count = 1;
                trailer_stock.isPickable = true;
                trailer_stock.collection[0].isPickable = false;
                trailer_stock.collection[1].isPickable = true;

                generator.plant_place.SetActive(true);

                Steps(-5);
            }
            else
            {

                // A box that went inactive has been delivered, so it is forgotten and the arrow
                // goes back to the trailer.
                if (temp_box && !temp_box.activeSelf) { temp_box = null; }

                if (!temp_box)
                {
                    arrow_one.Pos_target = trailer_stock.gameObject;
                    arrow_one.Height_offset = 3f;
                    trailer_stock.isPickable = true;
                }
                else
                {
                    arrow_one.Pos_target = temp_box;
                    arrow_one.Height_offset = 1f;
                    // The trailer stays locked while a box is still out, so only one box is in
                    // play at a time.
                    trailer_stock.isPickable = false;
                }
                arrow_one.gameObject.SetActive(true);
            }
        }

        if (id_step == 4)
        {
            // Remembers the box just grabbed, so a later drop can point the arrow back at it.
            temp_box = scr_IK_Manager.obj;
            trailer_stock.isPickable = false;

            arrow_one.Pos_target = concrete_Mixer.gameObject;
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 5)
        {

            // With no remembered object the arrow points at the trailer; otherwise it keeps
            // pointing at the dropped object.
            if (!temp_box) { arrow_one.Pos_target = trailer_stock.gameObject; arrow_one.Height_offset = 3f; arrow_one.gameObject.SetActive(true); }
            else { arrow_one.Pos_target = temp_box; }

            generator.plant_place.SetActive(true);

            // Step 5 counts a carried object tagged Stock as the generator having been placed. It
            // then reveals all stocks, moves the Build_info generator onto that spot and hides the
            // carried copy.
            if (temp_box && temp_box.tag == "Stock")
            {
                for (int i = 0; i < stocks.Length; i++)
                {
                    stocks[i].gameObject.SetActive(true);
                }
                // Allocated once here with one pooled arrow per stock, for use in steps 7 and 8.
                arrows2 = new Look_at[stocks.Length];
                for (int i = 0; i < stocks.Length; i++)
                {
                    arrows2[i] = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
                }
                generator.plant_place.SetActive(false);

                temp_box.GetComponent<Generator>().fuel_Empty.gameObject.SetActive(false);

                generator.transform.position = temp_box.transform.position;
                generator.transform.rotation = temp_box.transform.rotation;
                generator.tag = "Stock";
                generator.gameObject.SetActive(true);

                temp_box.SetActive(false);
                temp_box = null;

                // Reloads the trailer with 5 items from collection item 0 for the stock-filling
                // phase.
                trailer_stock.Count = 5;
                trailer_stock.collection[0].isPickable = true;
                trailer_stock.collection[1].isPickable = false;

                Steps(-7);
            }

        }

        if (id_step == 6)
        {
            temp_box = scr_IK_Manager.obj;
            // Hands the carried generator the same plant_place object, so it shares the placement
            // marker of the Build_info generator.
            scr_IK_Manager.obj.GetComponent<Generator>().plant_place = generator.plant_place;
            generator.plant_place.SetActive(true);
            arrow_one.Pos_target = generator.plant_place;
            arrow_one.Height_offset = 2f;
            arrow_one.gameObject.SetActive(true);
        }

        // Считаем все stock
        if (id_step == 7)
        {
            // A stock counts as left while its object is active; the drop handling in Update hides
            // each one once it has received something.
            bool isStock_left = false;
            if (temp_box && !temp_box.activeSelf) { temp_box = null; }
            for (int i = 0; i < stocks.Length; i++)
            {
                if (arrows2[i]) { arrows2[i].gameObject.SetActive(false); }
                if (stocks[i].gameObject.activeSelf) { isStock_left = true; }
            }

            if (!isStock_left)
            {
                // Shows the wood counter UI (the grandparent of its text) before the wood phase.
                scr_Build_info.stocks.wood[0].text_count.transform.parent.parent.gameObject.SetActive(true);
                // Loads the car with 6 of collection item 1, which matches the wood threshold of 6
                // in step 9.
                car_stock.collection[1].count_obj = 6;
                car_stock.Count = 6;
                car_stock.collection[1].isPickable = true;
                car_stock.isPickable = true;

                Steps(-9);
            }
            else {
                if (temp_box)
                {
                    arrow_one.Pos_target = temp_box.gameObject;
                    arrow_one.Height_offset = 1f;
                    trailer_stock.isPickable = false;
                }
                else {
                    arrow_one.Pos_target = trailer_stock.gameObject;
                    arrow_one.Height_offset = 3f;
                    trailer_stock.isPickable = true;
                }

                arrow_one.gameObject.SetActive(true);
            }
            
        }

        if (id_step == 8)
        {
            temp_box = scr_IK_Manager.obj;

            arrow_one.gameObject.SetActive(false);
            trailer_stock.isPickable = false;

            // Only stocks that are still active get an arrow; the rest are hidden so the player
            // sees the remaining targets.
            for (int i = 0; i < stocks.Length; i++)
            {
                if (stocks[i].gameObject.activeSelf)
                {
                    arrows2[i].gameObject.SetActive(true);
                    arrows2[i].Pos_target = stocks[i].gameObject;
                    arrows2[i].Height_offset = 3f;
                }
                else { arrows2[i].gameObject.SetActive(false); }
            }
        }

       
        if (id_step == 9) {
            if (temp_box && !temp_box.activeSelf) { temp_box = null; }

            if (temp_box) { 
                arrow_one.Pos_target = temp_box;
                arrow_one.Height_offset = 1f;
                arrow_one.gameObject.SetActive(true);
                car_stock.isPickable = false;
            }
            else {
                arrow_one.Pos_target = car_stock.gameObject;
                arrow_one.Height_offset = 3f;
                arrow_one.gameObject.SetActive(true);
                car_stock.isPickable = true;
            }

            // Once wood reaches 6, shows the canister counter and loads 5 canisters into car item
            // 0, locking item 1.
            if (scr_Build_info.stocks.wood[0].Count >= 6) {
                scr_Build_info.stocks.canisters[0].text_count.transform.parent.parent.gameObject.SetActive(true);
                car_stock.collection[0].count_obj = 5;
                car_stock.Count = 5;
                car_stock.collection[0].isPickable = true;
                car_stock.isPickable = true;
                car_stock.collection[1].isPickable = false;

                temp_box = null;
                Steps(-11);
            }

        }

        if (id_step == 10)
        {
            car_stock.isPickable = false;
            temp_box = scr_IK_Manager.obj;

            // stocks[3] is the wood stock in the index order used by the step 8 handling.
            arrow_one.Pos_target = stocks[3].gameObject;
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 11)
        {
            if (temp_box && !temp_box.activeSelf) { temp_box = null; }

            if (temp_box) {
                arrow_one.Pos_target = temp_box;
                arrow_one.Height_offset = 1f;
                arrow_one.gameObject.SetActive(true);
                car_stock.isPickable = false;
            }
            else
            {
                arrow_one.Pos_target = car_stock.gameObject;
                arrow_one.Height_offset = 3f;
                arrow_one.gameObject.SetActive(true);
                car_stock.isPickable = true;
            }

            // Five canisters in stock ends the mission through step 13.
            if (scr_Build_info.stocks.canisters[0].Count >= 5)
            {
                message_manager.Hide_Message();


                temp_box = null;
                arrow_one.gameObject.SetActive(false);
                Steps(13);
            }
        }

        if (id_step == 12)
        {
            temp_box = scr_IK_Manager.obj;

            // stocks[4] is the canister stock.
            arrow_one.Pos_target = stocks[4].gameObject;
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 13)
        {
            Finish();
        }
        
    }



    /// <summary>
    /// Only "Start_mission" does anything; it sends Work_dress with 6 to the player through Unity's
    /// SendMessage and enters step -1.
    /// </summary>
    public void Take_Message(string id_name) {
        if (id_name == "Start_mission")
        {
            scr_IK_Manager.SendMessage("Work_dress", 6);
            Steps(-1);
        }
    }

    /// <summary>
    /// Stops the camera recorded by the last camera step and hides the talking text.
    /// </summary>
    public void Skip_talk() {
        camera_manager.Stop_Lerp_Camera(cur_camera);
        message_manager.Hide_Talking();
    }

    /// <summary>
    /// Reports the reward before destroying the mission object, which also ends its Update polling.
    /// </summary>
    void Finish() {
        camera_manager.scr_UI_element.Congratulation(2,0,2);
        scr_Build_info.Finish(money);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Reads scr_Build_info, so it can only run after SetBuild_Info. It hides every mixer,
    /// generator and material stock, plus their counters, so each later step can reveal them as the
    /// mission reaches them; it uses element 0 of each list.
    /// </summary>
    void Initialization() {
        scr_IK_Manager = scr_Build_info.player.GetComponent<IK_Manager>();
        pool = Camera.main.GetComponent<Pool>();


        arrows = new Look_at[garbages.Length];
        garbage_Container = scr_Build_info.stocks.garbage_container[0].gameObject;
        concrete_Mixer.gameObject.SetActive(false);
        scr_Build_info.concrete_Mixers[0].text_need_energy.transform.parent.parent.gameObject.SetActive(false);
        generator = scr_Build_info.generators[0];
        generator.fuel_line.transform.parent.parent.gameObject.SetActive(false);
        generator.plant_place.SetActive(false);
        for (int i = 0; i < stocks.Length; i++)
        {
            stocks[i].gameObject.SetActive(false);
        }
        foreach (var item in scr_Build_info.concrete_Mixers)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.generators)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.cement)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.sand)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.stone)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.water)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.wood)
        { item.gameObject.SetActive(false); }
        foreach (var item in scr_Build_info.stocks.canisters)
        { item.gameObject.SetActive(false); }


        scr_Build_info.stocks.cement[0].text_count.transform.parent.parent.gameObject.SetActive(false);
        scr_Build_info.stocks.sand[0].text_count.transform.parent.parent.gameObject.SetActive(false);
        scr_Build_info.stocks.stone[0].text_count.transform.parent.parent.gameObject.SetActive(false);
        scr_Build_info.stocks.wood[0].text_count.transform.parent.parent.gameObject.SetActive(false);
        scr_Build_info.stocks.canisters[0].text_count.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point from the level: stores the Build_info and runs step 0 to initialize.
    /// </summary>
    public void SetBuild_Info(Build_info _scr)
    {
        scr_Build_info = _scr;
        Steps(0);
    }
}
