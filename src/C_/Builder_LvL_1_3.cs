/*
 * Runs a guided building mission as a chain of steps: wood or garbage is moved from workform_old
 * onto workform_new, the generator is fuelled, cement, sand, stone and water go into the concrete
 * mixer, and concrete is carried to workform_new. SetBuild_Info must run first, since its Steps(0)
 * fetches the player, pool, generator, mixer and stocks. Take_Message("Start_mission") then picks
 * the starting step from the build elements' states. Steps aims the pointer arrows and unlocks
 * stocks for each step, while Update polls the IK manager each frame to move between a waiting
 * step and its carrying step. Finish saves the tutorial flag, reports money and destroys this
 * component.
 */
using UnityEngine;

public class Builder_LvL_1_3 : MonoBehaviour {


	/// <summary>
	/// Passed to scr_Build_info.Finish once workform_new's concreteCount reaches concreteMaxCount.
	/// </summary>
	public int money;
	
	
	Build_info scr_Build_info;
	IK_Manager scr_IK_Manager;
	
	/// <summary>
	/// Negative values are intro steps that show a camera and message and then enter the positive
	/// step of the same size. Steps 1, 3, 5, 7 and 10 wait for a pick-up, and 2, 4, 6, 8 and 11
	/// wait for the drop. Until Take_Message starts the mission this stays 0, so Update checks
	/// nothing.
	/// </summary>
	int cur_step;
	
	/// <summary>
	/// Element whose workforms supply wood; it is left unset when the mission starts on an element
	/// in state 2.
	/// </summary>
	Build_Element workform_old;
	/// <summary>
	/// Element being built: wood goes onto it in steps 1-2 and concrete in steps 10-11.
	/// </summary>
	Build_Element workform_new;
	
	GameObject garbage_container;
	
	/// <summary>
	/// Each temp_ field holds the object of its kind that is being carried or was last dropped, so
	/// the arrow can lead back to it; each is cleared once that object becomes inactive.
	/// </summary>
	GameObject temp_garbage;
	GameObject temp_wood;
	GameObject temp_canister;
	GameObject temp_solid;
	
	Generator generator;
	
	Concrete_Mixer concrete_Mixer;
	
	/// <summary>
	/// Holds three ingredient arrows from step 3 on; step 9 replaces it with an array sized to the
	/// mixer's buckets.
	/// </summary>
	Look_at[] arrows;
	/// <summary>
	/// Single arrow for the current fetch or delivery target, taken from the pool when missing.
	/// </summary>
	Look_at arrow_one;
	
	Pool pool;

	[Header("  ---- Managers ----   ")]

	public Mission_Cameras camera_manager;

	public Mission_Message message_manager;

	/// <summary>
	/// Initialization overwrites this from PlayerPrefs, so the Inspector value is lost once
	/// SetBuild_Info runs.
	/// </summary>
	public bool isTutorial = true;

	/// <summary>
	/// Index of the camera started by the last intro step, so Skip_talk stops the right one.
	/// </summary>
	int cur_camera;

	// Use this for initialization
	void Start () {
		camera_manager.Initialization (message_manager,this);
	}
	
	// Update is called once per frame
	void Update () {

		camera_manager.Comparison ();

		//1
		if(cur_step == 1){
			// Each drop returns to the waiting step, which re-runs its block in Steps to re-aim
			// arrows and test for completion. For example, a canister dropped in step 4 calls
			// Steps(3), and Steps(3) then checks generator.fuel.
			if(scr_IK_Manager.is_Pick_Up && (scr_IK_Manager.type_pick_up == Type_pick_Obj.Wood || scr_IK_Manager.type_pick_up == Type_pick_Obj.Garbage)){
				Steps(2);
			}
		}
		//2
		if(cur_step == 2){
			if(!scr_IK_Manager.is_Pick_Up){
				Steps(1);
			}
		}
		//3
		if(cur_step == 3){
			if(scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Canister){
				Steps(4);
			}
		}
		//4
		if(cur_step == 4){
			if(!scr_IK_Manager.is_Pick_Up){
				Steps(3);
			}
		}
		//5
		if(cur_step == 5){
			if(scr_IK_Manager.is_Pick_Up && (scr_IK_Manager.type_pick_up == Type_pick_Obj.Cement || scr_IK_Manager.type_pick_up == Type_pick_Obj.Sand || scr_IK_Manager.type_pick_up == Type_pick_Obj.Stone)){
				Steps(6);
			}
		}
		//6
		if(cur_step == 6){
			if(!scr_IK_Manager.is_Pick_Up){
				Steps(5);
			}
		}
		//7
		if(cur_step == 7){
			if(scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Water){
				Steps(8);
			}
		}
		//8
		if(cur_step == 8){
			if(!scr_IK_Manager.is_Pick_Up){
				Steps(7);
			}
		}
		//9
		if(cur_step == 9){
			// Steps has no block for step 9, so the wait happens here. Once the first bucket is
			// active, the energy text's grandparent is hidden and the "Stock" tag from
			// Initialization is removed. Then arrows is sized to the bucket count before step 10
			// fills it.
			if(concrete_Mixer.buckets[0].gameObject.activeSelf){
				concrete_Mixer.text_need_energy.transform.parent.parent.gameObject.SetActive(false);
				concrete_Mixer.tag = "Untagged";

				arrows = new Look_at[concrete_Mixer.buckets.Length];
				Steps(-10);
			}
		}
		//10
		if(cur_step == 10){
			if(scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Concrete){
				Steps(11);
			}
		}
		//11
		if(cur_step == 11){
			if(!scr_IK_Manager.is_Pick_Up){
				Steps(10);
			}
		}

	}


	/// <summary>
	/// Stores the step, then runs its block. Many blocks call Steps again to chain onward. Because
	/// cur_step is written on entry, the innermost call's value is what remains, and code after
	/// such a call in the outer block still runs.
	/// </summary>
	void Steps(int id_step){
		
		cur_step = id_step;
		
		//Инициализация игры
		if(id_step == 0){
			Initialization();
		}
		
		
		//Начало работы
		if(id_step == -1){

			// Intro blocks share this pattern. In the tutorial, steps -1, -3, -5, -7, -9 and -10
			// start cameras 0 to 5 and send the message with the flag true. Otherwise no camera
			// moves, cur_id_text is advanced first and the flag is false.
			if(isTutorial){
				cur_camera = 0;
				camera_manager.cameras[0].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(1);
		}

		if(id_step == -3){

			if(isTutorial){
				cur_camera = 1;
				camera_manager.cameras[1].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(3);
		}

		if(id_step == -5){	

			if(isTutorial){
				cur_camera = 2;
				camera_manager.cameras[2].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(5);
		}

		if(id_step == -7){
			if(isTutorial){
				cur_camera = 3;
				camera_manager.cameras[3].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(7);
		}

		if(id_step == -9){
			if(isTutorial){
				cur_camera = 4;
				camera_manager.cameras[4].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(9);
		}

		if(id_step == -10){
			if(isTutorial){
				cur_camera = 5;
				camera_manager.cameras[5].isCanLerp = true;
				message_manager.SendMessage_text(false,this,0,true);
			}else{
				message_manager.cur_id_text ++;
				message_manager.SendMessage_text(false,this,0,false);
			}
			Steps(10);
		}

		//убираем мусор или дерево
		if(id_step == 1){
			// The arrow target is chosen in this order: carried garbage, then the case of no wood
			// taken yet, then the last wood piece.
			if(temp_garbage){
				if(temp_garbage.activeSelf){
					arrow_one.Pos_target = temp_garbage;
					arrow_one.Height_offset = 1.5f;
					for(int i = 0; i < workform_old.workforms.Length; i++){
						for(int it = 0; it < workform_old.workforms[i].transform.childCount; it++){
							workform_old.workforms[i].transform.GetChild(it).gameObject.tag = "Untagged";
						}
					}
				}else{
					// The garbage is gone, so clearing it and re-entering reaches the temp_wood
					// branch, because step 2 stored the same object there.
					temp_garbage = null;
					Steps (1);
				}

			}else if(!temp_wood){
				arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
				// With no workforms left on workform_old, wood comes from the wood stock, which is
				// unlocked. Otherwise the children of the enabled old workforms are tagged "Stock"
				// and the arrow points at the old element.
				if(workform_old.workform_Count <= 0){
					scr_Build_info.stocks.wood[0].isPickable = true;
					arrow_one.Pos_target = scr_Build_info.stocks.wood[0].gameObject;
					arrow_one.Height_offset = 3f;
				}else{
					arrow_one.Pos_target = workform_old.gameObject;
					arrow_one.Height_offset = 5f;
					
					for(int i = 0; i < workform_old.workforms.Length; i++){
						if(workform_old.workforms[i].enabled){
							for(int it = 0; it < workform_old.workforms[i].transform.childCount; it++){
								workform_old.workforms[i].transform.GetChild(it).gameObject.tag = "Stock";
							}
						}
					}
				}
			}else{
				Debug.Log("temp wood enable");
				// An inactive piece has left play, so the next target depends on how full
				// workform_new is.
				if(!temp_wood.activeSelf){
					Debug.Log("temp wood not visible");
					temp_wood = null;
					
					// With 4 entries in workforms, for example, this passes once workform_Count
					// reads 4, and the mission moves on to the canisters.
					if(workform_new.workform_Count == workform_new.workforms.Length){
						arrow_one.gameObject.SetActive(false);
						
						scr_Build_info.stocks.canisters[0].isPickable = true;
						Steps(-3);
					}else{
						if(workform_old.workform_Count <= 0){
							scr_Build_info.stocks.wood[0].isPickable = true;
							arrow_one.Pos_target = scr_Build_info.stocks.wood[0].gameObject;
							arrow_one.Height_offset = 3f;
						}else{
							arrow_one.Pos_target = workform_old.gameObject;
							arrow_one.Height_offset = 5f;			
						}
					}

					for(int i = 0; i < workform_old.workforms.Length; i++){
						if(workform_old.workforms[i].enabled){
							for(int it = 0; it < workform_old.workforms[i].transform.childCount; it++){
								workform_old.workforms[i].transform.GetChild(it).gameObject.tag = "Stock";
							}
						}
					}
				}else{
					Debug.Log("temp wood visible");
					arrow_one.Pos_target = temp_wood;
					arrow_one.Height_offset = 1f;
					
					for(int i = 0; i < workform_old.workforms.Length; i++){
						for(int it = 0; it < workform_old.workforms[i].transform.childCount; it++){
							workform_old.workforms[i].transform.GetChild(it).gameObject.tag = "Untagged";
						}
					}
				}
				
			}
			// This also runs after a chained Steps(-3), when arrow_one already points at the
			// canister stock.
			arrow_one.gameObject.SetActive(true);
		}
		//возим дерево
		if(id_step == 2){
			if(scr_IK_Manager.type_pick_up == Type_pick_Obj.Garbage){
				// Garbage is stored in both fields. Once it turns inactive, step 1 clears
				// temp_garbage, finds the same inactive object in temp_wood and runs the
				// completion check on workform_new.
				temp_garbage = temp_wood = scr_IK_Manager.obj;
				
				arrow_one.Pos_target = garbage_container;
				arrow_one.Height_offset = 3f;
				arrow_one.gameObject.SetActive(true);
			}else{

				// The field is filled only when empty, so a reference from an earlier pick-up is
				// kept.
				if(!temp_wood){
					temp_wood = scr_IK_Manager.obj;
				}
				// The stock stays locked while wood is carried; step 1 unlocks it again when
				// workform_old runs out.
				scr_Build_info.stocks.wood[0].isPickable = false;
				arrow_one.Pos_target = workform_new.gameObject;
				arrow_one.Height_offset = 5f;
				arrow_one.gameObject.SetActive(true);
				
				// A workform_new already in state 2 jumps straight to the canister stage.
				if(workform_new.state == 2){
					
					scr_Build_info.stocks.canisters[0].isPickable = true;
					Steps (-3);
				}	
			}
		}
		
		//берем канистры
		if(id_step == 3){
			
			// arrow_one is still null here when Take_Message opens at -3 for an element in state
			// 2.
			if(!arrow_one){
				arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
			}
			
			if(!temp_canister){
				arrow_one.Pos_target = scr_Build_info.stocks.canisters[0].gameObject;
				arrow_one.Height_offset = 3f;
			}else{
				arrow_one.Pos_target = temp_canister;
				arrow_one.Height_offset = 1f;
			}
			arrow_one.gameObject.SetActive(true);
			
			// Fuel is checked only on entry, which happens on each canister drop. The first
			// positive reading creates the three ingredient arrows used by steps 5 and 6.
			if(generator.fuel > 0){
				arrows = new Look_at[3];
				for(int i = 0; i < 3; i++){
					arrows[i] = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
				}
				Steps(-5);
			}
		}
		
		//отвозим канистры в генератор
		if(id_step == 4){
			temp_canister = scr_IK_Manager.obj;
			
			arrow_one.Pos_target = generator.gameObject;
			arrow_one.Height_offset = 3f;
			arrow_one.gameObject.SetActive(true);
		}
		
		//берем ингридиенты
		if(id_step == 5){
			// The single arrow is hidden and shown again only while a dropped ingredient is still
			// active.
			if(arrow_one){
				arrow_one.gameObject.SetActive(false);
			}
			
			if(temp_solid){
				// An inactive solid has left play, so the per-ingredient arrows below take over.
				if(!temp_solid.activeSelf){
					temp_solid = null;
				}else{
					if(!arrow_one){
						arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
					}
					arrow_one.Pos_target = temp_solid;
					arrow_one.Height_offset = 1f;
					arrow_one.gameObject.SetActive(true);
				}
			}

			if(!temp_solid){
				if(isTutorial){
					// The loop stops one short of counts.Length, leaving the last entry to step 7.
					// Indexes 0, 1 and 2 map to cement, sand and stone, and an ingredient whose
					// count reached its limit has its arrow hidden.
					for(int i = 0; i < concrete_Mixer.counts.Length-1;i ++){
						if(concrete_Mixer.counts[i] < concrete_Mixer.limits[i]){
							if(i == 0){
								arrows[i].Pos_target = scr_Build_info.stocks.cement[0].gameObject;
							}
							if(i == 1){
								arrows[i].Pos_target = scr_Build_info.stocks.sand[0].gameObject;
							}
							if(i == 2){
								arrows[i].Pos_target = scr_Build_info.stocks.stone[0].gameObject;
							}
							
							arrows[i].Height_offset = 3f;
							arrows[i].gameObject.SetActive(true);
						}else{

							arrows[i].gameObject.SetActive(false);
						}
					}
				}
				
				// All three stocks unlock whenever nothing is carried, undoing the lock set in
				// step 6.
				scr_Build_info.stocks.cement[0].isPickable = true;
				scr_Build_info.stocks.sand[0].isPickable = true;
				scr_Build_info.stocks.stone[0].isPickable = true;
			}

			// Sums are compared, not single entries: limits 3, 2 and 4 need counts adding up to 9.
			// temp_canister is then reset for the water containers of step 7.
			if(concrete_Mixer.limits[0] + concrete_Mixer.limits[1] + concrete_Mixer.limits[2] == concrete_Mixer.counts[0] + concrete_Mixer.counts[1] + concrete_Mixer.counts[2]){
				temp_canister = null;
				Steps(-7);
			}
		}
		
		//везем
		if(id_step == 6){
			
			for(int i = 0; i < 3; i++){
				arrows[i].gameObject.SetActive(false);
			}
			
			if(!arrow_one){
				arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
			}
			// Only a fresh pick-up records the object and locks the cement, sand and stone stocks.
			if(!temp_solid){
				scr_Build_info.stocks.cement[0].isPickable = false;
				scr_Build_info.stocks.sand[0].isPickable = false;
				scr_Build_info.stocks.stone[0].isPickable = false;
				temp_solid = scr_IK_Manager.obj;
			}
			arrow_one.Pos_target = concrete_Mixer.gameObject;
			arrow_one.Height_offset = 3.5f;
			arrow_one.gameObject.SetActive(true);
			
		}
		
		//берем емкости для воды
		if(id_step == 7){
			if(!arrow_one){
				arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
			}
			
			// temp_canister now holds water containers; an inactive one sends the arrow back to
			// the water stock.
			if(temp_canister && !temp_canister.activeSelf){
				temp_canister = null;
			}
			if(!temp_canister){
				arrow_one.Pos_target = scr_Build_info.stocks.water[0].gameObject;
				arrow_one.Height_offset = 2.5f;
			}else{
				arrow_one.Pos_target = temp_canister;
				arrow_one.Height_offset = 1.8f;
			}
			arrow_one.gameObject.SetActive(true);
			
			// Index 3 is the entry this water step compares.
			if(concrete_Mixer.limits[3] == concrete_Mixer.counts[3]){
				arrow_one.gameObject.SetActive(false);
				Steps(-9);
			}
		}
		
		//доливаем воду
		if(id_step == 8){
			
			if(!temp_canister){
				temp_canister = scr_IK_Manager.obj;
			}
			
			arrow_one.Pos_target = concrete_Mixer.gameObject;
			arrow_one.Height_offset = 3f;
			arrow_one.gameObject.SetActive(true);
		}
		
		if(id_step == 10){
			if(arrow_one){
				arrow_one.gameObject.SetActive(false);
			}
			
			// Each entry takes a new pooled arrow, and arrows for inactive buckets are hidden. The
			// finish check below runs on every concrete drop that Update routes back to step 10.
			for(int i = 0; i < concrete_Mixer.buckets.Length; i++){
				arrows[i] = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
				if(concrete_Mixer.buckets[i].gameObject.activeSelf){
					arrows[i].Pos_target = concrete_Mixer.buckets[i].gameObject;
					arrows[i].Height_offset = 1.5f;
				}else{
					arrows[i].gameObject.SetActive(false);
				}
			}
			
			if(workform_new.concreteCount == workform_new.concreteMaxCount){
				for(int i = 0; i < arrows.Length; i++){
					arrows[i].gameObject.SetActive(false);
				}
				
				arrow_one.gameObject.SetActive(false);
				Finish();
			}
		}
		
		if(id_step == 11){
			// While concrete is carried, the bucket arrows are hidden and a fresh arrow points at
			// workform_new.
			for(int i = 0; i < arrows.Length; i++){
				arrows[i].gameObject.SetActive(false);
			}
			
			arrow_one = pool.Instantiate_obj("Arrow").GetComponent<Look_at>();
			arrow_one.Pos_target = workform_new.gameObject;
			arrow_one.Height_offset = 5;
			arrow_one.gameObject.SetActive(true);
		}
		
	}
	
	public void Take_Message(string id_name){
		
		//Начало работы
		if(id_name == "Start_mission"){
			scr_IK_Manager.SendMessage("Work_dress",6);
			
			// Elements are scanned in order, and the first one in state 4, 2 or 1 sets the start.
			for(int i = 0; i < scr_Build_info.scr_Build_Home.scr_Build_Element.Length; i++){
				// State 4 marks the element to take wood from; the next element becomes
				// workform_new and receives Action(1).
				if(scr_Build_info.scr_Build_Home.scr_Build_Element[i].state == 4){
					workform_old = scr_Build_info.scr_Build_Home.scr_Build_Element[i];
					if(i < scr_Build_info.scr_Build_Home.scr_Build_Element.Length -1){
						workform_new = scr_Build_info.scr_Build_Home.scr_Build_Element[i+1];
					}
					workform_new.Action(1);
					Steps(-1);
					break;
				}else if(scr_Build_info.scr_Build_Home.scr_Build_Element[i].state == 2){
					// State 2 skips the wood stage: text index 1 is selected and the mission opens
					// at the canister intro.
					workform_new = scr_Build_info.scr_Build_Home.scr_Build_Element[i];
					scr_Build_info.stocks.canisters[0].isPickable = true;
					
					message_manager.cur_id_text = 1;
					Steps(-3);
					break;
				}else if(scr_Build_info.scr_Build_Home.scr_Build_Element[i].state == 1){
					// State 1 marks the element to build, with the one before it as the wood
					// source.
					workform_new = scr_Build_info.scr_Build_Home.scr_Build_Element[i];
					workform_old = scr_Build_info.scr_Build_Home.scr_Build_Element[i - 1];
					Steps(-1);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Stops the camera lerp begun by the last intro step and hides the talk.
	/// </summary>
	public void Skip_talk(){
		camera_manager.Stop_Lerp_Camera (cur_camera);
		message_manager.Hide_Talking ();
	}
	
	void Finish(){


		generator.Stop_generator ();
		concrete_Mixer.ZeroingCount ();

		// Storing 1 makes Initialization turn isTutorial off on later runs.
		PlayerPrefs.SetInt ("build_tutorial_2", 1);

		message_manager.Hide_Message ();

		scr_Build_info.Finish (money);
		generator.fuel = 0;
		generator.Stop_generator ();

		// Removing the component ends the Update polling.
		Destroy (gameObject);
	}

	void Initialization(){
		// Any stored value other than 1 keeps the tutorial on, including a missing key, which
		// GetInt reads as 0.
		isTutorial = PlayerPrefs.GetInt ("build_tutorial_2") == 1 ? false : true;
		scr_Build_info.Enable_Components(true);
		
		scr_IK_Manager = scr_Build_info.player.GetComponent<IK_Manager>();
		
		pool = Camera.main.GetComponent<Pool>();
		
		garbage_container = scr_Build_info.stocks.garbage_container[0].gameObject;
		
		// Only the first generator and mixer are used. The generator starts empty, so step 3 waits
		// for fuel.
		generator = scr_Build_info.generators[0];
		generator.fuel = 0;
		generator.Stop_generator ();

		concrete_Mixer = scr_Build_info.concrete_Mixers[0];
		concrete_Mixer.tag = "Stock";

		// Random.Range with int arguments excludes its upper bound, so wood and canisters get 4 to
		// 7, and cement, sand and stone get at most 11.
		scr_Build_info.stocks.wood [0].Enable_obj (Random.Range (4, 8));
		scr_Build_info.stocks.canisters [0].Enable_obj (Random.Range (4, 8));
		
		scr_Build_info.stocks.cement [0].Enable_obj (Random.Range (5, 12));
		scr_Build_info.stocks.sand [0].Enable_obj (Random.Range (2, 12));
		scr_Build_info.stocks.stone [0].Enable_obj (Random.Range (3, 12));


		// Every stock starts locked, and each step unlocks the stock it needs.
		scr_Build_info.stocks.wood[0].isPickable = false;
		
		scr_Build_info.stocks.canisters[0].isPickable = false;
		
		scr_Build_info.stocks.cement[0].isPickable = false;
		scr_Build_info.stocks.sand[0].isPickable = false;
		scr_Build_info.stocks.stone[0].isPickable = false;
	}

	/// <summary>
	/// Must be called before Take_Message, because Steps(0) fills the references that later steps
	/// use.
	/// </summary>
	public void SetBuild_Info(Build_info _scr){
		scr_Build_info = _scr;
		Steps(0);
	}
}
