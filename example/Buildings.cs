using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The building entrances (Warp_Room on the street warps) and the rooms they load, Prefabs/Rooms/<WarpName>,
	// one builder per room; the props the visitors hold; a building for sale.
	public static class Buildings
	{
		public static void Build(Radar_target[] warps)
		{
			foreach (string prop in new[] { "Phone_talk", "Phone_tab", "Coffee" })
				Resources.Register("Prefabs/Custimization/" + prop, () => Obj(prop));
			foreach (Radar_target warp in warps)
			{
				if (warp.name == "Warp_Pizzeria") Entrance(warp, "Pizzeria", Pizza_job.Room);
				else if (warp.name == "Warp_Hotel") Sleep_cameras(Entrance(warp, "Hotel", Hotel));
				else if (warp.name == "Warp_Driving_school") Entrance(warp, "Driving_school", Driving_school.Room);
				else if (warp.name == "Warp_Dealer") Thief_job.Entrance(Entrance(warp, "Dealer", Thief_job.Dealer));
				else if (warp.name == "Warp_Home") Sleep_cameras(Entrance(warp, "Home", Home));
			}
			Driving_school.Build();
			Property("Warehouse", new Vector3(50, 0, -60), 20000, 15000);
		}

		/// <summary>A street warp made an entrance: its circle (child 0), the Warp_Room that loads Prefabs/Rooms/room.</summary>
		public static Warp_Room Entrance(Radar_target warp, string room, Func<GameObject> build)
		{
			Circle(warp.gameObject);
			var entrance = warp.gameObject.AddComponent<Warp_Room>();
			entrance.WarpName = room;
			entrance.isWarp = true;
			Resources.Register("Prefabs/Rooms/" + room, build);
			return entrance;
		}

		/// <summary>A room as its prefab holds it: the way out, WarpPoint, with its circle.</summary>
		public static GameObject Room(string name)
		{
			var room = Obj(name);
			var point = Obj("WarpPoint", room);
			point.transform.localPosition = new Vector3(0, 0, -5);
			point.AddComponent<BoxCollider>().isTrigger = true;
			Circle(point);
			point.AddComponent<Warp_Room>();
			return room;
		}

		// where the camera flies while the player sleeps (Sleep_home reads the street warp's children 1 and 2)
		static void Sleep_cameras(Warp_Room entrance)
		{
			for (int i = 0; i < 2; i++)
				Point(entrance.gameObject, "Camera_sleep_" + i, new Vector3(0, 6 + 14 * i, -12 - 20 * i), 0, 25);
		}

		public static void Circle(GameObject warp) => Obj("Enter_Circle", warp).AddComponent<MeshRenderer>();

		public static Transform Point(GameObject parent, string name, Vector3 position, float yaw, float pitch = 0)
		{
			var point = Obj(name, parent).transform;
			point.localPosition = position;
			point.localRotation = Quaternion.Euler(pitch, yaw, 0);
			return point;
		}

		/// <summary>A marker: a trigger that sends name_taker(payload) to the taker when a tagged object walks in.</summary>
		public static Pointer Marker(string name, GameObject parent, Vector3 position, string tag, GameObject taker, string name_taker, string text)
		{
			var marker = Obj(name, parent);
			marker.transform.localPosition = position;
			marker.AddComponent<BoxCollider>().isTrigger = true;
			var pointer = marker.AddComponent<Pointer>();
			pointer.reaction_tags = new[] { tag };
			pointer.object_taker = taker;
			pointer.name_taker = name_taker;
			pointer.mode = types_message.m_string;
			pointer.text_message = text;
			return pointer;
		}

		/// <summary>A visitor or worker: the animator with IK_Manager_AI, which plays the idles and puts the props in the hand.</summary>
		public static Animator Visitor(string name, GameObject parent, Vector3 position, bool active = true)
		{
			var visitor = Obj(name, parent);
			visitor.transform.localPosition = position;
			visitor.SetActive(active);
			var anim = visitor.AddComponent<Animator>();
			visitor.AddComponent<IK_Manager_AI>().base_IK.pos_right_hand = Obj("Hand_R", visitor).transform;
			return anim;
		}

		/// <summary>The visitors 0-2 on their own, 3 and 4 talking together (placed at one of the points), 5 on the phone.</summary>
		public static Animator[] Visitors(GameObject room, int count, out Transform[] points)
		{
			var group = Obj("Visitors_talking", room);
			var visitors = new Animator[count];
			for (int i = 0; i < count; i++)
				visitors[i] = Visitor("Visitor_" + i, i == 3 || i == 4 ? group : room, new Vector3(2 * i - 5, 0, 4), i < 3);
			points = new[] { Point(room, "Visitor_point_0", new Vector3(-4, 0, 6), 90), Point(room, "Visitor_point_1", new Vector3(3, 0, 7), 200), Point(room, "Visitor_point_2", new Vector3(5, 0, -2), 300) };
			return visitors;
		}

		public static GameObject Hotel()
		{
			var room = Room("Hotel");
			var hotel = room.AddComponent<Hotel>();
			hotel.anim_visitors = Visitors(room, 6, out hotel.visitor_random_points);
			Bed(room);
			room.GetComponent<Sleep_home>().player_house = false;
			room.GetComponent<Sleep_home>().cost_night = 50;
			return room;
		}

		public static GameObject Home()
		{
			var room = Room("Home");
			Bed(room);
			return room;
		}

		/// <summary>Sleeping in a room entered from the street: the bed marker opens the sleep panel (its buttons through
		/// Message_repeater), leaving the bed closes it.</summary>
		public static void Bed(GameObject room)
		{
			var sleep = room.AddComponent<Sleep_home>();
			sleep.player_house = true;
			sleep.panel_sleep = Ui("Panel_sleep", room, false);
			var repeater = sleep.panel_sleep.AddComponent<Message_repeater>();
			repeater.massage_taker = room;
			repeater.name_taker = "sleep_time";
			sleep.localization_module = new[] { "Sleep_morning", "Sleep_evening", "Sleep_hours" }.Select(k => Module(k, Text("Text", Add<Button>("Button_" + k, sleep.panel_sleep).gameObject))).ToArray();
			sleep.button_edit = Add<Button>("Button_edit", room).gameObject;
			sleep.camera_manager.cameras = new[] { new Cameras { transforms = new Transform[2] } };
			var bed = Marker("Bed", room, new Vector3(4, 0, 3), "Player", room, "Take_message_sleep", "");
			bed.mode = types_message.m_int;
			bed.isDontDeactive = true;
			var zone = Obj("Bed_zone", room);
			zone.transform.localPosition = bed.transform.localPosition;
			zone.AddComponent<BoxCollider>().isTrigger = true;
			var door = zone.AddComponent<On_trigger_door>();
			door.reaction_tag = "Player";
			door.message_taker = room;
			door.name_message_taker = "Button_menu";
		}

		/// <summary>A building for sale: the marker at its door (Pointer_Buy_room), the sale panel, what shows once it is owned, its radar icon.</summary>
		public static Pointer_Buy_room Property(string name, Vector3 position, int price, int sale_price)
		{
			var building = Obj(name);
			building.transform.position = position;
			var marker = Obj("Pointer_Buy_room", building);
			marker.AddComponent<BoxCollider>().isTrigger = true;
			var buy = marker.AddComponent<Pointer_Buy_room>();
			buy.costs = new[] { price, sale_price };
			buy.reaction_tag = "Player";
			buy.pprefs_key = "Building_" + name;
			buy.m_render = Obj("Circle", marker).AddComponent<MeshRenderer>();
			buy.sprites = new[] { Resources.Load<Sprite>("Sprites/icon_buy"), Resources.Load<Sprite>("Sprites/icon_sale") };
			var label = Ui("Label", marker);
			buy.image_buy = Add<Image>("image_buy", label);
			buy.text_buy = Text("text_buy", label);
			var sale = Ui("Panel_sale", marker, false);
			buy.panel_sale = sale.transform;
			buy.image_icon_sale = Add<Image>("image_icon_sale", sale);
			buy.sprite_this_build = Resources.Load<Sprite>("Sprites/building_" + name);
			buy.localization_module = new[] { Module("Sell_building", Text("text_question", sale)), Module("Building_" + name, Text("Text", Add<Button>("Button_sell", sale).gameObject)) };
			buy.Enable_objects = new[] { Obj("Owner_sign", building) };
			buy.scr_Radar_target = City_scene.Radar(building, 3);
			return buy;
		}
	}
}
