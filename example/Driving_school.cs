/*
 * Builds the driving school in code. Build registers factories for the exam place and the three
 * exam vehicles under Resources paths. Room assembles the licence desk room with its panel,
 * instructor, exam door and markers. Exam_place assembles the exam room with each licence's cones,
 * way points and parking places. The static licences array and the local costs, times, cones and
 * vehicles arrays are all read by the same index i, so each index describes one licence and the
 * arrays must keep the same length and order. The vehicle prefabs that Exam_place loads are the
 * ones Build registers under the same paths.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The driving school: the licence desk room (Driving_School_room) and the exam place (Driving_School_exam)
	// with each licence's vehicle, cones and way points, in the order of the licences A (bike), B (car), C (truck).
	public static class Driving_school
	{
		/// <summary>
		/// The index into this array is the licence index for every parallel array in Room and
		/// Exam_place: 0 is A, 1 is B, 2 is C. Adding a licence means adding an entry to each of
		/// those arrays too.
		/// </summary>
		public static readonly string[] licences = { "A", "B", "C" };
		/// <summary>
		/// Exam parking places are put on this layer, and the parking mask is built from it: 1
		/// &lt;&lt; 10 = 1024, so only colliders on layer 10 count.
		/// </summary>
		public const int parking_layer = 10;

		public static void Build()
		{
			// The path ends in the same name that the exam door's Warp_Room uses as its WarpName.
			Resources.Register("Prefabs/Rooms/Driving_school_exam_place", Exam_place);
			// The bike wraps the city scooter. Car and truck both go through Car, so both get the
			// Wheels points, and apart from their names they are built alike.
			Resources.Register("Prefabs/Vehicles/Exam_bike", () => Vehicle(City_scene.Scooter(Vector3.zero), "Exam_bike"));
			Resources.Register("Prefabs/Vehicles/Exam_car", () => Car("Exam_car"));
			Resources.Register("Prefabs/Vehicles/Exam_truck", () => Car("Exam_truck"));
		}

		public static GameObject Room()
		{
			var room = Buildings.Room("Driving_school");
			var school = room.AddComponent<Driving_School_room>();
			// Expects Buildings.Room to create a child named WarpPoint. If that child is missing,
			// Find returns null and the GetComponent call throws.
			school.scr_Warp_Room = room.transform.Find("WarpPoint").GetComponent<Warp_Room>();

			// the desk panel, moved onto the HUD while open: a row per licence with its cost and requirements
			var panel = Ui("Panel_driving_school", room, false);
			school.ui_panel_driving_school_room = panel.transform;
			// Cost per licence index: A 500, B 1500, C 3000.
			int[] costs = { 500, 1500, 3000 };
			school.licences = new Driving_School_room.Driving_school_licence[licences.Length];
			for (int i = 0; i < licences.Length; i++)
			{
				var row = Ui("Licence_" + licences[i], panel);
				var need = Ui("Requirements", row);
				// id_element_licence_need = Max(i - 1, 0) points each licence at the one before
				// it, and A at itself: A→0, B→0 (A), C→1 (B). need_lvl is the index itself: A 0, B
				// 1, C 2.
				school.licences[i] = new Driving_School_room.Driving_school_licence
				{
					name = "Licence " + licences[i], id_licence = licences[i], text_id_licence = Text("text_id_licence", row),
					sprite_licence = Resources.Load<Sprite>("Sprites/licence_" + licences[i]), icon_licence = Add<Image>("icon_licence", row),
					id_element_licence_need = System.Math.Max(i - 1, 0), need_lvl = i, text_need_id_licence = Text("text_need_id_licence", need),
					text_need_lvl = Text("text_need_lvl", need), icon_need_licence = Add<Image>("icon_need_licence", need),
					cost = costs[i], text_cost = Text("text_cost", Ui("Cost", row)),
				};
			}
			var question = Ui("Question", panel);
			school.text_question = Text("text_question", question);
			school.anim_button_buy = Add<Animator>("Button_buy", panel);
			// The buy button stays hidden until the desk code shows it.
			school.anim_button_buy.gameObject.SetActive(false);
			school.text_buy_button = Text("text_buy_button", school.anim_button_buy.gameObject);
			school.icon_buy_button = Add<Image>("icon_buy_button", school.anim_button_buy.gameObject);
			// The order matters: index 0 is the buy icon and index 1 is the exam icon.
			school.sprites_icon_buy_button = new[] { Resources.Load<Sprite>("Sprites/icon_buy"), Resources.Load<Sprite>("Sprites/icon_exam") };
			// The last two modules carry only a key and no Text, unlike the others, which each
			// name the Text they translate.
			school.localization_manager.translates = new[]
			{
				Module("Driving_school", Text("text_title", panel)), Module("Licence_question", school.text_question),
				Module("Requirements", Text("text_requirements", panel)), Module("Close", Text("Text", Add<Button>("Button_close", panel).gameObject)),
				Module("Exam"), Module("Buy"),
			};

			// the instructor who walks to the exam door, the desk and its way there
			var door = Obj("Warp_exam", room);
			door.transform.localPosition = new Vector3(6, 0, 8);
			// The exam door starts inactive. Its trigger collider and its Warp_Room only take part
			// once it is shown.
			door.SetActive(false);
			door.AddComponent<BoxCollider>().isTrigger = true;
			Buildings.Circle(door);
			var exam_warp = door.AddComponent<Warp_Room>();
			// Matches the name under which Build registers the exam place, so this door leads
			// there.
			exam_warp.WarpName = "Driving_school_exam_place";
			exam_warp.isWarp = true;
			exam_warp.isIgnore_day_light = true;
			school.anim_male = Buildings.Visitor("Instructor", room, new Vector3(0, 0, 6));
			school.anim_male.gameObject.AddComponent<Rigidbody>();
			// The instructor's movement target is the exam door, so it walks toward the door once
			// its AI runs.
			school.anim_male.gameObject.AddComponent<Simple_Movement_AI>().target_move = door.transform;
			school.head_trigger = Obj("Head_trigger", school.anim_male.gameObject).transform;
			school.pos_male = Buildings.Point(room, "Pos_male", new Vector3(1, 0, 6), 30);
			school.camera_place = Buildings.Point(room, "Camera_place", new Vector3(0, 1.6f, 3.5f), 0, 10);
			// A hidden marker that sends "exam_on" to the room through Take_Message when the
			// Player reaches it.
			var exam_on = Buildings.Marker("pointer_exam_on", room, new Vector3(5, 0, 6), "Player", room, "Take_Message", "exam_on").gameObject;
			exam_on.SetActive(false);
			// The order is fixed: index 0 is the desk marker, 1 is the exam door and 2 is the
			// exam_on marker.
			school.pointers = new[] { Buildings.Marker("Pointer_desk", room, new Vector3(0, 0, 4), "Player", room, "Take_Message", "lecences").gameObject, door, exam_on };

			school.anim_workers = new[] { Buildings.Visitor("Worker_0", room, new Vector3(-3, 0, 7)) };
			// Buildings.Visitors returns the seven visitors and also fills visitor_random_points
			// through the out argument.
			school.anim_visitors = Buildings.Visitors(room, 7, out school.visitor_random_points);
			Fill(school, panel);
			return room;
		}

		/// <summary>The exam place: the vehicle's spot, per licence its cones, way points and parking places, the exam panels.</summary>
		public static GameObject Exam_place()
		{
			var room = Buildings.Room("Driving_school_exam_place");
			var exam = room.AddComponent<Driving_School_exam>();
			exam.scr_Warp_Room = room.transform.Find("WarpPoint").GetComponent<Warp_Room>();
			// The spawn point where the licence's vehicle is placed.
			exam.point_vehicle = Buildings.Point(room, "Point_vehicle", new Vector3(0, 0, 5), 0);
			string[] vehicles = { "Exam_bike", "Exam_car", "Exam_truck" };
			// Per licence index: times A 90, B 150, C 180; cones A 3, B 4, C 5. Eight cone objects
			// are created for every licence regardless of these values.
			int[] times = { 90, 150, 180 }, cones = { 3, 4, 5 };
			exam.requirements = new Driving_School_exam.Driving_school_requirements[licences.Length];
			for (int i = 0; i < licences.Length; i++)
			{
				// Licence A gets no parking places; B and C get two each. That count drives the
				// parking loop below.
				var r = exam.requirements[i] = new Driving_School_exam.Driving_school_requirements
				{
					name = licences[i], time = times[i], cones = cones[i], spawn_offset = Vector3.up * 0.5f,
					vehicle_prefab = (GameObject)Resources.Load("Prefabs/Vehicles/" + vehicles[i]),
					go_cones = Obj("Cones_" + licences[i], room), parking_places = new GameObject[i == 0 ? 0 : 2],
				};
				// Each licence's cones stay hidden under their own parent until that licence's
				// exam turns them on.
				r.go_cones.SetActive(false);
				for (int c = 0; c < 8; c++)
				{
					var cone = Obj("Cone_" + c, r.go_cones);
					// The cones alternate sides while moving forward: c=0 is at (-3, 0, 20), c=1
					// at (3, 0, 30), and c=7 at (3, 0, 90).
					cone.transform.localPosition = new Vector3(c % 2 * 6 - 3, 0, 20 + 10 * c);
					cone.AddComponent<BoxCollider>();
					var bump = cone.AddComponent<Driving_Cone>();
					bump.message_taker = room;
					bump.name_taker = "Take_Message";
					// Hitting a cone sends "Bump_cone" to the exam room through Take_Message.
					bump.text_message = "Bump_cone";
				}
				var way = Obj("Way_" + licences[i], room);
				way.SetActive(false);
				// Licence A has 5 way points; B and C have 12. Each point is a marker that the
				// Vehicle tag sets off, sending "next_way_point" to the room.
				r.way_trigger_points = new GameObject[i == 0 ? 5 : 12];
				for (int w = 0; w < r.way_trigger_points.Length; w++)
				{
					// The points zigzag: x alternates -10 and 10, and z = 15 + 12w. So w=2 is at
					// (-10, 0, 39) and w=11 at (10, 0, 147).
					r.way_trigger_points[w] = Buildings.Marker("Way_point_" + w, way, new Vector3(w % 2 * 20 - 10, 0, 15 + 12 * w), "Vehicle", room, "Take_Message", "next_way_point").gameObject;
					// Each point is hidden on its own, as well as through its hidden Way parent.
					r.way_trigger_points[w].SetActive(false);
				}
				for (int p = 0; p < r.parking_places.Length; p++)
				{
					var place = r.parking_places[p] = Obj("Parking_place_" + p, way);
					// Place 0 sits beside way point 2 and place 1 beside way point 11, offset 8 on
					// x and 0.1 down. For example, way point 2 at (-10, 0, 39) gives (-2, -0.1,
					// 39). Index 11 is only read by B and C, which have 12 points.
					place.transform.localPosition = r.way_trigger_points[p == 0 ? 2 : 11].transform.localPosition + new Vector3(8, -0.1f, 0);
					place.layer = parking_layer;
					place.AddComponent<BoxCollider>().size = new Vector3(3, 0.2f, 6);
					place.SetActive(false);
				}
			}

			// the exam panels (moved onto the HUD), the parking gauge, the instructor, the way to the vehicle
			var timer = Ui("Panel_exam", room, false);
			exam.anim_exam_panel = timer.AddComponent<Animator>();
			exam.text_timer = Text("text_timer", timer);
			exam.text_cones = Text("text_cones", timer);
			exam.anim_cones_text = exam.text_cones.gameObject.AddComponent<Animator>();
			var failed = Ui("Panel_exam_failed", room, false);
			exam.anim_exam_failed = failed.AddComponent<Animator>();
			exam.text_fail_no = Text("Text", Add<Button>("Button_exit", failed).gameObject);
			exam.text_fail_yes = Text("Text", Add<Button>("Button_retry", failed).gameObject);
			exam.text_fail_exam = Text("text_fail_exam", failed);
			exam.text_fail_question = Text("text_fail_question", failed);
			exam.text_fail_description = Text("text_fail_description", failed);
			// Reads the private instance field named "parking" by reflection. If that field is
			// renamed, GetField returns null and the GetValue call throws at run time.
			var parking = (Parking)typeof(Driving_School_exam).GetField("parking", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(exam);
			// 1 << 10 = 1024, the same layer the parking places above are put on.
			parking.layerMask = 1 << parking_layer;
			parking.panel_parking = Ui("Panel_parking", room, false);
			parking.image_parking = Add<Image>("image_parking", Ui("Parking", parking.panel_parking));
			parking.image_parking_hold = Add<Image>("image_parking_hold", Ui("Parking_hold", parking.panel_parking));
			parking.text_hold = Text("text_hold", parking.panel_parking);
			parking.anim = parking.panel_parking.AddComponent<Animator>();
			exam.anim_male = Buildings.Visitor("Instructor", room, new Vector3(2, 0, 3));
			exam.sit_pointers = new[] { Obj("Sit_pointer_left", room).transform, Obj("Sit_pointer_right", room).transform };
			exam.arrow_one = Obj("Arrow_vehicle", room).AddComponent<Look_at>();
			// One camera set with two talk points; it moves at speed 2 and counts a point as
			// reached within 0.3.
			exam.camera_manager.cameras = new[] { new Cameras { transforms = new[] { Buildings.Point(room, "Camera_talk_0", new Vector3(3, 1.7f, 5), 200), Buildings.Point(room, "Camera_talk_1", new Vector3(4, 1.7f, 1), 250) },
				speed_camera = 2, close_dist = 0.3f, isMessage_Before = true, isMessage_Talk = true, isBlack_in_Finish = true } };
			// The keys are exam_message_0 to exam_message_4.
			exam.message_manager.key_localize_message_text = Enumerable.Range(0, 5).Select(i => "exam_message_" + i).ToArray();
			// Builds one source per key, so both arrays have five entries, each with the
			// instructor's talker sprite.
			exam.message_manager.message_sources = exam.message_manager.key_localize_message_text.Select(k => new Mission_Message.Message_source { sprite_talker = Resources.Load<Sprite>("Sprites/talker_instructor") }).ToArray();
			exam.localization_manager.translates = new[]
			{
				Module("Exam_fail_cones"), Module("Exam_fail_time"), Module("Exam_failed", exam.text_fail_exam), Module("Exam_retry", exam.text_fail_question),
				Module("Exit", exam.text_fail_no), Module("Retry", exam.text_fail_yes), Module("Cones"), Module("Time"),
			};
			return room;
		}

		static GameObject Vehicle(GameObject vehicle, string name)
		{
			// The "Vehicle" tag is the one the way point markers react to.
			vehicle.name = name;
			vehicle.tag = "Vehicle";
			return vehicle;
		}

		// a car with the wheels the parking test casts down from
		static GameObject Car(string name)
		{
			var car = Vehicle(City_scene.Car(name, Vector3.zero), name);
			var wheels = Obj("Wheels", car);
			// The second letter picks the side (R gives x 0.8, L gives -0.8) and the first picks
			// front or back (F gives z 1.4, B gives -1.4). For example, "BL" ends up at (-0.8,
			// 0.3, -1.4).
			foreach (string w in new[] { "FR", "FL", "BR", "BL" })
				Buildings.Point(wheels, w, new Vector3(w[1] == 'R' ? 0.8f : -0.8f, 0.3f, w[0] == 'F' ? 1.4f : -1.4f), 0);
			return car;
		}
	}
}
