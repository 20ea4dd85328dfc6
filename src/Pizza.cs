/*
 * Runs one timed pizza-delivery mission as a numbered step machine. Start gathers references and
 * calls Steps(0), which spawns a pizza and a client and starts the timer. Each frame, Update
 * checks whether the player is holding something and whether they are seated in a vehicle, and
 * moves between steps. Take_Messages handles the "Scooter_end" and "Player_end" signals. Step 8
 * starts End_delivery and timer expiry starts Fail_delivery; both hand back the progress panel and
 * destroy this mission object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
	
public class Pizza : MonoBehaviour
{
	/// <summary>
	/// Holds one destination's objects: where the scooter stops, where the hand-over happens, and
	/// where the client stands.
	/// </summary>
	[System.Serializable]
	public class Pizza_point
	{
		public GameObject point_scooter;
		public GameObject point_deal;
		public Transform human_pos;
	}
	public Text text_time;
	public Image image_progres;

	private GameControl scr_GameControl;
	private Pool pool;
	private IK_Manager scr_IK_Manager;
	private UI_element scr_UI_element;
	private GameUI scr_GameUI;

	[HideInInspector]public GameObject player;
	[HideInInspector]public Obj_stock scooter_stock;
	public Transform pizza_point;
	[HideInInspector]public GameObject warp_pizzeria_out;
	private Rigidbody rb_scooter;

	public Pizza_point[] pizza_points;

	/// <summary>
	/// Index into pizza_points, picked at random in Change_Taker; cur_step runs from 0 to 8.
	/// </summary>
	private int id_taker = 0;
	private int cur_step = 0;
	/// <summary>
	/// Base reward; End_delivery adds half the remaining time to it.
	/// </summary>
	private int add_money = 40;

	private float timer = 0;
	private bool scooter_stop = false;
	private bool isTutorial = false;
	/// <summary>
	/// Set at step 4, so a later fall back to step 3 shows the fail text.
	/// </summary>
	private bool isSitdowned_vehicle = false;
	/// <summary>
	/// Fail_delivery clears this, so the braking in step 4 stops the scooter without dismounting or
	/// moving to step 5.
	/// </summary>
	private bool isExit_when_stop = true;

	[HideInInspector]public GameObject temp_pizza;

	private Look_at arrow_one;
	private Animator client;
	public Transform fail_point;

	[SerializeField]private Timer_manager timer_manager;

	public Mission_Message message_manager;

	void Start ()
	{
		// Start must fill pizza_point, scooter_stock and timer_manager before Steps(0), which
		// places the pizza and measures distance from the stock.
		scr_GameControl = Camera.main.GetComponent<GameControl> ();
		pool = Camera.main.GetComponent<Pool> ();
		scr_UI_element = Camera.main.GetComponent<UI_element> ();
		scr_GameUI = Camera.main.GetComponent<GameUI>();

		pizza_point = scr_UI_element.temp_room.GetComponent<Pizzeria> ().pizza_point;
		warp_pizzeria_out = scr_UI_element.temp_room.GetComponent<Pizzeria> ().pointers [2].gameObject;
		// The stock sits two levels under the first player vehicle; its Count > 0 is read as
		// "pizza loaded on the scooter".
		scooter_stock = scr_UI_element.player_vehicles [0].transform.GetChild (0).GetChild (0).GetComponent<Obj_stock> ();
		rb_scooter = scr_UI_element.player_vehicles [0].GetComponent<Rigidbody> ();

		player = scr_UI_element.player;
		scr_IK_Manager = player.GetComponent<IK_Manager> ();
		scr_IK_Manager.Active_Mission (true);
		scr_UI_element.Enable_Warps (false);
		scr_UI_element.warps[0].gameObject.SetActive (true);

		// The progress panel is the image's grandparent; it moves under the money HUD and is
		// reparented back here before Destroy.
		image_progres.transform.parent.parent.SetParent (scr_UI_element.text_player_money.transform.parent);
		image_progres.transform.parent.parent.localScale = new Vector3 (1f, 1f, 1f);
		image_progres.transform.parent.parent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-145.0861f, -53.97824f);
		image_progres.transform.parent.parent.gameObject.SetActive (true);
		image_progres.transform.parent.parent.GetComponent<Animator> ().Play ("Message_Enable");

		// Replaces any serialized instance with a fresh one; Change_Taker starts it during
		// Steps(0).
		timer_manager = new Timer_manager ();
		timer_manager.Initialize (image_progres, text_time);

		Steps (0);
	}

	void Update ()
	{
		// Update_timer returning false marks the time as run out.
		if (timer_manager.isStartTimer && !timer_manager.Update_timer ())
		{
			StartCoroutine (Fail_delivery ());
		}

		// Steps 1 and 2 toggle: picking up the pizza goes to 2, and dropping it returns to 1,
		// which checks whether it landed in the stock.
		if (cur_step == 1 && scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Pizza) 
		{ 
			Steps (2);
		}
		if (cur_step == 2 && !scr_IK_Manager.is_Pick_Up)
		{
			Steps (1);
		}


		// A parented player is treated as seated in the vehicle: mounting goes 3 to 4, and
		// dismounting goes 4 to 3 unless braking.
		if (cur_step == 3 && player.transform.parent)
		{
			Steps (4);
		}
		if (cur_step == 4)
		{
			if (scooter_stop) 
			{
				// Lerp with Time.deltaTime * 5 bleeds off speed; at 60 fps that is about 8% per
				// frame, until under 0.5 it is snapped to zero.
				rb_scooter.velocity = Vector3.Lerp(rb_scooter.velocity, Vector3.zero, Time.deltaTime * 5f);
				if (rb_scooter.velocity.magnitude <= 0.5f)
				{
					rb_scooter.velocity = Vector3.zero;
					if (isExit_when_stop)
					{
						scr_GameControl.GetOutVehicle ();
					}
					scooter_stop = false;
					if (isExit_when_stop)
					{
						Steps (5);
					}
				}
			}
			else if (!player.transform.parent) 
			{
				Steps (3);
			}
		}


		// Steps 6 and 7 toggle the same way: taking the pizza off the scooter goes to 6, and
		// dropping it goes to 7.
		if (cur_step == 5 && scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Pizza) 
		{ 
			Steps (6);
		}

		if (cur_step == 6 && !scr_IK_Manager.is_Pick_Up)
		{
			Steps (7);
		}
		if (cur_step == 7 && scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Pizza) 
		{ 
			Steps (6);
		}
	}



	/// <summary>
	/// Sets cur_step, then runs that step's side effects. Inner Steps calls change cur_step, so the
	/// branches return after them to avoid running later branches a second time.
	/// </summary>
	public void Steps (int id_step)
	{
		cur_step = id_step;

		if (cur_step == 0)
		{
			Change_Taker ();
			temp_pizza = pool.Instantiate_obj ("Pizza");
			temp_pizza.transform.position = pizza_point.position;
			temp_pizza.transform.rotation = pizza_point.rotation;
			Steps (1);
			return;
		}

		if (cur_step > 0 & cur_step < 8)
		{
			// The text id is cur_step - 2: step 1 gives -1 and step 7 gives 5; step 8 is excluded
			// by the < 8 bound.
			message_manager.cur_id_text = cur_step - 2;
			message_manager.SendMessage_text (false, this, 1, false);
		}

		if (cur_step == 1)
		{
			if(warp_pizzeria_out)
			{
				warp_pizzeria_out.SetActive (false);
			}

			if (!arrow_one) 
			{				
				arrow_one = pool.Instantiate_obj ("Arrow").GetComponent<Look_at> ();
			}
			// A pizza already in the stock skips straight to step 3 and shows the scooter stop
			// point.
			if (scooter_stock.Count > 0) 
			{
				arrow_one.gameObject.SetActive (false);
				pizza_points [id_taker].point_scooter.SetActive (true);
				Steps (3);
				return;
			}
			else
			{
				// An inactive pizza counts as gone, which hides the arrow; otherwise the arrow
				// points at the dropped pizza.
				if (temp_pizza && !temp_pizza.activeSelf)
				{
					temp_pizza = null;
				}
				if (!temp_pizza) 
				{
					arrow_one.gameObject.SetActive (false);
				}
				else
				{
					message_manager.cur_id_text = cur_step - 2;
					message_manager.SendMessage_text_fail ();
					arrow_one.Pos_target = temp_pizza;
					arrow_one.Height_offset = 1f;
					arrow_one.gameObject.SetActive (true);
				}
			}
			
		}
		if (cur_step == 2)
		{
			scooter_stock.Plant_place_active (true);
			if(warp_pizzeria_out)
			{
				warp_pizzeria_out.SetActive (true);
			}
			// The held object becomes the tracked pizza, so later steps follow it.
			temp_pizza = scr_IK_Manager.obj;
			arrow_one.Pos_target = scooter_stock.gameObject;
			arrow_one.Height_offset = 2f;
			arrow_one.gameObject.SetActive (true);
		}
		if (cur_step == 3) 
		{
			scooter_stock.Plant_place_active (false);
			if (isSitdowned_vehicle)
			{
				message_manager.cur_id_text = cur_step - 2;
				message_manager.SendMessage_text_fail ();
			}
			// Targets the stock's grandparent, the vehicle object, raised higher than the stock
			// arrow.
			arrow_one.Pos_target = scooter_stock.transform.parent.parent.gameObject;
			arrow_one.Height_offset = 3f;
			arrow_one.gameObject.SetActive (true);
			// The stock stays untagged while riding; step 5 and Fail_delivery set it back to
			// "Stock".
			scooter_stock.tag = "Untagged";
			scr_IK_Manager.Enable_Button (false);
		}
		if (cur_step == 4)
		{
			arrow_one.gameObject.SetActive (false);
			isSitdowned_vehicle = true;
		}
		if (cur_step == 5) 
		{
			arrow_one.Pos_target = scooter_stock.gameObject;
			arrow_one.Height_offset = 2f;
			arrow_one.gameObject.SetActive (true);
			scooter_stock.tag = "Stock";
			// The radar marker moves from the scooter stop to the hand-over point.
			pizza_points[id_taker].point_scooter.GetComponent<Radar_target>().Add_Remove_Target(false);
			pizza_points[id_taker].point_deal.GetComponent<Radar_target>().Add_Remove_Target(true);
		}
		if (cur_step == 6)
		{
			temp_pizza = scr_IK_Manager.obj;

			// The stock is hidden while the pizza is carried; step 8 or failure shows it again.
			scooter_stock.gameObject.SetActive (false);
			arrow_one.gameObject.SetActive (false);	
			pizza_points [id_taker].point_deal.SetActive (true);
		}

		if (cur_step == 7)
		{
			// If the pizza was dropped, the hand-over point is hidden and the arrow leads back to
			// the pizza.
			if (temp_pizza)
			{				
				message_manager.cur_id_text = cur_step - 2;
				message_manager.SendMessage_text_fail ();
				pizza_points [id_taker].point_deal.SetActive (false);
				arrow_one.Pos_target = temp_pizza;
				arrow_one.Height_offset = 1f;
				arrow_one.gameObject.SetActive (true);
			}
		}
		// Reached only from Take_Messages("Player_end") while holding a pizza; it stops the timer
		// and starts the client's payment animation.
		if (cur_step == 8) 
		{
			timer_manager.isStartTimer = false;
			message_manager.Hide_Message ();
			scr_UI_element.SendMessage ("Take_message_phone_work", "00015");
			image_progres.transform.parent.parent.GetComponent<Animator> ().Play ("Message_Disable");
			pizza_points [id_taker].point_deal.GetComponent<Radar_target>().Add_Remove_Target(false);
			scr_IK_Manager.Enable_Button (false);
			scr_GameUI.enabled = false;
			scr_GameUI.panels.playerControl.SetActive (false);
			client.Play ("Take_money");
			scooter_stock.gameObject.SetActive (true);
			scr_UI_element.isMission = false;
			StartCoroutine (End_delivery ());
		}
	}

	public void Change_Taker ()
	{
		id_taker = Random.Range (0, pizza_points.Length);
		// Time limit = 60 − 8 × level + 0.08 × distance; e.g. level 2 and distance 500 gives 44 +
		// 40 = 84 s.
		float temp_timer = 60f - (PlayerPrefs.GetInt("Pizza_deliverylvl") * 8f);
		timer_manager.StartTimer (true, ((Vector3.Distance (pizza_points [id_taker].point_scooter.transform.position, scooter_stock.transform.position)) * 0.08f) + temp_timer);
		Add_client (true);
	}
	/// <summary>
	/// With true, it spawns a pooled client at human_pos with navigation and AI off and the
	/// rigidbody kinematic; with false, it turns those back on for the current client and
	/// deactivates it.
	/// </summary>
	public void Add_client (bool isActive)
	{
		if (isActive)
		{
			client = pool.Instantiate_obj ("Male_client_1").GetComponent<Animator>();
			client.transform.position = pizza_points [id_taker].human_pos.position;
			client.transform.rotation = pizza_points [id_taker].human_pos.rotation;
		}
		client.GetComponent<NavMeshAgent> ().enabled = !isActive;
		client.GetComponent<AICharacterControl> ().enabled = !isActive;
		client.GetComponent<Rigidbody> ().isKinematic = isActive;
		client.gameObject.SetActive (isActive);
	}

	public void Take_Messages (string temp_name)
	{
		// Braking starts only if the pizza is in the stock, so arriving empty does nothing.
		if (temp_name == "Scooter_end" && scooter_stock.Count > 0)
		{
			scooter_stop = true;
		}
		if (temp_name == "Player_end" && scr_IK_Manager.is_Pick_Up && scr_IK_Manager.type_pick_up == Type_pick_Obj.Pizza) 
		{ 
			
			Steps (8);
		}
	}

	/// <summary>
	/// Shows completion, fades out, then frees the client, the held item and the UI.
	/// </summary>
	IEnumerator End_delivery ()
	{
		message_manager.Hide_Message ();
		image_progres.transform.parent.parent.GetComponent<Animator> ().Play ("Message_Complete");
		yield return new WaitForSeconds (2);
		scr_UI_element.anim_image_warp.Play ("Location_very_long");
		yield return new WaitForSeconds (0.5f);
		client.gameObject.SetActive (false);
		if (scr_IK_Manager.is_Pick_Up)
		{
			scr_IK_Manager.Up_Down ();
		}
		scr_IK_Manager.Enable_Button (false);
		scr_IK_Manager.Active_Mission (false);
		temp_pizza.SetActive (false);
		scr_GameUI.enabled = true;
		scr_UI_element.Enable_Warps (true);
		PlayerPrefs.SetString ("id_complete_aim", "0101");
		// Reward = add_money + half the remaining time; e.g. 30 s left gives 40 + 15 = 55, and the
		// same sum is added to the stored player money.
		scr_UI_element.Congratulation (3, add_money + (int)(timer_manager.time_count / 2), 0);
		PlayerPrefs.SetInt ("player_money", PlayerPrefs.GetInt ("player_money") + add_money + (int)(timer_manager.time_count / 2));
		image_progres.transform.parent.parent.SetParent (transform);
		Destroy (gameObject);
	}

	/// <summary>
	/// Clears any radar targets that are still active, then brakes the scooter without dismounting.
	/// </summary>
	IEnumerator Fail_delivery ()
	{
		message_manager.Hide_Message_fail ();
		image_progres.transform.parent.parent.GetComponent<Animator> ().Play ("Message_Disable");
		if (pizza_points [id_taker].point_scooter.GetComponent<Radar_target> ().isAdded_to_radar)
		{
			pizza_points [id_taker].point_scooter.GetComponent<Radar_target> ().Add_Remove_Target (false);
		}
		if (pizza_points [id_taker].point_deal.GetComponent<Radar_target> ().isAdded_to_radar)
		{
			pizza_points [id_taker].point_deal.GetComponent<Radar_target> ().Add_Remove_Target (false);
		}
		isExit_when_stop = false;
		scooter_stop = true;
		yield return new WaitForSeconds (2);
		scr_UI_element.anim_image_warp.Play ("Location_very_long");
		yield return new WaitForSeconds (0.5f);
		if (warp_pizzeria_out)
		{
			warp_pizzeria_out.SetActive (true);
		}
		if (temp_pizza)
		{
			temp_pizza.SetActive (false);
		}
		// The vehicle camera being on is taken to mean the player is driving; the scooter is then
		// stopped and moved to fail_point before dismounting.
		if (scr_UI_element.GetComponent<VehicleCamera> ().enabled)
		{
			rb_scooter.velocity = Vector3.zero;
			rb_scooter.transform.position = fail_point.position;
			rb_scooter.transform.rotation = fail_point.rotation;
		}
		scr_GameControl.GetOutVehicle ();
		client.gameObject.SetActive (false);
		if (scr_IK_Manager.obj)
		{
			scr_IK_Manager.obj.SetActive (false);
		}
		scr_IK_Manager.Up_Down ();
		scr_IK_Manager.Active_Mission (false);
		scr_GameUI.enabled = true;
		scr_UI_element.Enable_Warps (true);
		if (arrow_one)
		{
			arrow_one.gameObject.SetActive (false);
		}
		// The stock is emptied and restored to its idle, tagged, visible state before Destroy.
		scooter_stock.Remove_Obj ();
		scooter_stock.tag = "Stock";
		scooter_stock.gameObject.SetActive (true);
		scr_UI_element.isMission = false;
		image_progres.transform.parent.parent.SetParent (transform);
		Destroy (gameObject);		
	}


//	EDITOR_FUNCTIONS 
	[ContextMenu ("enable_disable_pizza_points")]
//	EDITOR_FUNCTIONS 
	public void Enable_Disable_Pizza_points () 
	{
		// Editor helper that toggles every point on or off, chosen by the first entry's human_pos
		// visibility.
		if (pizza_points [0].human_pos.gameObject.activeSelf) 
		{
			for (int i = 0; i < pizza_points.Length; i++)
			{
				pizza_points [i].point_scooter.SetActive (false);
				pizza_points [i].point_deal.SetActive (false);
				pizza_points [i].human_pos.gameObject.SetActive (false);
			}
		}
		else
		{
			for (int i = 0; i < pizza_points.Length; i++)
			{
				pizza_points [i].point_scooter.SetActive (true);
				pizza_points [i].point_deal.SetActive (true);
				pizza_points [i].human_pos.gameObject.SetActive (true);
			}
		}
	}
	/// <summary>
	/// Fills point i from child i's children 0, 1 and 2; it needs one child per array entry.
	/// </summary>
	[ContextMenu ("add_points")]
	public void add_points ()
	{
		for (int i = 0; i < pizza_points.Length; i++)
		{
			pizza_points [i].point_scooter = transform.GetChild (i).transform.GetChild (0).gameObject;
			pizza_points [i].point_deal = transform.GetChild (i).transform.GetChild (1).gameObject;
			pizza_points [i].human_pos = transform.GetChild (i).transform.GetChild (2);
		}
	}
}
