/*
 * Runs a scripted mission as a numbered step machine held in `cur_step`. Start collects components
 * from the main camera, the car `player_vehicles[1]` and the dealer in `temp_room`, then calls
 * Steps(0). Each frame Update polls the current step's condition and calls Steps, which records
 * the new step and applies that step's entry actions. Take_message advances on named events, and
 * the paused_steps coroutine runs the timed steps 6 and 25. Several pairs (3/4, 14/15, 20/21,
 * 22/23) switch back and forth as the player enters or leaves the car or picks up or drops the
 * object. Finish pays out, restores shared state and destroys the spawned house and this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tuttorial_steal : MonoBehaviour {

	/// <summary>
	/// Reward passed to Congratulation and added to the saved "player_money" in Finish.
	/// </summary>
	public int money;
	PlayerCamera scr_PlayerCamera;
	VehicleCamera scr_VehicleCamera;
	GameUI scr_GameUI;
	UI_element scr_UI_element;
	IK_Manager scr_IK_Manager;
	IK_Manager_AI scr_IK_Manager_AI;
	GameObject panel_palce_in_car;
	Transform my_pl_pos,my_deal_pos;
	public Warp_Room_stealing warp_house;
	public Transform home_clamp_collider;
	GameObject ray_trigger_lock;
	public GameObject steal_obj_dealer;
	public Look_at red_arrow;
	LookAtTargetController arrow_LookAt;

	/// <summary>
	/// Current step. Steps 1, 5, 10, 16 and 24 are entered from Take_message (step 1 also from the
	/// test path of step 0), and step 7 only from paused_steps. Steps has no entry block for 7 or
	/// 24.
	/// </summary>
	int cur_step;
	Simple_Movement_AI scr_Simple_Movement_AI;
	Rigidbody car_Rigidbody;
	Obj_stock car_stock;

	public Transform[] ai_way_points;
	public Transform cameras_steal_shop;
	public Transform out_shop;
	public Mission_Cameras camera_manager;
	public Mission_Message message_manager;

	void Start () {

		#region Import
		// All four components are read from Camera.main, so the main camera must carry each of
		// them before Start runs.
		scr_PlayerCamera = Camera.main.GetComponent<PlayerCamera>();
		scr_VehicleCamera = Camera.main.GetComponent<VehicleCamera>();
		scr_GameUI = Camera.main.GetComponent<GameUI>();
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		
		arrow_LookAt = scr_UI_element.scr_arrow;
		
		car_Rigidbody = scr_UI_element.player_vehicles[1].GetComponent<Rigidbody>();
		
		// The dealer comes from the Load_Steal_mission on `temp_room` and patrols from the first
		// frame, before the intro ends.
		scr_Simple_Movement_AI = scr_UI_element.temp_room.GetComponent<Load_Steal_mission>().dealer.GetComponent<Simple_Movement_AI>();
		scr_Simple_Movement_AI.isPatrol = true;
		scr_Simple_Movement_AI.enabled = true;
		scr_IK_Manager_AI = scr_Simple_Movement_AI.GetComponent<IK_Manager_AI>();

		scr_IK_Manager  = scr_PlayerCamera.target.GetComponent<IK_Manager>();
		my_pl_pos = scr_PlayerCamera.target;
		my_deal_pos = scr_Simple_Movement_AI.transform;

		car_stock = scr_UI_element.player_vehicles[1].transform.GetComponentInChildren<Obj_stock>();
		// The panel is the parent of the car stock's counter text; it stays hidden until step 18
		// and is hidden again in step 25.
		panel_palce_in_car = car_stock.text_count.transform.parent.gameObject;
		panel_palce_in_car.SetActive(false);
		out_shop.transform.position = scr_UI_element.temp_room.GetComponent<Load_Steal_mission>().scr_Warp_Room.Point2.transform.position;
		out_shop.transform.rotation = scr_UI_element.temp_room.GetComponent<Load_Steal_mission>().scr_Warp_Room.Point2.transform.rotation;
		#endregion

		#region Disable
		// Hands the message manager and this tutorial to the camera manager; Update then calls
		// Comparison on it every frame.
		camera_manager.Initialization(message_manager,this);
		#endregion
		#region Active
		cameras_steal_shop.position = scr_UI_element.temp_room.transform.position;
		cameras_steal_shop.rotation = scr_UI_element.temp_room.transform.rotation;
		scr_Simple_Movement_AI.GetComponent<Random_Human>().Change_hat(5);
		// The car's right handle trigger stays off for the whole mission, and Finish switches it
		// back on.
		car_Rigidbody.GetComponent<CarComponents>().handleTrigger_right.gameObject.SetActive(false);
		#endregion

		// Step 0 plays the intro; the tutorial moves on only when "Dealer_out" arrives in
		// Take_message, or at once when `isTest` is set.
		Steps(0);
	}

	void Update () {
		camera_manager.Comparison();
		// Step 1 ends once `temp_room` is null or destroyed, through Unity's object-to-bool test.
		if(cur_step == 1 && !scr_UI_element.temp_room)
			Steps(2);
		// Step 2 ends when camera 1 reports that its lerp has finished.
		if(cur_step == 2)
			if(!camera_manager.cameras[1].isCanLerp)
				Steps(3);
		// Steps 3 and 4 follow the vehicle camera: enabled means the player is driving (step 4,
		// arrow to way point 2), disabled sends the tutorial back to 3.
		if(cur_step == 3)
			if(scr_VehicleCamera.enabled)
				Steps(4);
		if(cur_step == 4)
			if(!scr_VehicleCamera.enabled)
				Steps(3);
		// Step 5 brakes the car. With a factor of deltaTime*20 at 60 fps, a third of the speed
		// goes each frame (10 → about 6.7). Below 0.5 it moves to step 6 and zeroes the velocity.
		if(cur_step == 5)
		{
			car_Rigidbody.velocity = Vector3.Lerp(car_Rigidbody.velocity,Vector3.zero,Time.deltaTime*20);
			if(car_Rigidbody.velocity.magnitude < 0.5f)
			{
				Steps(6);
				car_Rigidbody.velocity = Vector3.zero;
			}
		}
		// While paused_steps waits in step 6, the velocity is pulled toward zero by at most
		// 20*deltaTime per frame.
		if(cur_step == 6)
			car_Rigidbody.velocity = Vector3.MoveTowards(car_Rigidbody.velocity,Vector3.zero,Time.deltaTime*20);
		// Step 7 walks the dealer through one or two car path points chosen in paused_steps, then
		// sends him to way point 3 and moves to step 8.
		if(cur_step == 7)
		{
			#region Path point
			if(path_from_car1)
			{
				// The dealer counts as arrived within a squared distance of 1.2, about 1.1 units.
				if((scr_Simple_Movement_AI.transform.position - path_from_car1.position).sqrMagnitude <= 1.2f)
				{
					if(path_from_car2)
					{
						scr_Simple_Movement_AI.target_move = path_from_car2;
						scr_Simple_Movement_AI.isMove = true;
						path_from_car1 = null;
					}
					else
					{
						scr_Simple_Movement_AI.target_move = ai_way_points[3];
						scr_Simple_Movement_AI.isMove = true;
						Steps(8);
					}
				}
			}
			else
				if(path_from_car2)
				if((scr_Simple_Movement_AI.transform.position - path_from_car2.position).sqrMagnitude <= 1.2f)
				{
					scr_Simple_Movement_AI.target_move = ai_way_points[3];
					scr_Simple_Movement_AI.isMove = true;
					path_from_car2 = null;
					Steps(8);
				}
			#endregion
		}
		if(cur_step == 8)
		{
			// Step 8 waits for the house warp to produce its `temp` object, which step 9 uses.
			if(warp_house.temp)
				Steps(9);
		}
		// Step 10 ends when the door ray trigger found in step 9 is deactivated.
		if(cur_step == 10)
			if(!ray_trigger_lock.activeSelf)
				Steps(11);
		// Steps 11 and 12 each end when the dealer stops moving: 11 goes to 12, and 12 goes to 13.
		if(cur_step == 11 || cur_step == 12)
			if(!scr_Simple_Movement_AI.isMove)
				Steps(cur_step == 11? 12 : 13);
		if(cur_step == 13)
			if(scr_IK_Manager.is_Pick_Up)
				Steps(14);
		// Squared distances 15 and 10 are about 3.9 and 3.2 units. The dealer stops patrolling
		// when the player is farther than 3.9 and resumes within 3.2. Between the two, the state
		// is left as it is, so it doesn't flip every frame.
		if(cur_step == 14)
		{
			if((my_pl_pos.position - my_deal_pos.position).sqrMagnitude > 15)
			{
				if(scr_Simple_Movement_AI.isPatrol)
				{
					scr_Simple_Movement_AI.isPatrol = false;
					scr_Simple_Movement_AI.Move_transition();
				}
			}
			else
			if((my_pl_pos.position - my_deal_pos.position).sqrMagnitude < 10)
			if(!scr_Simple_Movement_AI.isPatrol)
			{
				scr_Simple_Movement_AI.isMove = true;
				scr_Simple_Movement_AI.isPatrol = true;
			}

			// Dropping the object sends the tutorial to step 15, and picking it up again returns
			// it to 14.
			if(!scr_IK_Manager.is_Pick_Up)
				Steps(15);
		}
		if(cur_step == 15)
			if(scr_IK_Manager.is_Pick_Up)
				Steps(14);
		if(cur_step == 16)
		{
			if(warp_house.Warp2.Warp2)
				Steps(17);
		}
		if(cur_step == 17)
		{
			// Step 17 sets `isPatrol_last_stop`; the step ends once the dealer's patrol turns
			// itself off.
			if(!scr_Simple_Movement_AI.isPatrol)
				Steps(18);
		}
		if(cur_step == 18){
			// Needs a stock count above 1; step 18 itself adds the dealer's object to this stock.
			if(car_stock.Count > 1)
				Steps(19);
		}
		if(cur_step == 19)
		{
			if(!camera_manager.cameras[2].isCanLerp)
				Steps(20);
		}
		// Both checks run in the same frame. If the player picks up while the count is 6,
		// Steps(21) is followed by Steps(22), so 22 wins.
		if(cur_step == 20)
		{
			if(scr_IK_Manager.is_Pick_Up)
				Steps(21);
			if(car_stock.Count == 6)
				Steps(22);
		}
		if(cur_step == 21)
			if(!scr_IK_Manager.is_Pick_Up)
				Steps(20);
		if(cur_step == 22)
			if(scr_VehicleCamera.enabled)
				Steps(23);
		if(cur_step == 23)
			if(!scr_VehicleCamera.enabled)
				Steps(22);
		// Same braking as step 5, ending in step 25.
		if(cur_step == 24)
		{
			car_Rigidbody.velocity = Vector3.Lerp(car_Rigidbody.velocity,Vector3.zero,Time.deltaTime*20);
			if(car_Rigidbody.velocity.magnitude < 0.5f)
			{
				Steps(25);
				car_Rigidbody.velocity = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Sets `cur_step`, then runs the block whose test matches it. A block that recurses into Steps
	/// returns right after, so the later tests don't run the new step's block a second time.
	/// </summary>
	void Steps(int id_step)
	{
		cur_step = id_step;
		#region Condition
		if(cur_step == 0){
		camera_manager.Start_Lerp_Camera(0);
		scr_PlayerCamera.enabled = false;
		scr_GameUI.isHide_Controls = true;
		
		message_manager.SendMessage_text(false,this,0,true);
		message_manager.button_skip.SetActive(false);
		// Test mode skips the intro camera and talking and jumps straight to step 1.
		if(isTest){
			camera_manager.Stop_Lerp_Camera(0);
			message_manager.Hide_Talking();
			Steps(1);
			return;
		}
		}
		if(cur_step == 1){
		camera_manager.Stop_Lerp_Camera(0);
		
		scr_Simple_Movement_AI.isPatrol = false;
		scr_Simple_Movement_AI.Move_transition();
		// The dealer is reparented under this object and placed at way point 0, so the tutorial's
		// own transforms hold him.
		scr_Simple_Movement_AI.transform.SetParent(transform);
		scr_Simple_Movement_AI.transform.position = ai_way_points[0].position;
		scr_Simple_Movement_AI.transform.rotation = ai_way_points[0].rotation;
		scr_PlayerCamera.enabled = true;
		scr_GameUI.isHide_Controls = false;
		message_manager.SendMessage_text(false,this,0,false);
		}
		if(cur_step == 2){
		message_manager.Hide_Message();
		// The dealer walks to way point 1 while camera 1 lerps; Update waits for the lerp to end.
		scr_Simple_Movement_AI.Move_transition(ai_way_points[1]);
		camera_manager.Start_Lerp_Camera(1);
		if(isTest){
			camera_manager.Stop_Lerp_Camera(1);
			Steps(3);
			return;
		}
		}
		if(cur_step == 3){
		red_arrow.gameObject.SetActive(true);
		red_arrow.Pos_target = car_Rigidbody.gameObject;
		camera_manager.Stop_Lerp_Camera(1);
		arrow_LookAt.gameObject.SetActive(false);
		ai_way_points[2].gameObject.SetActive(false);
		message_manager.cur_id_text = 1;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 4){
		red_arrow.gameObject.SetActive(false);
		arrow_LookAt.gameObject.SetActive(true);
		arrow_LookAt.Target = ai_way_points[2];
		ai_way_points[2].gameObject.SetActive(true);
		message_manager.cur_id_text = 2;
		message_manager.SendMessage_text(false,this);
		if(isTest){
			// Test mode teleports the car onto the destination way point 2.
			car_Rigidbody.position = ai_way_points[2].position;
		}
		}
		if(cur_step == 5){
		red_arrow.gameObject.SetActive(false);	
		arrow_LookAt.Target = null;
		arrow_LookAt.gameObject.SetActive(false);
		message_manager.Hide_Message();
		}
		if(cur_step == 6){
		// Way point 2 leaves the radar and the player is taken out of the car. The dealer's
		// Rigidbody is made non-kinematic before paused_steps moves him.
		ai_way_points[2].GetComponent<Radar_target>().Add_Remove_Target(false);
		Camera.main.GetComponent<GameControl>().GetOutVehicle();
		StartCoroutine(paused_steps());
		scr_Simple_Movement_AI.GetComponent<Rigidbody>().isKinematic = false;
		scr_Simple_Movement_AI.stopping_distance = 0.1f;
		scr_Simple_Movement_AI.m_RotationSpeedMultipler = 8.5f;
		}
		if(cur_step == 8){
		scr_Simple_Movement_AI.m_RotationSpeedMultipler = 8.5f;
		scr_Simple_Movement_AI.stopping_distance = 0.6f;
		scr_Simple_Movement_AI.isApply_look_stop = true;
		message_manager.SendMessage_text(false,this);
		// Activating the house warp is what eventually sets `warp_house.temp`, which Update polls
		// in step 8.
		warp_house.gameObject.SetActive(true);
		}
		if(cur_step == 9){
		// The clamp collider is aligned with the spawned house, and the dealer is teleported to
		// way point 4, then walks to way point 5 with gravity on.
		home_clamp_collider.position = warp_house.temp.transform.position;
		home_clamp_collider.rotation = warp_house.temp.transform.rotation;
		scr_Simple_Movement_AI.transform.position = ai_way_points[4].position;
		scr_Simple_Movement_AI.transform.rotation = ai_way_points[4].rotation;
		scr_Simple_Movement_AI.m_RotationSpeedMultipler = 20;
		scr_Simple_Movement_AI.target_move = ai_way_points[5];
		scr_Simple_Movement_AI.isMove = true;
		message_manager.SendMessage_text(false,this);
		// Step 10 polls this object, so the child path "Wall_door_trigger_tuttorial/Ray_trigger"
		// must exist in the house, and step 9 must run before step 10.
		ray_trigger_lock = warp_house.temp.transform.FindChild("Wall_door_trigger_tuttorial").FindChild("Ray_trigger").gameObject;
		scr_Simple_Movement_AI.GetComponent<Rigidbody>().useGravity = true;
		}
		if(cur_step == 10){
		scr_Simple_Movement_AI.GetComponent<Rigidbody>().isKinematic = true;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 11){
		// Moves the player's camera target to way point 7 and the car to way point 12 while the
		// dealer walks to way point 6.
		camera_manager.scr_PlayerCamera.target.position = ai_way_points[7].position;
		camera_manager.scr_PlayerCamera.target.rotation = ai_way_points[7].rotation; 
		scr_Simple_Movement_AI.target_move = ai_way_points[6];
		scr_Simple_Movement_AI.isMove = true;
		scr_Simple_Movement_AI.m_MoveSpeedMultiplier = 1.1f;
		message_manager.SendMessage_text(false,this);
		car_Rigidbody.position = ai_way_points[12].position;
		car_Rigidbody.rotation = ai_way_points[12].rotation;
		}
		if(cur_step == 12){
		scr_Simple_Movement_AI.target_move = ai_way_points[8];
		scr_Simple_Movement_AI.isMove = true;
		}
		if(cur_step == 13){
		scr_Simple_Movement_AI.target_look = scr_IK_Manager.transform;
		scr_Simple_Movement_AI.Move_transition();
		// The dealer takes `steal_obj_dealer` and gets a new two-point patrol (way points 10 then
		// 9). Steps 17 and 19 reuse this array, so step 13 must run first.
		scr_IK_Manager_AI.Take_obj(steal_obj_dealer);
		scr_Simple_Movement_AI.GetComponent<Rigidbody>().isKinematic = false;
		scr_Simple_Movement_AI.patrol_point = new Transform[2];
		scr_Simple_Movement_AI.patrol_point[0] = ai_way_points[10];
		scr_Simple_Movement_AI.patrol_point[1] = ai_way_points[9];
		scr_Simple_Movement_AI.id_patrol = 0;
		}
		if(cur_step == 14){
		scr_Simple_Movement_AI.isPatrol = true;
		message_manager.cur_id_text = 4;
		message_manager.SendMessage_text(false,this);
		ai_way_points[11].gameObject.SetActive(true);
		}
		if(cur_step == 15){
		scr_Simple_Movement_AI.Move_transition();
		message_manager.cur_id_text = 6;
		message_manager.SendMessage_text(false,this);
		// Step 15 shows text 6 and then the manager's fail message.
		message_manager.SendMessage_text_fail();
		}
		if(cur_step == 16){
		scr_Simple_Movement_AI.isPatrol = false;
		message_manager.cur_id_text = 0;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 17){

		// The dealer is teleported to way point 3 and patrols from 13 to 14, stopping at the last
		// point; Update waits for that stop.
		scr_Simple_Movement_AI.transform.position = ai_way_points[3].position;
		scr_Simple_Movement_AI.transform.rotation = ai_way_points[3].rotation;
		scr_Simple_Movement_AI.patrol_point[0] = ai_way_points[13];
		scr_Simple_Movement_AI.patrol_point[1] = ai_way_points[14];
		scr_Simple_Movement_AI.id_patrol = 0;
		scr_Simple_Movement_AI.isPatrol_last_stop = true;
		scr_Simple_Movement_AI.isPatrol = true;
		scr_Simple_Movement_AI.Move_transition(ai_way_points[13]);
		scr_Simple_Movement_AI.target_look = scr_IK_Manager.transform;
		scr_Simple_Movement_AI.stopping_distance = 0.35f;
		message_manager.Hide_Message();
		}
		if(cur_step == 18){
		if(!red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(true);
		red_arrow.Pos_target = car_stock.gameObject;
		// The dealer drops the object, it is added to the car stock, and it is reparented under
		// this object so Finish's Destroy removes it with the tutorial.
		scr_IK_Manager_AI.Drop_obj(false);
		panel_palce_in_car.SetActive(true);
		car_stock.Add_Obj(steal_obj_dealer);
		steal_obj_dealer.transform.parent = transform;
		message_manager.cur_id_text = 7;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 19){
		if(red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(false);
		message_manager.Hide_Message();
		message_manager.cur_id_text = 8;
		message_manager.SendMessage_text(false,this,0,true);
		camera_manager.Start_Lerp_Camera(2);
		// The player is placed at way point 16, then the player and the dealer are turned to face
		// each other for the camera 2 shot.
		scr_IK_Manager.transform.position = ai_way_points[16].position;
		scr_IK_Manager.transform.rotation = ai_way_points[16].rotation;
		LookAt_Rotation.Rotation(scr_IK_Manager.transform,scr_Simple_Movement_AI.transform);
		LookAt_Rotation.Rotation(scr_Simple_Movement_AI.transform,scr_IK_Manager.transform);
		scr_Simple_Movement_AI.patrol_point[0] = ai_way_points[13];
		scr_Simple_Movement_AI.patrol_point[1] = ai_way_points[15];
		scr_Simple_Movement_AI.id_patrol = 0;
		scr_Simple_Movement_AI.isPatrol_last_stop = true;
		scr_Simple_Movement_AI.isPatrol = true;
		scr_Simple_Movement_AI.Move_transition(ai_way_points[13]);
		ai_way_points[17].gameObject.SetActive(true);
		}
		if(cur_step == 20){
		if(red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(false);
		message_manager.cur_id_text = 6;
		message_manager.SendMessage_text(false,this);
		if(isTest){
			// Test mode forces the count to 6, so the next Update jumps to step 22.
			car_stock.Count = 6;
		}
		}
		if(cur_step == 21){
		if(!red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(true);
		message_manager.cur_id_text = 7;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 22){
		if(!red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(true);
		red_arrow.Pos_target = car_Rigidbody.gameObject;
		// The house warp is switched off once the car is full, and the arrow points back to the
		// car.
		warp_house.gameObject.SetActive(false);
		arrow_LookAt.gameObject.SetActive(false);
		message_manager.cur_id_text = 1;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 23){
		if(red_arrow.gameObject.activeSelf)
			red_arrow.gameObject.SetActive(false);
		// Way point 18 is the drop-off; step 25 removes it from the radar and parks the car on it.
		ai_way_points[18].gameObject.SetActive(true);
		arrow_LookAt.gameObject.SetActive(true);
		arrow_LookAt.Target = ai_way_points[18];
		message_manager.cur_id_text = 12;
		message_manager.SendMessage_text(false,this);
		}
		if(cur_step == 25){
		// Step 25 parks the car and returns the dealer from the driving animation state to the
		// ground at way point 19. Car_sit_AI is turned off while paused_steps runs the closing
		// talk.
		car_stock.text_count.transform.parent.gameObject.SetActive(false);
		ai_way_points[18].GetComponent<Radar_target>().Add_Remove_Target(false);
		arrow_LookAt.gameObject.SetActive(false);
		scr_UI_element.anim_image_warp.Play("Location_very_long_disable");
		StartCoroutine(paused_steps());

		car_Rigidbody.position = ai_way_points[18].position;
		car_Rigidbody.rotation = ai_way_points[18].rotation;
		scr_Simple_Movement_AI.anim.Play("Grounded");
		scr_Simple_Movement_AI.anim.SetBool("DriveCar",false);
		scr_Simple_Movement_AI.anim.SetFloat("CarStatus",0);
		scr_Simple_Movement_AI.Move_transition();
		scr_Simple_Movement_AI.transform.parent = transform;
		scr_Simple_Movement_AI.transform.position = ai_way_points[19].position;
		scr_Simple_Movement_AI.transform.rotation = ai_way_points[19].rotation;
		scr_Simple_Movement_AI.GetComponent<Car_sit_AI>().enabled = false;
		message_manager.Hide_Message();
		}
		#endregion
	}
	/// <summary>
	/// Maps event names to steps, matching the strings exactly; unknown names do nothing.
	/// "Dealer_sit_to_car" changes no step: it hands the dealer to Car_sit_AI on the car's right
	/// side and turns off his own movement.
	/// </summary>
	public void Take_message(string id_name)
	{
		if(id_name == "Dealer_out")
			Steps(1);
		if(id_name == "Dealer_sit_to_car"){
			scr_Simple_Movement_AI.GetComponent<Car_sit_AI>().enabled = true;
			scr_Simple_Movement_AI.GetComponent<Rigidbody>().isKinematic = true;
			scr_Simple_Movement_AI.SendMessage("Sit_transition_right",scr_UI_element.player_vehicles[1].GetComponent<CarComponents>());
			scr_Simple_Movement_AI.enabled = false;
			}
		if(id_name == "Com_at_house")
			Steps(5);
		if(id_name == "Dealer_at_door")
			Steps(10);
		if(id_name == "Dealer_exit")
			Steps(16);
		if(id_name == "Car_finish")
			Steps(24);
	}

	Transform path_from_car1;
	Transform path_from_car2;

	/// <summary>
	/// Acts on the step that is current when the coroutine starts; it does something only for steps
	/// 6 and 25.
	/// </summary>
	IEnumerator paused_steps()
	{
		if(cur_step == 6){
		yield return new WaitForSeconds(2f);
		scr_Simple_Movement_AI.anim.SetFloat("Forward",0);
		scr_Simple_Movement_AI.SendMessage("Out_Transition");
		CarComponents car_components = car_Rigidbody.GetComponent<CarComponents>();
		Vector3 PFL,PFR,PL,PR,PTarget;
		PFL = car_components.path_points[0].position;
		PFR = car_components.path_points[1].position;
		PL = car_components.path_points[3].position;
		PR = car_components.path_points[2].position;
		PTarget = ai_way_points[3].position;

		// Index 1 is compared with index 2 for closeness to way point 3. The nearer one becomes
		// the first stop, and its neighbour (0 or 3) becomes a second stop only if it is nearer
		// still. Example with squared distances p1=4, p2=9, p0=1: the path is 1, then 0; with
		// p0=16 it is 1 only.
		if((PFR - PTarget).sqrMagnitude < (PR - PTarget).sqrMagnitude)
		{	
			path_from_car1 = car_components.path_points[1];
			if((PFR - PTarget).sqrMagnitude > (PFL - PTarget).sqrMagnitude)
				path_from_car2 = car_components.path_points[0];
		}
		else
		{
			path_from_car1 = car_components.path_points[2];
			if((PR - PTarget).sqrMagnitude > (PL - PTarget).sqrMagnitude)
				path_from_car2 = car_components.path_points[3];
		}
		yield return new WaitForSeconds(2f);
		// After another 2 s the dealer is re-enabled, walking to the first point at speed 1.5, and
		// step 7 takes over.
		scr_Simple_Movement_AI.transform.SetParent(transform);
		scr_Simple_Movement_AI.enabled = true;
		scr_Simple_Movement_AI.target_move = path_from_car1;
		scr_Simple_Movement_AI.isMove = true;
		scr_Simple_Movement_AI.m_MoveSpeedMultiplier = 1.5f;
		Steps(7);
		}
		if(cur_step == 25){
		// Timeline: 1 s, player leaves the car; 2 s, camera 3 and text 9; three messages 6.5 s
		// apart; then Finish, about 22.5 s in all.
		yield return new WaitForSeconds(1f);
		Camera.main.GetComponent<GameControl>().GetOutVehicle();
		yield return new WaitForSeconds(2f);
		camera_manager.Start_Lerp_Camera(3);
		message_manager.cur_id_text = 9;
		LookAt_Rotation.Rotation(scr_IK_Manager.transform,scr_Simple_Movement_AI.transform);
		LookAt_Rotation.Rotation(scr_Simple_Movement_AI.transform,scr_IK_Manager.transform);
		message_manager.SendMessage_text(false,this,0,true);
		yield return new WaitForSeconds(6.5f);
		LookAt_Rotation.Rotation(scr_IK_Manager.transform,scr_Simple_Movement_AI.transform);
		LookAt_Rotation.Rotation(scr_Simple_Movement_AI.transform,scr_IK_Manager.transform);
		message_manager.SendMessage_text(false,this,0,true);
		yield return new WaitForSeconds(6.5f);
		message_manager.SendMessage_text(false,this,0,true);
		yield return new WaitForSeconds(6.5f);
		camera_manager.Stop_Lerp_Camera(3);
		Finish();
		}
	}

	#region Only for Test
	[Header("--- Only for Test ---")]
	public bool isTest;
	#endregion
	#region Save the program
	public void Finish()
	{
		// Reads the saved money and writes it back plus `money`, then reloads the player's clothes
		// and reopens the warps.
		scr_UI_element.SendMessage("Take_message_phone_work","03045");
		scr_UI_element.Congratulation(3,money,0);
		PlayerPrefs.SetInt("player_money",PlayerPrefs.GetInt("player_money") + money);
		scr_UI_element.player.GetComponent<Player_body>().Load_Clothes();

		scr_IK_Manager.Active_Mission(false);
		scr_UI_element.isMission = false;
		scr_UI_element.Enable_Warps(true);
		// The counter panel is reparented under this object, so the Destroy below removes it too.
		car_stock.text_count.transform.parent.parent = transform;
		// The removal count is read once from `collection[0].obj.Length` before the loop starts.
		for (int i = 0, d = car_stock.collection[0].obj.Length; i < d ; i++)
			car_stock.Remove_Obj();
		car_Rigidbody.GetComponent<CarComponents>().handleTrigger_right.gameObject.SetActive(true);

		// The spawned house and this tutorial object are destroyed last, after all shared state
		// has been restored.
		Destroy(warp_house.temp);
		Destroy(gameObject);
	}
	#endregion
}
