/*
 * Covers the city's buildings: warps into rooms and back, the markers and ray zones that forward a
 * payload to a receiver by message, the hotel visitors, sleeping at home, and buying or selling a
 * building. City seeds money, story, dream and clock, then starts the scene. Enter and Exit fake
 * trigger contacts by message, and Walk_in and Walk_out chain them with short runs so rooms load
 * and unload. Several tests build their own receiver, markers or zones inside Engine.Build and
 * read what a Recorder received, and most end expecting no logged engine errors.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using static Host.Build_helpers;

public class Buildings_tests
{
	// what a marker's receiver gets
	public class Recorder : MonoBehaviour
	{
		/// <summary>
		/// Values are kept in arrival order, so tests can compare the whole sequence at once.
		/// </summary>
		public readonly List<object> got = new List<object>();
		/// <summary>
		/// This is the method that markers and zones reach through the name "Take".
		/// </summary>
		public void Take(object v) { got.Add(v); }
	}

	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();
	/// <summary>
	/// The player comes from the UI, so it is valid only once City has started the scene.
	/// </summary>
	internal static GameObject Player => Ui.player;
	static GameObject Mini_map_black => Game_ui.mapUI.mini_map_black.gameObject;
	/// <summary>
	/// This takes the first warp with that exact name, and First throws if none matches.
	/// </summary>
	internal static GameObject Warp(string name) => Ui.warps.First(w => w.name == name).gameObject;

	// the clock shows the hour given once the city runs
	internal static void City(int money = 1000, float hour = 11, System.Action save = null) =>
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", money); PlayerPrefs.SetInt("Story_mission", 2); PlayerPrefs.SetInt("id_dream", 2); PlayerPrefs.SetFloat("time_world_h", hour - 1); save?.Invoke(); });

	// the contacts the engine reports when the object's collider touches a trigger
	internal static void Enter(Component zone, GameObject who) => zone.SendMessage("OnTriggerEnter", who.GetComponent<Collider>());
	internal static void Exit(Component zone, GameObject who) => zone.SendMessage("OnTriggerExit", who.GetComponent<Collider>());
	internal static void Step_on(Component marker) { Player.transform.position = marker.transform.position; Enter(marker, Player); }

	internal static GameObject Walk_in(string warp)
	{
		Enter(Warp(warp).transform, Player);
		// The 0.4 seconds let the warp animation run and the room spawn before the room is read.
		Engine.Run(0.4f);
		return Ui.temp_room;
	}

	// out through the room's warp and off the street circle
	internal static void Walk_out()
	{
		var exit = Ui.temp_room.transform.Find("WarpPoint");
		// Point2 of the room's warp is read before leaving, because the room is gone after the
		// run.
		var street = exit.GetComponent<Warp_Room>().Point2;
		// The player arrives standing on the room's warp, whose circle stays off until he leaves
		// it, so an exit comes before the entry. Leaving the street warp at the end turns its
		// circle back on.
		Exit(exit, Player);
		Enter(exit, Player);
		Engine.Run(0.4f);
		Exit(street, Player);
	}

	[Fact]
	public void Walking_into_a_building_and_out_again()
	{
		City(hour: 22);
		float night = Ui.dir_Light.intensity;
		var street = Warp("Warp_Hotel");
		// The camera is turned away first, so its reset to yaw 0 inside the room can be seen.
		Camera.main.GetComponent<PlayerCamera>().Look_camera(90, 20, 4);
		Enter(street.transform, Player);
		Assert.True(Ui.anim_image_warp.GetCurrentAnimatorStateInfo(0).IsName("Locate"));
		Engine.Run(0.4f);
		var room = Ui.temp_room;
		Assert.NotNull(room.GetComponent<Hotel>());
		// The room spawns 1000 above its street warp. The player stands on its exit, the mini map
		// turns black and the light is daylight even at 22:00; coming back puts the player on the
		// warp, destroys the room and restores the night light.
		Assert.Equal(street.transform.position + Vector3.up * 1000, room.transform.position);
		var exit = room.transform.Find("WarpPoint");
		Assert.Equal(exit.position, Player.transform.position);
		Assert.Equal(0, Mathf.DeltaAngle(0, Camera.main.transform.eulerAngles.y), 1);
		Assert.False(exit.Find("Enter_Circle").gameObject.activeSelf);
		Assert.True(Mini_map_black.activeSelf);
		Assert.Equal(0.9f, Ui.dir_Light.intensity);
		Assert.Equal(Ui.color_day, RenderSettings.ambientSkyColor);

		Exit(exit, Player);
		Assert.True(exit.Find("Enter_Circle").gameObject.activeSelf);
		Enter(exit, Player);
		Engine.Run(0.4f);
		Assert.Equal(street.transform.position, Player.transform.position);
		Assert.False(room);
		Assert.False(Mini_map_black.activeSelf);
		Assert.Equal(night, Ui.dir_Light.intensity);
		var circle = street.transform.Find("Enter_Circle").gameObject;
		Assert.False(circle.activeSelf);
		Exit(street.transform, Player);
		Assert.True(circle.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_new_room_replaces_the_last_and_a_warp_turns_off_and_on()
	{
		City(hour: 22);
		var hotel = Walk_in("Warp_Hotel");
		// Entering another warp replaces the hotel with the pizzeria, and only one WarpPoint
		// exists afterwards.
		Enter(Warp("Warp_Pizzeria").transform, Player);
		Engine.Run(0.4f);
		Assert.False(hotel);
		Assert.Equal("Pizzeria(Clone)", Ui.temp_room.name);
		Assert.Single(Object.FindObjectsOfType<Warp_Room>(), w => w.name == "WarpPoint");

		// a room that ignores the daylight keeps the night
		Walk_out();
		float night = Ui.dir_Light.intensity;
		// The flag is set on the street warp before entering, so the room opens without switching
		// to daylight.
		Warp("Warp_Hotel").GetComponent<Warp_Room>().isIgnore_day_light = true;
		Walk_in("Warp_Hotel");
		Assert.Equal(night, Ui.dir_Light.intensity);

		var home = Warp("Warp_Home").GetComponent<Warp_Room>();
		// A disabled warp hides its circle and ignores entry, so the hotel stays the current room;
		// once re-enabled, the warp leads home.
		home.Enable_warp(false);
		Assert.False(home.transform.Find("Enter_Circle").gameObject.activeSelf);
		Enter(home, Player);
		Engine.Run(0.4f);
		Assert.NotNull(Ui.temp_room.GetComponent<Hotel>());
		home.Enable_warp(true);
		Assert.True(home.transform.Find("Enter_Circle").gameObject.activeSelf);
		Walk_out();
		Walk_in("Warp_Home");
		Assert.NotNull(Ui.temp_room.GetComponent<Sleep_home>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_marker_sends_its_payload_to_its_receiver_and_hides()
	{
		City();
		Recorder got = null;
		Pointer[] markers = null;
		// Each marker is built for the player with the same receiver and payloads but its own
		// mode. In that order they deliver "hello", 7, 2.5f and the player object, and each hides
		// after firing.
		Engine.Build(() =>
		{
			got = Obj("Receiver").AddComponent<Recorder>();
			markers = new[] { types_message.m_string, types_message.m_int, types_message.m_float, types_message.m_object }.Select(mode =>
			{
				var marker = Buildings.Marker("Marker_" + mode, null, Vector3.zero, "Player", got.gameObject, "Take", "hello");
				marker.mode = mode;
				marker.int_message = 7;
				marker.float_message = 2.5f;
				return marker;
			}).ToArray();
		});
		foreach (var marker in markers) Enter(marker, Player);
		Assert.Equal(new object[] { "hello", 7, 2.5f, Player }, got.got);
		Assert.All(markers, m => Assert.False(m.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Markers_react_to_their_tags_only_rename_tags_stay_and_find_their_root()
	{
		City();
		Recorder got = null;
		Pointer marker = null, car_marker = null, root_marker = null;
		GameObject box = null, traffic = null, renamed = null;
		Engine.Build(() =>
		{
			got = Obj("Receiver").AddComponent<Recorder>();
			// marker reacts only to tag Box, retags what enters to Box_done and stays active.
			// car_marker reacts to Player but ignores a player-tagged driver inside a TrafficCar
			// until isEnter_Car is set. It then retags the Shelf listed in obj_tag_renames, while
			// the driver keeps its tag.
			marker = Buildings.Marker("Marker", null, Vector3.zero, "Box", got.gameObject, "Take", "box");
			marker.final_tag = "Box_done";
			marker.isDontDeactive = true;
			car_marker = Buildings.Marker("Car_marker", null, Vector3.zero, "Player", got.gameObject, "Take", "car");
			renamed = Obj("Shelf", null, "Box");
			car_marker.obj_tag_renames = new[] { renamed };
			car_marker.final_tag = "Box_done";
			// root_marker has no receiver of its own and gets the receiver object as its second
			// argument; with isTake_root set it still delivers "root" to that object.
			root_marker = Buildings.Marker("Root_marker", got.gameObject, Vector3.zero, "Player", null, "Take", "root");
			root_marker.isTake_root = true;
			box = Obj("Box", null, "Box");
			box.AddComponent<BoxCollider>();
			traffic = Obj("Traffic_car", null, "TrafficCar");
			Obj("Driver", traffic, "Player").AddComponent<CapsuleCollider>();
		});
		// Neither the wrong tag nor the traffic driver delivers anything.
		Enter(marker, Player);
		Enter(car_marker, traffic.transform.GetChild(0).gameObject);
		Assert.Empty(got.got);
		Enter(marker, box);
		Assert.Equal(new object[] { "box" }, got.got);
		Assert.Equal("Box_done", box.tag);
		Assert.True(marker.gameObject.activeSelf);
		car_marker.isEnter_Car = true;
		Enter(car_marker, traffic.transform.GetChild(0).gameObject);
		Assert.Equal("Box_done", renamed.tag);
		Assert.Equal("Player", traffic.transform.GetChild(0).tag);
		Enter(root_marker, Player);
		Assert.Equal(new object[] { "box", "car", "root" }, got.got);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_zone_reports_the_player_coming_in_once_and_going_out()
	{
		City();
		var modes = new[] { types_message.none, types_message.m_int, types_message.m_float, types_message.m_object, types_message.m_transform };
		Recorder got = null, deaf = null;
		Ray_poiner[] zones = null;
		Engine.Build(() =>
		{
			got = Obj("Receiver").AddComponent<Recorder>();
			deaf = Obj("Receiver_other_layer").AddComponent<Recorder>();
			// Five zones with mask 1 report to got. The sixth uses 1 << 12, which is layer 12
			// only, and reports to deaf, which never hears of the player.
			zones = modes.Select(mode => Zone(mode, got.gameObject, 1, deaf.transform)).Append(Zone(types_message.m_int, deaf.gameObject, 1 << 12, deaf.transform)).ToArray();
		});
		// With the player at the zones' centre, half a second covers several 0.1 s refreshes, yet
		// each zone reports only once: the text, 3, 0.5, the player and the given transform. The
		// renderers are off while the player is inside.
		Player.transform.position = new Vector3(0, 0, 40);
		Engine.Run(0.5f);
		Assert.Equal(new object[] { "in", 3, 0.5f, Player, deaf.transform }, got.got);
		Assert.All(zones.Take(5), z => Assert.False(z.meshRenderer.enabled));
		got.got.Clear();
		// Leaving reports again with exit values: the float is negated to -0.5, m_object gives the
		// zone itself, m_transform gives the receiver's transform, and the renderers come back.
		Player.transform.position = Vector3.zero;
		Engine.Run(0.5f);
		Assert.Equal(new object[] { "in", 3, -0.5f, zones[3].gameObject, got.transform }, got.got);
		Assert.All(zones, z => Assert.True(z.meshRenderer.enabled));
		Assert.Empty(deaf.got);
		Assert.Empty(Engine.Errors);
	}

	static Ray_poiner Zone(types_message mode, GameObject taker, int mask, Transform message)
	{
		var zone = Obj("Zone_" + mode).AddComponent<Ray_poiner>();
		zone.transform.position = new Vector3(0, 0, 40);
		// The zone is a 4 × 2 × 4 box around (0, 0, 40) that refreshes every 0.1 s, with
		// isDetect_Exit on so that leaving is reported too.
		zone.transform.localScale = new Vector3(4, 2, 4);
		zone.mask = mask;
		zone.refresh_time = 0.1f;
		zone.meshRenderer = zone.gameObject.AddComponent<MeshRenderer>();
		zone.object_taker = taker;
		zone.name_taker = "Take";
		zone.mode = mode;
		zone.text_message = "in";
		zone.int_message = 3;
		zone.float_message = 0.5f;
		zone.transform_message = message;
		zone.isDetect_Exit = true;
		return zone;
	}

	[Fact]
	public void The_hotel_has_visitors_with_their_idles_by_day_and_none_at_night()
	{
		City(hour: 11);
		var hotel = Walk_in("Warp_Hotel").GetComponent<Hotel>();
		var v = hotel.anim_visitors;
		Assert.True(v[0].gameObject.activeSelf);
		// By day the first visitor plays one of two sitting idles, and only the reading idle has
		// nothing in hand. Depending on the random draw, either the talking pair or the phone
		// caller is shown.
		string idle = v[0].played.Last();
		Assert.Contains(idle, new[] { "BenchSittingIdle", "OfficeSittingReadingLeanBackIdle" });
		Assert.Equal(idle == "BenchSittingIdle" ? 0 : 1, v[0].transform.Find("Hand_R").childCount);
		if (v[3].gameObject.activeSelf)
		{
			Assert.Equal("Talk_cycle_0", v[3].played.Last());
			Assert.Equal("Coffee(Clone)", v[4].transform.Find("Hand_R").GetChild(0).name);
		}
		else Assert.Equal("Phone_talk(Clone)", v[5].transform.Find("Hand_R").GetChild(0).name);

		Walk_out();
		// At 23:00 the first three visitors are absent.
		UI_element.Set_World_Time(23, 0);
		v = Walk_in("Warp_Hotel").GetComponent<Hotel>().anim_visitors;
		Assert.All(v.Take(3), a => Assert.False(a.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_talking_visitors_stand_at_one_point_facing_its_way()
	{
		City();
		int placed = 0;
		// Eight seeds vary the draw. Whenever the talking group appears, it stands on one of the
		// random points with that point's rotation, and at least two seeds must place it.
		for (int seed = 0; seed < 8; seed++)
		{
			Random.InitState(seed);
			var hotel = Walk_in("Warp_Hotel").GetComponent<Hotel>();
			var group = hotel.anim_visitors[3].transform.parent;
			if (hotel.anim_visitors[3].gameObject.activeSelf)
			{
				var point = hotel.visitor_random_points.First(p => p.position == group.position);
				Assert.Equal(point.rotation, group.rotation);
				placed++;
			}
			Walk_out();
		}
		Assert.True(placed > 1);
	}

	[Fact]
	public void Sleeping_at_home_till_morning()
	{
		// At 22:00 with energy 0.2, stepping on the bed opens the sleep panel, hides the edit
		// button and the controls, and offers sleep till 7 am.
		City(hour: 22, save: () => PlayerPrefs.SetFloat("amount_energy", 0.2f));
		var room = Walk_in("Warp_Home");
		var sleep = room.GetComponent<Sleep_home>();
		float energy = Camera.main.GetComponent<GameUI>().scr_Objectives_manager.needs.amount_energy;
		Step_on(room.transform.Find("Bed").GetComponent<Pointer>());
		Assert.True(sleep.panel_sleep.activeSelf);
		Assert.False(sleep.button_edit.activeSelf);
		Assert.True(Game_ui.isHide_Controls);
		Assert.Equal("Sleep till 7 am", sleep.panel_sleep.transform.Find("Button_Sleep_morning/Text").GetComponent<UnityEngine.UI.Text>().text);
		Engine.Frame(0.02f);

		// Option 0 closes the panel and moves the camera to the home warp's second child. After 2
		// more seconds the clock is past 1:00, and after 3.5 more it reads between 7:00 and 7:01,
		// with the controls back, energy raised by more than 0.3 and aim 0002 saved.
		sleep.panel_sleep.GetComponent<Message_repeater>().SendMessage_Int(0);
		Engine.Frames(2);
		Assert.False(sleep.panel_sleep.activeSelf);
		Assert.True(Vector3.Distance(Warp("Warp_Home").transform.GetChild(1).position, Camera.main.transform.position) < 1);
		Engine.Run(2, 0.1f);
		Assert.True(UI_element.time_world_h >= 1 && UI_element.time_world_h < 7);
		Assert.True(Camera.main.transform.position.y < 100);
		Engine.Run(3.5f, 0.1f);
		Assert.Equal(7f, UI_element.time_world_h);
		Assert.True(UI_element.time_world_m < 2);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(Game_ui.isHide_Controls);
		Assert.True(sleep.button_edit.activeSelf);
		Assert.True(Camera.main.GetComponent<GameUI>().scr_Objectives_manager.needs.amount_energy > energy + 0.3f);
		Assert.Equal("0002", PlayerPrefs.GetString("id_complete_aim"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Each_sleep_ends_at_its_hour_and_leaving_the_bed_closes_the_panel()
	{
		City(hour: 9);
		var room = Walk_in("Warp_Home");
		var sleep = room.GetComponent<Sleep_home>();
		var bed = room.transform.Find("Bed").GetComponent<Pointer>();
		Step_on(bed);
		// Leaving the bed zone as vehicle 1 keeps the panel open; only the player's exit closes it
		// and shows the controls.
		Exit(room.transform.Find("Bed_zone"), Ui.player_vehicles[1]);
		Assert.True(sleep.panel_sleep.activeSelf);
		Exit(room.transform.Find("Bed_zone"), Player);
		Assert.False(sleep.panel_sleep.activeSelf);
		Assert.False(Game_ui.isHide_Controls);

		// Starting from 9:00, option 1 ends at 19:00, and option 2, started at 19:00, ends at
		// 2:00. Twelve seconds cover each sleep, and the bed stays usable.
		foreach (var (option, hour) in new[] { (1, 19f), (2, 2f) })
		{
			Step_on(bed);
			Engine.Frame(0.02f);
			sleep.sleep_time(option);
			Engine.Run(12, 0.1f);
			Assert.Equal(hour, UI_element.time_world_h);
			Assert.True(bed.gameObject.activeSelf);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Buying_a_building_and_selling_it()
	{
		// With 25000 money and a price of 20000, buying leaves 5000. Ownership is saved, the sign
		// and congratulation are shown, the price mark is hidden and the sale price of 15000 is
		// listed.
		City(money: 25000);
		var buy = Object.FindObjectOfType<Pointer_Buy_room>();
		var sign = buy.Enable_objects[0];
		Assert.False(sign.activeSelf);
		Assert.Equal("$20000", buy.text_buy.text);
		Assert.True(buy.scr_Radar_target.radar_source.isInBorder);

		Enter(buy, Player);
		Assert.Equal(5000, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("Building_Warehouse"));
		Assert.Equal("You bought Warehouse !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal(buy.sprite_this_build, Ui.driving_licence_sources.image_buy_building.sprite);
		Assert.True(sign.activeSelf);
		Assert.False(buy.m_render.gameObject.activeSelf);
		Assert.Equal("$15000", buy.text_buy.text);
		Ui.Button_ok_cong();
		Engine.LoadScene(1); // the owned building keeps the pin it had for sale
		Engine.Frames(2);
		buy = Object.FindObjectOfType<Pointer_Buy_room>();
		sign = buy.Enable_objects[0];
		Assert.True(buy.scr_Radar_target.radar_source.isInBorder);
		Assert.True(Camera.main.GetComponent<GameUI>().scr_Map_manager.toggles[10].isOn);
		// Stepping off shows the price mark again. Stepping on an owned building opens the sale
		// panel under the money display, and selling gives 5000 + 15000 = 20000, clears ownership
		// and returns the panel to the pointer.
		Exit(buy, Player);
		Assert.True(buy.m_render.gameObject.activeSelf);

		Enter(buy, Player);
		Assert.True(buy.panel_sale.gameObject.activeSelf);
		Assert.Equal(Ui.text_player_money.transform.parent, buy.panel_sale.parent);
		Assert.Equal("Warehouse ($15000)", buy.panel_sale.Find("Button_sell/Text").GetComponent<UnityEngine.UI.Text>().text);
		buy.Button_action(1);
		Assert.Equal(20000, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(0, PlayerPrefs.GetInt("Building_Warehouse"));
		Assert.False(sign.activeSelf);
		Assert.False(buy.panel_sale.gameObject.activeSelf);
		Assert.Equal(buy.transform, buy.panel_sale.parent);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_building_without_the_money_or_kept_stays_as_it_was()
	{
		// Ownership is saved and money is only 100. Action 0 closes the panel and keeps both
		// values, action 1 sells, and entering again finds too little money to buy the building
		// back, with no congratulation.
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 100); PlayerPrefs.SetInt("Building_Warehouse", 1); });
		var buy = Object.FindObjectOfType<Pointer_Buy_room>();
		Assert.True(buy.Enable_objects[0].activeSelf);
		Enter(buy, Player);
		buy.Button_action(0);
		Assert.Equal(1, PlayerPrefs.GetInt("Building_Warehouse"));
		Assert.Equal(100, PlayerPrefs.GetInt("player_money"));
		Assert.False(buy.panel_sale.gameObject.activeSelf);

		buy.Button_action(1);
		Enter(buy, Player);
		Assert.Equal(0, PlayerPrefs.GetInt("Building_Warehouse"));
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.False(Ui.panel_congratulation.gameObject.activeSelf);
	}
}
