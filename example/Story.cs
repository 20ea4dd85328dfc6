using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The story missions that Mission_manager_story loads, Prefabs/Missions/Mission_0 (the friend, the taxi to the driving
	// school) and Prefabs/Missions/First_day_pizza (the first night: the map, the hotel, the Works app), and what they
	// read on the HUD: the joystick, and the places the tutorial hands point at. A mission prefab holds world positions.
	public static class Story
	{
		static readonly Vector3 friend = new Vector3(0, 0, -4);

		public static void Build(UI_element ui, GameUI game_ui, GameObject hud)
		{
			Ui("Joystick (Movement)", game_ui.panels.playerControl);
			// 0 the phone's back button, 1 the phone button, 2 the map app, 3 the hotel's marker in the map legend, 4 the Works app, 5 the pizza job's arrow
			ui.tut_radar_objects = new[]
			{
				Ui("Button_back", game_ui.panels.bigMap).transform, Ui("Button_phone", hud).transform, Ui("Button_map", game_ui.panels.phone_icons.gameObject).transform,
				game_ui.scr_Map_manager.toggles[4].transform, Ui("Button_works", game_ui.panels.phone_icons.gameObject).transform, game_ui.phone_work_info_elements[0].source.image_arrow.transform.parent,
			};
			Resources.Register("Prefabs/Missions/Mission_0", Mission_0);
			Resources.Register("Prefabs/Missions/First_day_pizza", First_day_pizza);
		}

		// the talk (sprite of the talker) and the messages of a mission, by localization key
		static void Messages(Mission_Message messages, string key, int count, int[] talks, bool hold)
		{
			messages.key_localize_message_text = Enumerable.Range(0, count).Select(i => key + i).ToArray();
			messages.message_sources = Enumerable.Range(0, count).Select(i => new Mission_Message.Message_source
			{
				sprite_talker = talks.Contains(i) ? Resources.Load<Sprite>("Sprites/talker_friend") : null, isIgnore_timer = hold && talks.Contains(i),
			}).ToArray();
		}

		/// <summary>The friend waiting by the player, the two camera flights of the talk (on the friend, over the driving
		/// school), the taxi with the marker at its passenger door, the taxi's stop by the driving school.</summary>
		static GameObject Mission_0()
		{
			var go = Obj("Mission_0");
			var mission = go.AddComponent<Mission_0>();
			var man = Obj("Friend", go);
			man.transform.position = friend;
			man.transform.rotation = Quaternion.Euler(0, 180, 0);
			mission.anim_friend = man.AddComponent<Animator>();
			mission.positions = new[] { Buildings.Point(go, "Player_start", friend + new Vector3(0, 0, -1.5f), 0), Buildings.Point(go, "Taxi_stop", new Vector3(16, 0, -46), 0) };
			mission.camera_manager.cameras = new[]
			{
				new Cameras { Name = "Friend", transforms = new[] { Buildings.Point(go, "Camera_friend", friend + new Vector3(1.2f, 1.7f, -2), 0) }, target = Buildings.Point(man, "Head", new Vector3(0, 1.6f, 0), 0), speed_camera = 1 },
				new Cameras { Name = "Driving_school", transforms = new[] { Buildings.Point(go, "Camera_driving_school", new Vector3(25, 30, -20), 0) }, target = Buildings.Point(go, "Driving_school", new Vector3(10, 0, -50), 0), speed_camera = 0.5f },
			};
			var taxi = City_scene.Car("Taxi", friend + new Vector3(4, 0, -1));
			taxi.transform.SetParent(go.transform);
			mission.scr_taxi = taxi.GetComponent<VehicleControl>();
			Buildings.Marker("Pointer_sit_taxi", taxi.GetComponent<CarComponents>().getIn_trigger.gameObject, Vector3.zero, "Player", go, "Take_Message", "sit_taxi");
			Messages(mission.message_manager, "Mission_0_", 11, new[] { 0, 1, 2, 3, 4 }, false);
			return go;
		}

		/// <summary>Where the player stands when the game starts in it (by the pizzeria), the tutorial hands (Start puts
		/// them on the HUD's places, tut_radar_objects) and their offsets there.</summary>
		static GameObject First_day_pizza()
		{
			var go = Obj("First_day_pizza");
			var mission = go.AddComponent<First_day_pizza>();
			mission.point_player = Buildings.Point(go, "Point_player", new Vector3(30, 0, 4), 0);
			mission.tut_hands = Enumerable.Range(0, 6).Select(i => Add<Image>("Tut_hand_" + i, go).transform).ToArray();
			mission.pos_tut_radar = Enumerable.Repeat(new Vector3(30, -30, 0), 6).ToArray();
			Messages(mission.message_manager, "First_day_pizza_", 7, new[] { 2, 3, 4, 5, 6 }, true);
			return go;
		}
	}
}
