/*
 * Runs the next tutorial mission as a step machine in cur_step, in the same way: Update polls the
 * IK_Manager's pick-up state and Steps moves between pick-up and drop steps, with negative steps
 * switching the camera and showing a message. The player first carries cement, sand and stone from
 * the car into their stocks, then fuels the generator with a canister, then carries wood to the
 * workform until its state reaches 2, and finally clears garbage, after which Finish destroys the
 * object. Start reads workform, which Initialization assigns, so SetBuild_Info must run before
 * Start.
 */
using UnityEngine;
using System;

public class Builder_LvL_1_2 : MonoBehaviour {
    [Header("  ---- Managers ----   ")]
    public Mission_Cameras camera_manager;
    public Mission_Message message_manager;


    public int money;
    /// <summary>
    /// Only the wood and canister counts are read here, to fill those stocks in Initialization.
    /// </summary>
    public Stock_Counts stock_counts;
    Build_info scr_Build_info;
    IK_Manager scr_IK_Manager;
    int cur_step;
    Pool pool;
    public Obj_stock car_Stock;

    /// <summary>
    /// Only its Length is used, to size arrows in Initialization; step 9 resizes arrows to the
    /// garbage count.
    /// </summary>
    public GameObject[] solids;

    Look_at[] arrows;
    Look_at arrow_one;
    /// <summary>
    /// Also holds the cement, sand or stone item carried in steps 1 and 2.
    /// </summary>
    GameObject temp_canister;
    GameObject temp_wood;
    Generator generator;
    Build_Element workform;

    public GameObject[] garbages;
    GameObject garbage_container;

    int cur_camera;

    void Start()
    {
        workform.Action(0);
        camera_manager.Initialization(message_manager, this);
    }
    void Update()
    {

        camera_manager.Comparison();

        if (cur_step == 1)
        {
            // Any of the three materials moves to step 2; the drop step then re-checks stock
            // totals in step 1.
            if (scr_IK_Manager.is_Pick_Up && (scr_IK_Manager.type_pick_up == Type_pick_Obj.Cement ||
                scr_IK_Manager.type_pick_up == Type_pick_Obj.Sand ||
                scr_IK_Manager.type_pick_up == Type_pick_Obj.Stone)
                ) { Steps(2); }
        }
        if (cur_step == 2)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(1); }
        }


        if (cur_step == 7)
        {
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Canister)
            {
                Steps(8);
            }
        }
        if (cur_step == 8)
        {
            if (!scr_IK_Manager.is_Pick_Up) { Steps(7); }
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
            if (scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Garbage)
            {
                Steps(12);
            }
        }
        if (cur_step == 12)
        {
            if (!scr_IK_Manager.is_Pick_Up)
            {
                Steps(11);
            }
        }

    }

    void Steps(int id_step)
    {
        cur_step = id_step;

        if (id_step == 0) { Initialization(); }

        // Makes the car pickable for the material phase.
        if (id_step == -1) { car_Stock.isPickable = true; cur_camera = 0; camera_manager.cameras[0].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(1); }
        if (id_step == -7) {
            // Locks the three material stocks and disables the player's button before the
            // generator phase.
            scr_Build_info.stocks.cement[0].isPickable = false;
            scr_Build_info.stocks.sand[0].isPickable = false;
            scr_Build_info.stocks.stone[0].isPickable = false;

            scr_IK_Manager.Enable_Button(false);
            cur_camera = 1; camera_manager.cameras[1].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(7);
        }
        if (id_step == -9) { cur_camera = 2; camera_manager.cameras[2].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(9); }
        if (id_step == -11) { cur_camera = 3; camera_manager.cameras[3].isCanLerp = true; message_manager.SendMessage_text(false, this, 0, true); Steps(11); }

        

        if (id_step == 1) {
            // A carried item that went inactive has been delivered, so the arrow returns to the
            // car.
            if (temp_canister && !temp_canister.activeSelf) { temp_canister = null; }

            // The arrow is created once and reused by later steps.
            if (!arrow_one) { arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>(); }


            if (temp_canister)
            {
                arrow_one.Pos_target = temp_canister;
                arrow_one.Height_offset = 1f;
                car_Stock.isPickable = false;
            }else{ 
                arrow_one.Pos_target = car_Stock.gameObject;
                arrow_one.Height_offset = 3f;
                car_Stock.isPickable = true;
            }
            
            arrow_one.gameObject.SetActive(true);



            // Every target must match exactly (cement 2, sand 2, stone 3); for example, with stone
            // at 2, full_stocks is 2 and the step stays at 1.
            int full_stocks = 0;
            if (scr_Build_info.stocks.cement[0].Count == 2)
            { full_stocks++; }
            if (scr_Build_info.stocks.sand[0].Count == 2)
            { full_stocks ++; }
            if (scr_Build_info.stocks.stone[0].Count == 3)
            { full_stocks ++; }
            if (full_stocks == 3) {
            // Shows the mixer's energy prompt, unlocks the canisters and shows the generator's
            // empty-fuel indicator.
            scr_Build_info.concrete_Mixers[0].text_need_energy.transform.parent.parent.gameObject.SetActive(true);
            scr_Build_info.stocks.canisters[0].isPickable = true;
                generator.fuel_Empty.gameObject.SetActive(true);
                generator.scr_concrete_mixer.text_need_energy.transform.parent.gameObject.SetActive(true);

                Steps(-7); }
        }

        if (id_step == 2) {
            car_Stock.isPickable = false;
            temp_canister = scr_IK_Manager.obj;

            // Points the arrow at the stock that matches the material being carried.
            if (scr_IK_Manager.type_pick_up == Type_pick_Obj.Cement) { arrow_one.Pos_target = scr_Build_info.stocks.cement[0].gameObject; }
            if (scr_IK_Manager.type_pick_up == Type_pick_Obj.Sand) { arrow_one.Pos_target = scr_Build_info.stocks.sand[0].gameObject; }
            if (scr_IK_Manager.type_pick_up == Type_pick_Obj.Stone) { arrow_one.Pos_target = scr_Build_info.stocks.stone[0].gameObject; }
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 7) {
            if (!arrow_one) {
                arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
            }
            // There are three cases: nothing remembered, the canister was consumed (it went
            // inactive), or it is still out. In the first two the canister stock is unlocked and
            // targeted.
            if (!temp_canister)
            {
                arrow_one.Pos_target = scr_Build_info.stocks.canisters[0].gameObject;
                scr_Build_info.stocks.canisters[0].isPickable = true;
                arrow_one.Height_offset = 3f;
            }else if(!temp_canister.activeSelf) { 
                scr_Build_info.stocks.canisters[0].isPickable = true;
                temp_canister = null;
                arrow_one.Pos_target = scr_Build_info.stocks.canisters[0].gameObject;
                arrow_one.Height_offset = 3f;
            }
            else {
                arrow_one.Pos_target = temp_canister;
                arrow_one.Height_offset = 1f;
            }
            arrow_one.gameObject.SetActive(true);

            // Any fuel in the generator ends the phase: the energy prompt is hidden, wood is
            // unlocked and the workform gets Action(1).
            if (generator.fuel > 0) {
                scr_Build_info.concrete_Mixers[0].text_need_energy.transform.parent.parent.gameObject.SetActive(false);
                scr_Build_info.stocks.wood[0].isPickable = true;

                workform.Action(1);
                arrow_one.gameObject.SetActive(false);
                Steps(-9);
            }
        }
        if (id_step == 8) {
            // Only the first pick-up records the canister and locks the stock, so a re-pick of the
            // same dropped canister keeps it remembered.
            if (!temp_canister) { scr_Build_info.stocks.canisters[0].isPickable = false; temp_canister = scr_IK_Manager.obj; }

            arrow_one.Pos_target = generator.gameObject;
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

        if (id_step == 9)
        {
            if (!arrow_one) { arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>(); }


            if (!temp_wood) { arrow_one.Pos_target = scr_Build_info.stocks.wood[0].gameObject; arrow_one.Height_offset = 3f; }
            else if (!temp_wood.activeSelf)
            {
                scr_Build_info.stocks.wood[0].isPickable = true;
                temp_wood = null;
                arrow_one.Pos_target = scr_Build_info.stocks.wood[0].gameObject;
                arrow_one.Height_offset = 3f;
            }
            else { arrow_one.Pos_target = temp_wood; arrow_one.Height_offset = 1f; }

            arrow_one.gameObject.SetActive(true);
            // The wood phase ends when the workform reports state 2.
            if (workform.state == 2) {
                workform.processing_line.transform.parent.parent.gameObject.SetActive(false);

                scr_Build_info.stocks.wood[0].isPickable = false;

                arrow_one.gameObject.SetActive(false);

                // Garbage was untagged in Initialization and only gets the Pick_up tag here.
                for (int i = 0; i < garbages.Length; i++) { garbages[i].tag = "Pick_up"; }

                // Resized to the garbage count before step 11 fills it by index.
                arrows = new Look_at[garbages.Length];
                Steps(-11);
            }
        }
        if (id_step == 10) {
            // As in step 8, only the first pick-up locks the wood stock and records the carried
            // item.
            if (!temp_wood) { scr_Build_info.stocks.wood[0].isPickable = false; temp_wood = scr_IK_Manager.obj; }

            arrow_one.Pos_target = workform.gameObject;
            arrow_one.Height_offset = 5f;
            arrow_one.gameObject.SetActive(true);
        }



        if (id_step == 11) {
            if (arrow_one) { arrow_one.gameObject.SetActive(false); }

            bool isGarbage_left = false;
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

            // Finish runs once no garbage object is active.
            if (!isGarbage_left) { Finish(); Steps(-13); }
        }
        if (id_step == 12) {
            // Hides every garbage arrow while one piece is carried; step 11 pulls new ones from
            // the pool after the drop.
            for (int i = 0; i < arrows.Length; i++) { arrows[i].gameObject.SetActive(false); }

            arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
            arrow_one.Pos_target = garbage_container;
            arrow_one.Height_offset = 3f;
            arrow_one.gameObject.SetActive(true);
        }

    }

    public void Take_Message(string id_name)
    {
        if (id_name == "Start_mission")
        {
            scr_IK_Manager.SendMessage("Work_dress", 6);
            Steps(-1);
        }
    }

    public void Skip_talk()
    {
        camera_manager.Stop_Lerp_Camera(cur_camera);
        message_manager.Hide_Talking();
    }

    /// <summary>
    /// Runs from SetBuild_Info. It enables the Build_info components, locks every stock and the
    /// car, fills wood and canisters from stock_counts, and takes the first build element as the
    /// workform.
    /// </summary>
    void Initialization() {
        scr_Build_info.Enable_Components(true);
        scr_IK_Manager = scr_Build_info.player.GetComponent<IK_Manager>();
        pool = Camera.main.GetComponent<Pool>();
        arrows = new Look_at[solids.Length];

        // Untagging keeps garbage out of the Pick_up tag until step 9 restores it.
        for (int i = 0; i < garbages.Length; i++) { garbages[i].tag = "Untagged"; }
        garbage_container = scr_Build_info.stocks.garbage_container[0].gameObject;


        generator = scr_Build_info.generators[0];


        scr_Build_info.concrete_Mixers[0].text_need_energy.transform.parent.parent.gameObject.SetActive(false);
        scr_Build_info.stocks.cement[0].isPickable = false;
        scr_Build_info.stocks.sand[0].isPickable = false;
        scr_Build_info.stocks.stone[0].isPickable = false;

        scr_Build_info.stocks.wood[0].Enable_obj(stock_counts.wood);
        scr_Build_info.stocks.wood[0].isPickable = false;

        scr_Build_info.stocks.canisters[0].Enable_obj(stock_counts.canister);
        scr_Build_info.stocks.canisters[0].isPickable = false;

        workform = scr_Build_info.scr_Build_Home.scr_Build_Element[0];

        car_Stock.isPickable = false;
    }

    /// <summary>
    /// Sends workform Action(3), hides the message and reports the reward before destroying the
    /// mission object.
    /// </summary>
    void Finish() {
        workform.Action(3);
        message_manager.Hide_Message();
        scr_Build_info.Finish(money);
        Destroy(this.gameObject);
    }

    public void SetBuild_Info(Build_info _scr)
    {
        scr_Build_info = _scr;
        Steps(0);
    }

}
/// <summary>
/// Serializable so Unity can show and save it as an inspector field of Builder_LvL_1_2.
/// </summary>
[Serializable]
public class Stock_Counts
{
    public int cement;
    public int sand;
    public int stone;
    public int wood;
    public int canister;
}
