using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;
using Type = Ray_trigger_breaking_lock.Breack_type;

namespace Host
{
	// The thief job: the dealer's room (Prefabs/Rooms/Dealer, Load_Steal_mission), the tutorial burglary
	// (Prefabs/Missions/Tuttorial_steal), the burglary (Prefabs/Missions/Mission_stealing) and the houses' insides
	// (Prefabs/Rooms_Stealing/<name>); the car's trunk the loot goes into. Mission prefabs hold world positions.
	public static class Thief_job
	{
		const int layer_pick = 12, layer_zone = 2;
		public static readonly Vector3 tutorial_house = new Vector3(90, 0, 40);
		public static readonly Vector3[] houses = { new Vector3(100, 0, 80), new Vector3(130, 0, 80) };
		static readonly Vector3 order_point = new Vector3(70, 0, 80), exit_point = new Vector3(60, 0, 36);

		/// <summary>What the job needs of the city: the car's trunk and side points, the player's head tracking; the prefabs.</summary>
		public static void Build(GameObject player, GameObject car)
		{
			Resources.Register("Prefabs/Missions/Tuttorial_steal", Tutorial);
			Resources.Register("Prefabs/Missions/Mission_stealing", Mission);
			Resources.Register("Prefabs/Rooms_Stealing/House_tutorial", () => House("House_tutorial", 5, "Wall_door_trigger_tuttorial"));
			for (int i = 0; i < houses.Length; i++) { string name = "House_" + i; Resources.Register("Prefabs/Rooms_Stealing/" + name, () => House(name, 3, "Wall_door_trigger")); }
			player.AddComponent<Head_track>();
			car.tag = "Vehicle";
			var trunk = Obj("Trunk", car, "Stock");
			trunk.layer = layer_pick;
			trunk.transform.localPosition = new Vector3(0, 0.6f, -2.6f);
			trunk.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.8f, 0.4f);
			var stock = trunk.AddComponent<Obj_stock>();
			stock.type = Type_pick_Obj.Steal;
			stock.isPickable = false;
			stock.Stock_obj = Enumerable.Range(0, 6).Select(i => { var slot = Obj("Slot_" + i, trunk); slot.SetActive(false); return slot.transform; }).ToArray();
			stock.collection = new[] { new Obj_stock.Obj_collection { name = "Steal", type = Type_pick_Obj.Steal, obj = new Transform[6] } };
			// front left, front right, back right, back left, the left and the right door
			car.GetComponent<CarComponents>().path_points = new[] { (-1.2f, 2.6f), (1.2f, 2.6f), (1.2f, -2.6f), (-1.2f, -2.6f), (-1.3f, 0.5f), (1.3f, 0.5f) }
				.Select((p, i) => Buildings.Point(car, "Path_point_" + i, new Vector3(p.Item1, 0, p.Item2), 0)).ToArray();
		}

		/// <summary>The dealer's entrance: where the car waits (Vehicle_pos, read by Load_Steal_mission).</summary>
		public static void Entrance(Warp_Room entrance) => Buildings.Point(entrance.gameObject, "Vehicle_pos", new Vector3(6, 0, 0), 0);

		/// <summary>The dealer's room: the dealer, the job's HUD panel, the mission pointer, the door of the first lesson,
		/// the alarm panel of the level-2 lesson.</summary>
		public static GameObject Dealer()
		{
			var room = Buildings.Room("Dealer");
			var load = room.AddComponent<Load_Steal_mission>();
			load.name_mission_prefab = "Mission_stealing";
			load.scr_Warp_Room = room.transform.Find("WarpPoint").GetComponent<Warp_Room>();

			var dealer = Person("Dealer", room, new Vector3(0, 0, 4), Random_Human.Human_type.friend);
			dealer.tag = "Dealer";
			dealer.transform.localRotation = Quaternion.Euler(0, 180, 0);
			dealer.AddComponent<Head_track>();
			var walk = dealer.AddComponent<Simple_Movement_AI>();
			walk.enabled = false;
			walk.patrol_point = new[] { Buildings.Point(room, "Dealer_point_0", new Vector3(-2, 0, 4), 90), Buildings.Point(room, "Dealer_point_1", new Vector3(2, 0, 4), 270) };
			dealer.AddComponent<Car_sit_AI>().enabled = false;
			load.dealer = dealer.GetComponent<Animator>();

			// the HUD panel the job's scripts share: the action button, the alarm timer, the loot count, the money, the noise bar
			var panel = Ui("Panel_steal", room, false);
			load.panel_UI = panel.transform;
			load._button_action_stealing = Add<Button>("Button_action", panel);
			load._button_action_stealing.gameObject.SetActive(false);
			load._text_message = Text("text_timer", panel);
			load._text_message.gameObject.AddComponent<Animator>();
			Text("text_add_time", Ui("Add_time", load._text_message.gameObject)).gameObject.AddComponent<Animator>();
			load.text_amount = Text("text_amount", Ui("Amount_panel", panel, false));
			load.text_money = Text("text_money", Ui("Money_panel", panel, false));
			load.anim_add_money = Text("text_add_money", panel).gameObject.AddComponent<Animator>();
			load.anim_add_money.gameObject.SetActive(false);
			load._noise_line = Add<Image>("image_noise", Ui("Noise_panel", panel, false));

			load.pointer_mission = Buildings.Marker("Pointer_mission", room, new Vector3(0, 0, 2), "Player", room, "Take_message", "Start_mission").gameObject;
			load.head_ray_trigger_door = Obj("Tutorial_door", room);
			load.head_ray_trigger_door.SetActive(false);
			var door = Volume("Ray_trigger", load.head_ray_trigger_door, new Vector3(4, 0, 0), Type.b_lock);
			door.button_action = load._button_action_stealing;
			door.rigidbody_door = Door(load.head_ray_trigger_door, new Vector3(4, 0, 1.5f));
			load.tutorial_dor = door.gameObject;

			var lesson = Obj("Signalling_tutorial", room);
			var alarm = Volume("Ray_trigger_signalling", lesson, new Vector3(-4, 0, 0), Type.b_code);
			alarm.button_action = load._button_action_stealing;
			alarm.timer_signalling.text_timer = load._text_message;
			alarm.timer_signalling.text_add_time = load._text_message.transform.GetChild(0).GetChild(0).GetComponent<Text>();
			alarm.timer_signalling.anim_add_time = alarm.timer_signalling.text_add_time.GetComponent<Animator>();
			alarm.gameObject.SetActive(false);
			load.tuttorial_signalling = alarm.gameObject;
			var code = lesson.AddComponent<Tuttorial_signalling_code>();
			code.enabled = false;
			code.ray_trigger = alarm;
			code.message_manager = Messages("Alarm_tut_", 7);
			code.message_manager.test_message_text = new string[7];	// its failure (text 6) is shown by SendMessage_text_fail, which counts these
			load.scr_Tuttorial_signalling_code = code;

			load.camera_manager.cameras = new[] { Camera_at(Buildings.Point(room, "Camera_dealer", new Vector3(0, 1.6f, 1.5f), 0)) };
			load.message_manager = Messages("Dealer_message_", 7, 1, 2, 3, 4);
			return room;
		}

		// the first burglary with the dealer: his way from the shop to the car, the house and back, the cameras of the talks
		static GameObject Tutorial()
		{
			var root = Obj("Tuttorial_steal");
			// the burglary's script, never started: it takes the loader and hands the job's panel to the house's scripts
			root.AddComponent<Mission_stealing>().isTuttorial = true;
			var tut = root.AddComponent<Tuttorial_steal>();
			tut.money = 100;
			// the dealer's way: out of the shop, the car's right door (at Vehicle_pos), where the car stops, the house's door, inside
			// (4-11: his way to the lock and the loot, the player's place, the way out), by the car (12-16), a marker, the end (18, 19)
			Vector3 inside = tutorial_house + Vector3.up * 1000;
			var w = new (Vector3 at, float yaw)[]
			{
				(new Vector3(62, 0, 36), 180), (new Vector3(67.3f, 0, 40.5f), 0), (new Vector3(86, 0, 34), 90), (tutorial_house + new Vector3(-1, 0, -2), 0),
				(inside + new Vector3(0, 0, -2), 0), (inside + new Vector3(-2.5f, 0, 1), 0), (inside + new Vector3(0, 0, 5), 0), (inside + new Vector3(1.5f, 0, 0), 0),
				(inside + new Vector3(0, 0, 8), 0), (inside + new Vector3(2, 0, 8), 270), (inside + new Vector3(-2, 0, 8), 90), (inside + new Vector3(0, 0, -3), 180),
				(new Vector3(84, 0, 36), 0), (new Vector3(88, 0, 36), 180), (new Vector3(85.5f, 0, 33.5f), 270), (new Vector3(86, 0, 35), 270),
				(new Vector3(84, 0, 32.5f), 0), (inside + new Vector3(0, 0, 6), 0), (new Vector3(64, 0, 44), 0), (new Vector3(62, 0, 43), 90),
			};
			tut.ai_way_points = w.Select((p, i) => Buildings.Point(root, "Way_point_" + i, p.at, p.yaw)).ToArray();
			Way_marker(tut, 1, "Dealer", "Dealer_sit_to_car");
			City_scene.Radar(Way_marker(tut, 2, "Vehicle", "Com_at_house").gameObject, 4);
			Way_marker(tut, 5, "Dealer", "Dealer_at_door");
			Way_marker(tut, 11, "Player", "Dealer_exit").gameObject.SetActive(false);
			City_scene.Radar(Way_marker(tut, 18, "Vehicle", "Car_finish").gameObject, 4);
			tut.ai_way_points[18].gameObject.SetActive(false);
			tut.ai_way_points[17].gameObject.SetActive(false);

			tut.warp_house = House_door(root, "House_tutorial", tutorial_house, 0);
			tut.warp_house.gameObject.SetActive(false);
			tut.home_clamp_collider = Obj("Home_clamp_collider", root).transform;
			tut.steal_obj_dealer = Loot("Loot_dealer", root, Vector3.zero);
			tut.steal_obj_dealer.SetActive(false);
			tut.red_arrow = Obj("Red_arrow", root).AddComponent<Look_at>();
			tut.red_arrow.Height_offset = 3;
			tut.red_arrow.gameObject.SetActive(false);
			tut.cameras_steal_shop = Obj("Cameras_steal_shop", root).transform;
			tut.out_shop = Obj("Out_shop", root).transform;
			tut.camera_manager.cameras = new[]
			{
				Camera_at(Buildings.Point(tut.cameras_steal_shop.gameObject, "Camera_dealer", new Vector3(0, 1.6f, 1.5f), 0)),
				Camera_at(Buildings.Point(tut.out_shop.gameObject, "Camera_street", new Vector3(4, 3, -8), 20)),
				Camera_at(Buildings.Point(root, "Camera_trunk", new Vector3(80, 2, 30), 45)),
				Camera_at(Buildings.Point(root, "Camera_dealer_final", new Vector3(58, 2, 46), 135)),
			};
			tut.message_manager = Messages("Steal_tut_", 14, 0, 9, 10, 11, 12);
			return root;
		}

		// the burglary: the houses' doors, the cops held for the alarm, the buyer's point and the way out at the dealer's
		static GameObject Mission()
		{
			var root = Obj("Mission_stealing");
			var mission = root.AddComponent<Mission_stealing>();
			mission.warps = houses.Select((p, i) => House_door(root, "House_" + i, p, i)).ToArray();
			foreach (var warp in mission.warps) City_scene.Radar(warp.gameObject, 4);
			mission.cops = Enumerable.Range(0, 2).Select(i =>
			{
				var cop = Person("Cop_" + i, root, new Vector3(0, -100, 0), Random_Human.Human_type.police);
				Police.Cop(cop);
				return cop.transform;
			}).ToArray();
			mission.pointer_order = Buildings.Marker("Pointer_order", root, order_point, "Vehicle", root, "Take_message", "Car_stop").gameObject;
			mission.pointer_order.GetComponent<Pointer>().isDontDeactive = true;
			mission.pointer_order.SetActive(false);
			mission.pointer_exit = Buildings.Marker("Pointer_exit", root, exit_point, "Player", root, "Take_message", "Exit_mission").gameObject;
			mission.pointer_exit.SetActive(false);
			mission.timer_cop.key_localize_text_timer = "Time";
			mission.localization_manager.translates = new[] { Module("Money") };
			mission.message_manager = Messages("Steal_message_", 4);
			mission.material_safe = new Material { name = "safe_glow" };
			mission.colors_material_safe = new[] { new Color(1, 1, 1, 0.2f), new Color(1, 1, 1, 0.9f) };
			return root;
		}

		// a house's inside, loaded 1000 up from its door: the way out, the owner and the noise zones, the door lock
		// (with the zone that takes the button back), the alarm panel, the safe, the loot
		static GameObject House(string name, int loot, string door_name)
		{
			var root = Obj(name);
			var exit = Obj("WarpPoint", root);
			exit.transform.localPosition = new Vector3(0, 0, -4);
			exit.AddComponent<BoxCollider>().isTrigger = true;
			Buildings.Circle(exit);
			exit.AddComponent<Warp_Room_stealing>();

			var noise = root.AddComponent<Steal_noise>();
			noise.anim_victim = Person("Owner", root, new Vector3(4, 0, 10), Random_Human.Human_type.pedestrian).GetComponent<Animator>();
			noise.anim_victim.GetComponent<Random_Human>().isRand_Headdress = false;
			noise.pos_victim = Buildings.Point(root, "Pos_victim", new Vector3(3, 0, 10), 180);
			noise.triggers = new[] { Noise_zone(root, "Hall", new Vector3(0, 0, -2), -1), Noise_zone(root, "Loud_floor", new Vector3(-4, 0, 6), 1) };

			var wall = Obj(door_name, root);
			wall.transform.localPosition = new Vector3(0, 0, 2);
			var door = Volume("Ray_trigger", wall, Vector3.zero, Type.b_lock);
			door.rigidbody_door = Door(wall, new Vector3(0, 0, 1.2f));
			wall.layer = layer_zone;
			var zone = wall.AddComponent<BoxCollider>();
			zone.size = new Vector3(4, 3, 4);
			zone.isTrigger = true;
			var away = wall.AddComponent<On_trigger_door>();
			away.reaction_tag = "Player";
			away.message_taker = door.gameObject;
			away.name_message_taker = "Send_Messages";

			var alarm = Volume("Signalling", root, new Vector3(-4, 0, 0), Type.b_code);
			alarm.message_taker_steal_noice = root;
			door.message_taker = alarm.gameObject;
			noise.signalling = alarm.gameObject;
			Volume("Safe", root, new Vector3(5, 0, 8), Type.b_safe_code);
			for (int i = 0; i < loot; i++) Loot("Loot_" + i, root, new Vector3(2 * i - 4, 0.4f, 7));
			return root;
		}

		static Warp_Room_stealing House_door(GameObject parent, string name, Vector3 position, int id)
		{
			var door = Obj("Door_" + name, parent);
			door.transform.position = position;
			Buildings.Circle(door);
			door.AddComponent<BoxCollider>().isTrigger = true;
			var warp = door.AddComponent<Warp_Room_stealing>();
			warp.WarpName = name;
			warp.isWarp = true;
			warp.id_warp = id;
			warp.cop_points = new[] { Buildings.Point(door, "Cop_point_0", new Vector3(-3, 0, -4), 0), Buildings.Point(door, "Cop_point_1", new Vector3(3, 0, -4), 0) };
			return warp;
		}

		/// <summary>A lock volume: in a house its action button and alarm timer text come from the job's panel (Mission_stealing).</summary>
		static Ray_trigger_breaking_lock Volume(string name, GameObject parent, Vector3 position, Type type)
		{
			var go = Obj(name, parent);
			go.transform.localPosition = position;
			go.transform.localScale = new Vector3(2, 2, 2);
			var volume = go.AddComponent<Ray_trigger_breaking_lock>();
			volume.break_type = type;
			volume.mask = 1;
			volume.refresh_time = 0.2f;
			volume.meshRenderer = go.AddComponent<MeshRenderer>();
			volume.timer_signalling.key_localize_text_timer = "Time";
			if (type == Type.b_code)
			{
				volume.signalling_material = new Material { name = "alarm_lamp" };
				volume.aSource = go.AddComponent<AudioSource>();
				volume.clips = new[] { Resources.Load<AudioClip>("Sounds/alarm"), Resources.Load<AudioClip>("Sounds/alarm_time_added") };
			}
			return volume;
		}

		static Rigidbody Door(GameObject parent, Vector3 position)
		{
			var door = Obj("Door", parent);
			door.transform.localPosition = position;
			var body = door.AddComponent<Rigidbody>();
			body.isKinematic = true;
			return body;
		}

		static GameObject Loot(string name, GameObject parent, Vector3 position)
		{
			var loot = Obj(name, parent, "Pick_up");
			loot.layer = layer_pick;
			loot.transform.localPosition = position;
			loot.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			loot.AddComponent<Rigidbody>().isKinematic = true;
			loot.AddComponent<Pick_up_object>().type = Type_pick_Obj.Steal;
			Obj("IK_GOAL_LH", loot).transform.localPosition = new Vector3(-0.25f, 0, 0);
			Obj("IK_GOAL_RH", loot).transform.localPosition = new Vector3(0.25f, 0, 0);
			return loot;
		}

		// a zone of the house the owner hears the thief in: it sets the noise meter (Steal_noise.Take_Message)
		static GameObject Noise_zone(GameObject house, string name, Vector3 position, float id)
		{
			var zone = Buildings.Marker(name, house, position, "Player", house, "Take_Message", "");
			zone.gameObject.layer = layer_zone;
			zone.mode = types_message.m_float;
			zone.float_message = id;
			zone.isDontDeactive = true;
			return zone.gameObject;
		}

		static Pointer Way_marker(Tuttorial_steal tut, int id, string tag, string message)
		{
			var marker = tut.ai_way_points[id].gameObject;
			marker.AddComponent<BoxCollider>().isTrigger = true;
			var pointer = marker.AddComponent<Pointer>();
			pointer.reaction_tags = new[] { tag };
			pointer.object_taker = tut.gameObject;
			pointer.name_taker = "Take_message";
			pointer.mode = types_message.m_string;
			pointer.text_message = message;
			return pointer;
		}

		static GameObject Person(string name, GameObject parent, Vector3 position, Random_Human.Human_type type)
		{
			var person = Living_city.Human(name, position, type, true);
			person.transform.SetParent(parent.transform, false);
			return person;
		}

		static Cameras Camera_at(Transform point) => new Cameras { transforms = new[] { point }, speed_camera = 2, close_dist = 0.1f };

		// the texts key0..key<count-1>; the talks are shown at the bottom by the talker's picture
		static Mission_Message Messages(string key, int count, params int[] talks) => new Mission_Message
		{
			key_localize_message_text = Enumerable.Range(0, count).Select(i => key + i).ToArray(),
			message_sources = Enumerable.Range(0, count).Select(i => new Mission_Message.Message_source { sprite_talker = talks.Contains(i) ? Resources.Load<Sprite>("Sprites/talker_dealer") : null }).ToArray(),
			test_message_text = new string[0],
		};
	}
}
