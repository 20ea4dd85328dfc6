/*
 * Builds the garbage truck job in code. Build registers the mission prefab factory and creates the
 * trigger that loads it by that name. Arrows registers the arrow prefab and describes its camera
 * pool entry. Mission assembles the root with its Garbage_car in stages: work points, dump, truck,
 * HUD panels and boss messages. Many of Garbage_car's private fields are written by name through
 * Set. Every zone made by Zone lies on layer_parking, which is the layer the parking gauge's mask
 * selects.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The garbage truck job: its trigger in the city and the mission prefab it loads (the truck, the work points,
	// the dump, the HUD panels), and the arrow the camera's pool hands out.
	public static class Garbage_job
	{
		/// <summary>
		/// points fixes both how many work points are built and the length of the work point array.
		/// layer_parking is used by Zone and by the gauge mask; layer_ground is used by the job's
		/// layer_mask.
		/// </summary>
		public const int layer_parking = 13, layer_ground = 8, points = 6;
		public static readonly Vector3 truck_position = new Vector3(80, 0, 0), dump_position = new Vector3(0, 0, 120);

		/// <summary>
		/// Work points lie in a row along x, 30 apart: i=0 gives (100, 0, 50) and i=5 gives (250,
		/// 0, 50).
		/// </summary>
		public static Vector3 Point_position(int i) => new Vector3(100 + 30 * i, 0, 50);

		/// <summary>The job's trigger by the depot, as the city holds it; the mission prefab is registered.</summary>
		public static Load_Garbage_mission Build()
		{
			// Registered under the same name the trigger's name_mission_prefab uses below.
			Resources.Register("Prefabs/Missions/Garbage_mission", Mission);
			var trigger = Obj("Garbage_job_trigger");
			trigger.transform.position = new Vector3(60, 0, -10);
			var box = trigger.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4, 3, 4);
			var load = trigger.AddComponent<Load_Garbage_mission>();
			// Only objects tagged Player set off the job.
			load.reaction_tags = new[] { "Player" };
			load.name_mission_prefab = "Garbage_mission";
			load.message_manager.key_localize_message_text = new[] { "Garbage_demands" };
			// One message source per message key, so the two arrays stay the same length.
			load.message_manager.message_sources = new[] { new Mission_Message.Message_source() };
			return load;
		}

		/// <summary>The camera's pool entry of the arrows shown over a job's target.</summary>
		public static main_pool Arrows()
		{
			Resources.Register("Prefabs/Arrow", () => { var arrow = Obj("Arrow"); arrow.AddComponent<Look_at>(); return arrow; });
			// The Load comes after the Register on the line above, so it finds the factory. The
			// pool holds 3 arrows.
			return new main_pool { inspector_name = "Arrow", names = new[] { "Arrow" }, prefab = Resources.Load<GameObject>("Prefabs/Arrow"), count_in_pool = 3 };
		}

		static GameObject Mission()
		{
			var root = Obj("Garbage_mission");
			var job = root.AddComponent<Garbage_car>();

			// the work points: a container (its garbage, ray points, hand goals) and the truck's parking place beside it
			var take = Obj("Work_points", root);
			for (int i = 0; i < points; i++)
			{
				var point = Obj("Point", take);
				point.transform.position = Point_position(i);
				var container = Obj("Garbage_container", point);
				// The container goes on layer 12, apart from the zones' layer_parking (13) and the
				// ground layer (8).
				container.layer = 12;
				container.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.4f, 1.2f);
				Radar(container, "radar_garbage");
				var pick = container.AddComponent<Pick_up_object>();
				pick.type = Type_pick_Obj.Garbage;
				pick.position = new Vector3(0, 0, 0.9f);
				pick.garbage = Obj("Garbage", container);
				pick.garbage_pack = Obj("Garbage_pack", container);
				// The packed garbage starts hidden next to the loose garbage.
				pick.garbage_pack.SetActive(false);
				Obj("IK_GOAL_LH", container);
				Obj("IK_GOAL_RH", container);
				for (int r = 0; r < 4; r++)
					Obj("Ray_point_" + r, container).transform.localPosition = new Vector3(r % 2 == 0 ? -0.5f : 0.5f, 0.5f, r < 2 ? 0.4f : -0.4f);
				// The truck's parking zone sits 4 to the side of the point, is 4×8 in size, and
				// lies on layer_parking.
				var parking = Zone("Parking", point, new Vector3(4, 0, 0), new Vector3(4, 0.2f, 8));
				Obj("pointer", parking);
				var pointer = parking.AddComponent<Pointer>();
				pointer.reaction_tags = new[] { "Vehicle" };
				pointer.isEnter_Car = true;
				pointer.object_taker = root;
				pointer.name_taker = "Take_Message";
				pointer.mode = types_message.m_int;
				// In m_int mode the pointer sends this work point's index i to the root's
				// Take_Message, which tells the job which point was reached.
				pointer.int_message = i;
				pointer.isDontDeactive = true;
				// The parking zone stays hidden until the job activates it.
				parking.SetActive(false);
			}
			var work_points = new Garbage_car.Garbage_work_point[points];
			// Every element is created so that none of them is null when Set writes the private
			// garbage_work_point array.
			for (int i = 0; i < points; i++) work_points[i] = new Garbage_car.Garbage_work_point();
			Set(job, "garbage_work_point", work_points);
			job.garbage_work_points_take = take.transform;
			// Called only after the work point array and garbage_work_points_take are both in
			// place.
			job.Take_resources();

			// the dump
			job.dump_parking_place = Zone("Dump_parking", root, dump_position, new Vector3(6, 0.2f, 10));
			job.radar_target_parking = Radar(job.dump_parking_place, "radar_dump");
			job.dump_parking_place.SetActive(false);

			// the truck: doors, seats, wheels (the ray points) and the place for the container at its back
			var truck = Obj("Garbage_truck", root, "Vehicle");
			truck.transform.position = truck_position;
			truck.AddComponent<Rigidbody>();
			var body = truck.AddComponent<BoxCollider>();
			body.size = new Vector3(2.5f, 3, 7);
			body.center = new Vector3(0, 1.5f, 0);
			truck.AddComponent<VehicleControl>();
			var parts = truck.AddComponent<CarComponents>();
			parts.handleTrigger = Obj("Handle_trigger", truck).transform;
			parts.handleTrigger.localPosition = new Vector3(-1.6f, 0, 2);
			parts.handleTrigger_right = Obj("Handle_trigger_right", truck).transform;
			parts.handleTrigger_right.localPosition = new Vector3(1.6f, 0, 2);
			parts.sitPoint = Obj("Sit_point", truck).transform;
			parts.sitPoint_right = Obj("Sit_point_right", truck).transform;
			var wheels = Obj("Wheels", truck);
			foreach (string w in new[] { "FR", "FL", "BR", "BL" })
				Obj("Whell_lod_" + w, wheels).transform.localPosition = new Vector3(w[1] == 'R' ? 1.1f : -1.1f, 0.5f, w[0] == 'F' ? 2.2f : -2.2f);
			// A hidden zone 5.5 behind the truck's centre, where the container goes at the back.
			Zone("Parking_place", truck, new Vector3(0, 0.05f, -5.5f), new Vector3(2.4f, 0.2f, 2)).SetActive(false);
			Set(job, "car", truck.transform);
			Set(job, "car_radar_target", Radar(truck, "radar_garbage_truck"));
			// A four-slot array whose entries are all still empty here.
			Set(job, "car_ray_points", new Transform[4]);
			job.car_enter_triggers = new GameObject[2];
			job.car_finish_point = Obj("Car_finish_point", root).transform;
			// Finish points lie 10 ahead of truck_position: the car's at (80, 0, 10) and the
			// player's 3 to its left at (77, 0, 10).
			job.car_finish_point.position = truck_position + new Vector3(0, 0, 10);
			job.player_finish_point = Obj("Player_finish_point", root).transform;
			job.player_finish_point.position = truck_position + new Vector3(-3, 0, 10);
			// The cast turns the int into a LayerMask: 1 << 8 = 256, the ground layer only.
			Set(job, "layer_mask", (LayerMask)(1 << layer_ground));

			// the HUD panels: the timer with money and load, the parking gauge, the failed panel
			var timer = Ui("Panel_timer", root, false);
			job.anim_timer_panel = timer.AddComponent<Animator>();
			var time = new Timer_manager { key_localize_text_timer = "Time", text_timer = Text("text_timer", timer), time_line = Add<Image>("time_line", timer) };
			Set(job, "time_manager", time);
			Set(job, "text_cur_money", Text("text_cur_money", timer));
			Set(job, "image_load", Add<Image>("image_load", timer));
			job.anim_text_add_timer = Text("text_add_timer", timer).gameObject.AddComponent<Animator>();
			job.anim_text_add_money = Text("text_add_money", timer).gameObject.AddComponent<Animator>();
			job.anim_text_add_timer.gameObject.SetActive(false);
			// The "+time" and "+money" pop-up texts start hidden.
			job.anim_text_add_money.gameObject.SetActive(false);

			var gauge = Ui("Panel_parking", root);
			// The gauge mask is 1 << 13 = 8192, which matches the layer Zone gives every parking
			// zone.
			var parking_ui = new Parking { layerMask = 1 << layer_parking, panel_parking = gauge, anim = gauge.AddComponent<Animator>(), text_hold = Text("text_hold", gauge) };
			parking_ui.image_parking = Add<Image>("image_parking", Ui("Parking", gauge));
			parking_ui.image_parking_hold = Add<Image>("image_parking_hold", Ui("Parking_hold", gauge));
			Set(job, "parking", parking_ui);

			var failed = Ui("Panel_exam_failed", root, false);
			job.anim_Exam_failed = failed.AddComponent<Animator>();

			// what the boss says: the briefing, then each step
			var message = new Mission_Message();
			// Seven boss lines, Garbage_message_0 to Garbage_message_6, each with one matching
			// source.
			message.key_localize_message_text = new string[7];
			message.message_sources = new Mission_Message.Message_source[7];
			for (int i = 0; i < 7; i++)
			{
				message.key_localize_message_text[i] = "Garbage_message_" + i;
				message.message_sources[i] = new Mission_Message.Message_source { sprite_talker = Resources.Load<Sprite>("Sprites/talker_boss") };
			}
			// An empty array rather than null.
			message.test_message_text = new string[0];
			Set(job, "message_manager", message);
			job.localization_module = new[] { Module("Money") };
			return root;
		}

		static GameObject Zone(string name, GameObject parent, Vector3 local, Vector3 size)
		{
			var zone = Obj(name, parent);
			// The position is local to the parent: a work point, the root, or the truck.
			zone.transform.localPosition = local;
			zone.layer = layer_parking;
			zone.AddComponent<BoxCollider>().size = size;
			return zone;
		}

		static Radar_target Radar(GameObject target, string sprite)
		{
			var radar = target.AddComponent<Radar_target>();
			// Uses the radar_source already present on the new component and only sets its sprite.
			radar.radar_source.sprite = Resources.Load<Sprite>("Sprites/" + sprite);
			return radar;
		}

		// a private [SerializeField] field, as the scene file holds it
		static void Set(Garbage_car job, string name, object value) =>
			typeof(Garbage_car).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(job, value);
	}
}
