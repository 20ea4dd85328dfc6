/*
 * Builds the city scene in code: Build creates each object, attaches the game's components and
 * sets their fields in a fixed order, then passes the shared UI_element and GameUI to the other
 * builders. The order carries dependencies: the warps exist before Buildings.Build and
 * Pizza_job.Build take them, the vehicles before ui.player_vehicles and the map legend, and the
 * main camera before Map reads Camera.main. Each Fill call comes after the hand-set fields of its
 * holder, so only fields still empty get placeholder widgets. Phone.Build then appends the
 * buildings for sale to the map arrays this file sizes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// Build index 1: the city as its scene holds it: the main camera with the game's managers, the HUD and
	// the phone, the player and the player's vehicles, the building entrances, the traffic.
	public static class City_scene
	{
		/// <summary>
		/// The index is the job's row in the Works app: rows[0] to rows[3] below take their
		/// promotion demands by this order, and row 3 demands Garbager level 1.
		/// </summary>
		public static readonly string[] job_keys = { "Pizza_delivery", "Garbager", "Builder", "Thief" };

		public static void Build()
		{
			// Stored later as ui.dir_Light.
			var sun = Obj("Directional Light").AddComponent<Light>();
			sun.type = LightType.Directional;
			sun.intensity = 0.9f;
			// The canvas root: the HUD hangs under it, while the congratulation panel and the big
			// map sit directly on the canvas.
			var canvas = Ui("Canvas", null);
			canvas.AddComponent<Canvas>();
			var hud = Ui("HUD", canvas);

			// the player and the vehicles
			var player = Obj("Player", null, "Player");
			player.AddComponent<Animator>();
			player.AddComponent<Rigidbody>();
			player.AddComponent<CapsuleCollider>();
			player.AddComponent<ThirdPersonCharacter>();
			player.AddComponent<ThirdPersonUserControl>();
			player.AddComponent<DriveVehicle>();
			var body = player.AddComponent<Player_body>();
			body.mesh = Obj("Body", player).AddComponent<SkinnedMeshRenderer>();
			body.pos_Head = Obj("Head", player).transform;
			// The head point, 1.7 units above the player's origin.
			body.pos_Head.localPosition = new Vector3(0, 1.7f, 0);
			body.shadow = Obj("Shadow", player);
			var ik = player.AddComponent<IK_Manager>();
			ik.anim_button_pick = Add<Animator>("Button_pick", hud);
			ik.anim_button_pick.gameObject.AddComponent<Image>();
			ik.pick_Up_Point = Obj("Pick_up_point", player).AddComponent<CapsuleCollider>();
			ik.talk_phone_point = Obj("Talk_phone_point", player).transform;
			ik.phone = Obj("Phone", player);
			ik.phone.SetActive(false);
			// A bitmask with only bit 12 set (value 4096), so only objects on layer 12 are picked
			// up.
			ik.layer_mask_pick_up = 1 << 12;
			// Filled after the hand-set fields, so only IK_Manager fields still empty get widgets
			// under the HUD.
			Fill(ik, hud);
			// Created before the camera and UI so that ui.player_vehicles and the map legend can
			// take them.
			var scooter = Scooter(new Vector3(4, 0, 2));
			var car = Car("Car", new Vector3(-6, 0, 4));

			// the main camera and its managers
			var camera = Obj("Main Camera", null, "MainCamera");
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();
			camera.AddComponent<PlayerCamera>().target = player.transform;
			var vehicle_camera = camera.AddComponent<VehicleCamera>();
			// Starts disabled, leaving PlayerCamera as the active camera at start.
			vehicle_camera.enabled = false;
			camera.AddComponent<GameControl>();
			var pool = camera.AddComponent<Pool>();
			pool.pool = Pool_entries();
			var ui = camera.AddComponent<UI_element>();
			var game_ui = camera.AddComponent<GameUI>();
			var story = camera.AddComponent<Mission_manager_story>();
			story.name_mission_prefab = new[] { "Mission_0", "First_day_pizza" };

			// HUD: money, clock, messages, congratulation, licence card
			ui.speed_time = 1;
			ui.dir_Light = sun;
			ui.player = player;
			ui.player_vehicles = new[] { scooter, car };
			ui.color_day = new Color(0.8f, 0.8f, 0.8f, 1);
			ui.color_night = new Color(0.1f, 0.1f, 0.2f, 1);
			ui.color_add_money = Color.green;
			ui.color_remove_money = Color.red;
			// These arrays hold nulls; Fill(ui, hud) below replaces each null element, e.g.
			// audio_clip_money[2] becomes the load of "Art/audio_clip_money2" as an AudioClip.
			ui.audio_clip_money = new AudioClip[3];
			ui.sprites_congratulation = new Sprite[1];
			ui.sprite_works = new Sprite[4];
			ui.text_player_money = Text("text_player_money", Ui("Panel_money", hud));
			// Placed in the same panel as the money text by going through its parent.
			ui.text_player_money_add = Text("text_player_money_add", ui.text_player_money.transform.parent.gameObject);
			ui.anim_player_money_add = ui.text_player_money_add.gameObject.AddComponent<Animator>();
			// Starts the animator in its hidden state, so the added-money text is not shown at
			// start.
			ui.anim_player_money_add.Play("add_money_hide");
			ui.audioSorce_money = camera.AddComponent<AudioSource>();
			var message = Ui("Panel_message", hud);
			message.AddComponent<Animator>();
			ui.text_message = Text("text_message", message);
			ui.text_time_world = Text("text_time_world", hud);
			var talking = Ui("Panel_talking", hud, false);
			ui.text_talking = Text("text_talking", talking);
			Text("text_skip", Ui("Button_skip", talking));
			Add<Image>("image_talker", talking);
			var congratulation = Ui("panel_congratulation", canvas, false);
			ui.panel_congratulation = congratulation.GetComponent<RectTransform>();
			ui.button_congratulation_ok = Add<Button>("button_congratulation_ok", congratulation);
			var licence_card = Ui("Panel_licence_card", congratulation);
			ui.driving_licence_sources.anim_driving_licence_cong = Add<Animator>("anim_driving_licence_cong", licence_card);
			ui.driving_licence_sources.anim_driving_licence_cong.gameObject.SetActive(false);
			ui.driving_licence_sources.cong_licences = new Text[3];
			// Modules with no text targets: only their keys are set here.
			ui.localization_modules = new[] { Module("Not_enough_money"), Module("New_job"), Module("New_mission"), Module("Promotion"), Module("You_bought"), Module("New_licence") };
			// the building entrances, in the order the game names them: 0 pizzeria, 3 driving school, 4 hotel (map marker 4), 6 the dealer
			ui.warps = new[]
			{
				Warp("Warp_Pizzeria", new Vector3(30, 0, 10)), Warp("Warp_Home", new Vector3(-20, 0, -30)), Warp("Warp_Clothes_shop", new Vector3(45, 0, -15)),
				Warp("Warp_Driving_school", new Vector3(10, 0, -50)), Warp("Warp_Hotel", new Vector3(-40, 0, 25)), Warp("Warp_Garage", new Vector3(-55, 0, -5)),
				Warp("Warp_Dealer", new Vector3(60, 0, 40)),
			};
			// Only five warp names are matched there; Warp_Clothes_shop and Warp_Garage get no
			// entrance or room from it.
			Buildings.Build(ui.warps);
			// Takes the pizzeria by its index 0, so the order of ui.warps must stay as written.
			Pizza_job.Build(ui.warps[0], scooter);
			// -1 has every bit set, so it covers all layers; ~(1 << 9) covers every layer except
			// 9.
			ui.layer_masks = new LayerMask[] { -1, ~(1 << 9) };
			ui.skidmarks = Obj("Skidmarks").AddComponent<Skidmarks>();
			ui.scr_arrow = Obj("Arrow").AddComponent<LookAtTargetController>();
			ui.scr_arrow.gameObject.SetActive(false);
			// Runs after every hand-set UI_element field so only the remaining ones get
			// placeholders; Phone.Build later overwrites some of these with its own widgets.
			Fill(ui, hud);

			// the phone and the maps
			game_ui.panels.playerControl = Ui("playerControl", hud);
			game_ui.panels.vehicleControl = Ui("vehicleControl", hud, false);
			game_ui.panels.tachometer = Ui("tachometer", game_ui.panels.vehicleControl, false);
			// The phone's screen: every phone app below is an inactive child of it.
			game_ui.panels.bigMap = Ui("bigMap", canvas, false);
			game_ui.panels.phone_icons = Add<Animator>("phone_icons", game_ui.panels.bigMap);
			var phone_screen = game_ui.panels.bigMap;
			foreach (string app in new[] { "phone_loop_load", "phone_map", "phone_driving_licencies", "phone_works", "phone_stats", "phone_buildings", "phone_sms", "phone_bank" })
				typeof(Panels).GetField(app).SetValue(game_ui.panels, Ui(app, phone_screen, false));
			game_ui.panels.aim_descriptions = Ui("aim_descriptions", hud, false);
			game_ui.panels.button_get_in_vehicle = Ui("button_get_in_vehicle", hud, false);
			// Runs before Fill(game_ui, hud), so the Works app's fields are set by hand rather
			// than left to placeholders.
			Phone_works(game_ui);
			game_ui.phone_stats_source = new[] { new Stats_info_source { pprefs_key = "amount_hungry" }, new Stats_info_source { pprefs_key = "amount_energy" }, new Stats_info_source { pprefs_key = "amount_mood" } };
			game_ui.localization_modules = new Localization_module[0];
			game_ui.mapUI.miniMapView = Obj("MiniMap_camera").AddComponent<Camera>();
			game_ui.mapUI.bigMapView = Obj("BigMap_camera").AddComponent<Camera>();
			game_ui.mapUI.bigMapView.orthographic = true;
			// An orthographic size is half the view height, so this camera sees 600 units of the
			// city from 400 units up.
			game_ui.mapUI.bigMapView.orthographicSize = 300;
			game_ui.mapUI.bigMapView.transform.position = new Vector3(0, 400, 0);
			// Off until it is needed, so it does not render at start.
			game_ui.mapUI.bigMapView.enabled = false;
			game_ui.mapUI.mapPlane = Obj("Map_plane").transform;
			game_ui.mapUI.mapPlane.position = new Vector3(0, -250, 0);
			game_ui.mapUI.mapPlane.gameObject.AddComponent<MoveMap>().enabled = false;
			game_ui.mapUI.playerIcon = Obj("Player_icon");
			game_ui.mapUI.playerIcon.AddComponent<SpriteRenderer>();
			game_ui.mapUI.radar_border_dist = 50;
			game_ui.panels.miniMap = Ui("miniMap", hud);
			Fill(game_ui, hud);
			game_ui.scr_gta_start = Obj("Gta_start").AddComponent<gta_start>();
			game_ui.scr_gta_start.anim = game_ui.scr_gta_start.gameObject.AddComponent<Animator>();
			// Needs phone_sms to have the big map as its parent, where the new-message app icon is
			// put.
			game_ui.scr_App_SMS = Sms(game_ui.panels.phone_sms, hud);
			// the map legend: the entrances (0-6), the player's vehicles (7, 8), the builder's room (9); the buildings for sale follow from 10, where Pointer_Buy_room pins them
			var builder_room = Builder_job.Build(player).scr_Warp_Room.GetComponent<Radar_target>();
			// The legend gets 7 warps, 2 vehicles and the builder's room, so 10 targets at indices
			// 0 to 9; Map sizes its toggles and icons to that count.
			game_ui.scr_Map_manager = Map(game_ui.panels.phone_map, ui.warps.Concat(ui.player_vehicles.Select(v => v.GetComponent<Radar_target>())).Append(builder_room).ToArray());
			game_ui.scr_Objectives_manager = Objectives(game_ui.panels.miniMap, congratulation);
			// Runs after the map manager is set and after Buildings.Build has made the Warehouse,
			// since Phone finds the buildings for sale with FindObjectsOfType and appends them at
			// index 10.
			Phone.Build(ui, game_ui);
			Story.Build(ui, game_ui, hud);
			Shops.Build(camera, hud, game_ui.panels.phone_bank);

			var traffic = Obj("Traffic");
			traffic.AddComponent<TSTrafficSpawner>();
			traffic.AddComponent<Options_loader>();
			Garbage_job.Build();
			Apartment.Register();
			Minigames.Register();
			Thief_job.Build(player, car);
			Living_city.Build(player, car, hud);
			Police.Build(ui, hud);
		}

		public static GameObject Scooter(Vector3 position)
		{
			var scooter = Obj("Scooter");
			scooter.transform.position = position;
			scooter.AddComponent<Rigidbody>();
			scooter.AddComponent<BoxCollider>();
			scooter.AddComponent<BikeControl>();
			var bike = scooter.AddComponent<BikeComponents>();
			bike.handleTrigger = Obj("Handle_trigger", scooter).transform;
			bike.handleTrigger.localPosition = new Vector3(-0.8f, 0, 0);
			bike.handleTriggerRight = Obj("Handle_trigger_right", scooter).transform;
			bike.handleTriggerRight.localPosition = new Vector3(0.8f, 0, 0);
			// Loads its radar sprite as "Sprites/radar_Scooter" and draws above the warps, which
			// use order 3.
			Radar(scooter, 5);
			return scooter;
		}

		public static GameObject Car(string name, Vector3 position)
		{
			var car = Obj(name);
			car.transform.position = position;
			car.AddComponent<Rigidbody>();
			// With its center at 0.75, half of the 1.5 height reaches down to y 0, so the collider
			// sits on the car's origin.
			car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			car.GetComponent<BoxCollider>().center = new Vector3(0, 0.75f, 0);
			var control = car.AddComponent<VehicleControl>();
			control.carSounds.openDoor = car.AddComponent<AudioSource>();
			control.carSounds.closeDoor = car.AddComponent<AudioSource>();
			var parts = car.AddComponent<CarComponents>();
			parts.handleTrigger = Obj("Handle_trigger", car).transform;
			parts.handleTrigger.localPosition = new Vector3(-1.3f, 0, 0.5f);
			parts.handleTrigger_right = Obj("Handle_trigger_right", car).transform;
			parts.handleTrigger_right.localPosition = new Vector3(1.3f, 0, 0.5f);
			// The get-in trigger is the same transform as the right handle.
			parts.getIn_trigger = parts.handleTrigger_right;
			parts.sitPoint = Obj("Sit_point", car).transform;
			parts.sitPoint_right = Obj("Sit_point_right", car).transform;
			parts.sitPoint.localPosition = new Vector3(-0.4f, 0.5f, 0);
			parts.sitPoint_right.localPosition = new Vector3(0.4f, 0.5f, 0);
			parts.camera_get_in_left = Obj("Camera_get_in_left", car).transform;
			parts.material_car = Resources.Load<Material>("Materials/car");
			parts.path_points = new Transform[0];
			Radar(car, 5);
			return car;
		}

		/// <summary>
		/// Pairs an object with its radar icon: the sprite is loaded by the object's name, so
		/// renaming the object changes which sprite is looked up.
		/// </summary>
		public static Radar_target Radar(GameObject target, int order)
		{
			var radar = target.AddComponent<Radar_target>();
			radar.isAddInStart = true;
			radar.radar_source.sprite = Resources.Load<Sprite>("Sprites/radar_" + target.name);
			radar.radar_source.sortingOrder = order;
			return radar;
		}

		static Radar_target Warp(string name, Vector3 position)
		{
			var warp = Obj(name);
			warp.transform.position = position;
			warp.AddComponent<BoxCollider>().isTrigger = true;
			// Order 3 puts the warp icons below the vehicles, which use 5.
			return Radar(warp, 3);
		}

		// the Works app: a row per job (built as Find_elements reads it) and the panels of promotion demands
		static void Phone_works(GameUI game_ui)
		{
			var scroll = game_ui.panels.phone_works.AddComponent<ScrollRect>();
			var content = Ui("Content", game_ui.panels.phone_works);
			scroll.content = content.GetComponent<RectTransform>();
			// Each job row and demand panel takes one 600 by 120 cell of the grid.
			content.AddComponent<GridLayoutGroup>().cellSize = new Vector2(600, 120);
			// Made here so it is the first grid child; the demand loop below reuses it as panel 0
			// instead of building a new one.
			var demands_name = Ui("Demands_name", content, false);
			Text("text_promo_needed", demands_name);
			Add<Image>("image_promo_up", demands_name);
			var rows = new Work_info_element[job_keys.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				var row = Ui("Work_" + job_keys[i], content);
				Add<Image>("Image_Arrow", Ui("Button_Arrow", row));
				var icon = Ui("Icon", row);
				Add<Image>("image_work_icon", icon);
				Text("Text_works", icon);
				var line = Ui("Line_fon", row);
				Text("Text_lvl", line);
				Text("Text_progress", line);
				Add<Image>("Line_promotion", line);
				// The child names follow what Find_elements reads, so they must not change without
				// it.
				rows[i] = new Work_info_element
				{
					name_localize_key = "Job_" + job_keys[i], pprefs_key_job = job_keys[i], experiense_start = 100, experiense_multipler = 2,
					sprite_icon_work = Resources.Load<Sprite>("Sprites/work_" + job_keys[i]),
					source = new Work_info_source { panels_father = row, fon_outline = row.AddComponent<Outline>(), text_not_received = Text("Text_not_received", row) },
				};
			}
			// what each job asks before its next level
			rows[0].lvl_demands = new[] { new Work_lvl_demands(), new Work_lvl_demands { b_licence = true, pPrefs_key_licencies = "DrLicence0", name_licence = "A" } };
			// Row 0 has two levels: the first asks nothing, the second licence A.
			rows[1].lvl_demands = new[] { new Work_lvl_demands { b_licence = true, pPrefs_key_licencies = "DrLicence2", name_licence = "C" } };
			rows[2].lvl_demands = new[] { new Work_lvl_demands { b_char = true, pPrefs_key_char = "Muscles", lk_name_char = "Muscles", f_need_char = 20 } };
			rows[3].lvl_demands = new[] { new Work_lvl_demands { b_work_lvl = true, pPrefs_key_work = "Garbagerlvl", name_work = "Garbager", need_work_lvl = 1 } };
			game_ui.phone_work_info_elements = rows;
			// Index i here lines up with the what array below and with
			// phone_work_info_panels_demands.
			string[] panel_names = { "Demands_name", "Demands_char", "Demands_char2", "Demands_licence", "Demands_work_lvl", "Demands_vehicle", "Demands_clothes", "Demands_clothes2" };
			game_ui.phone_work_info_panels_demands = new Transform[panel_names.Length];
			for (int i = 0; i < panel_names.Length; i++)
			{
				var panel = i == 0 ? demands_name : Ui(panel_names[i], content, false);
				game_ui.phone_work_info_panels_demands[i] = panel.transform;
				var line = Ui("Line_fon", panel);
				Text("text_characteristic_needed", line);
				Add<Image>("image_char_line_needed", line);
				Text("text_characteristic_value", line);
				var icon = Ui("Icon", panel);
				// Names the icon children by panel, e.g. i = 3 gives "text_licence_needed" and
				// "image_licence_needed".
				string what = new[] { "", "", "", "licence", "work_lvl", "vehicle", "clothes", "clothes" }[i];
				Text("text_" + what + "_needed", icon);
				Add<Image>("image_" + what + "_needed", icon);
			}
			game_ui.phone_work_info_source_demands.sprites_promo_up = new Sprite[2];
			game_ui.phone_work_info_source_demands.localization_modules = new[] { Module("Licence"), Module("Vehicle"), Module("Clothes"), Module("Promotion_needs"), Module("Works") };
			// Called last, after the rows and the demand panels are in place.
			game_ui.Find_elements();
		}

		static App_SMS Sms(GameObject panel, GameObject hud)
		{
			var app = panel.AddComponent<App_SMS>();
			// Three messages, each with its own keys, e.g. message 1 uses sms_sender_1, sms_text_1
			// and the saved key sms_1.
			app.sms = new SMS[3];
			for (int i = 0; i < app.sms.Length; i++)
			{
				var sms = Ui("SMS_" + i, panel, false).AddComponent<SMS>();
				sms.key_loc_sender = "sms_sender_" + i;
				sms.key_loc_sms = "sms_text_" + i;
				sms.pprefs_key = "sms_" + i;
				sms.text_sender = Text("text_sender", sms.gameObject);
				sms.text_sms = Text("text_sms", sms.gameObject);
				sms.image_new = Add<Image>("image_new", sms.gameObject);
				app.sms[i] = sms;
			}
			// The second marker goes on the panel's parent, the big map, so the app icon shows the
			// new message there.
			app.go_new_sms_ident = new[] { Ui("New_sms_phone_icon", hud, false), Ui("New_sms_app_icon", panel.transform.parent.gameObject, false) };
			return app;
		}

		static Map_manager Map(GameObject panel, Radar_target[] targets)
		{
			// on the main camera with the other managers: its Start reads the pins saved in map_status_<i> (then the buildings for sale pin theirs)
			var map = Camera.main.gameObject.AddComponent<Map_manager>();
			var legend = Ui("Map_legend", panel);
			map.ratar_targets = targets;
			// Left as nulls, so Fill names them toggles0, icons0 and so on under the legend, the
			// same pattern Phone uses for the targets it appends.
			map.toggles = new Toggle[targets.Length];
			map.icons = new Image[targets.Length];
			map.localization_module = new[] { Module("Map_legend", Text("text_map_legend", legend)) };
			Fill(map, legend);
			return map;
		}

		static Objectives_manager Objectives(GameObject mini_map, GameObject congratulation)
		{
			var objectives = Ui("Objectives", mini_map).AddComponent<Objectives_manager>();
			objectives.isRemoving_needs = true;
			objectives.panel_congratulation = congratulation;
			objectives.needs = new Needs { speed_hungry = 6, speed_energy = 10, speed_mood = 8 };
			// Fill creates the glow images, which the loop below then requires to be non-null.
			Fill(objectives.needs, objectives.gameObject);
			foreach (Image glow in new[] { objectives.needs.image_hungry_glow, objectives.needs.image_energy_glow, objectives.needs.image_mood_glow })
			{
				glow.enabled = false;
				glow.gameObject.AddComponent<Animator>().enabled = false;
				glow.gameObject.AddComponent<AudioSource>();
			}
			objectives.aim_sources = new Objectives_manager.AIM_source[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = new Objectives_manager.AIM_source();
				// Each slot is filled inside its own Aim_i panel, so its anim_effects exists
				// before the audio source is added.
				Fill(slot, Ui("Aim_" + i, objectives.gameObject));
				slot.anim_effects.gameObject.AddComponent<AudioSource>();
				objectives.aim_sources[i] = slot;
			}
			// 0 career, 1 work (1 + job), 2 food (pizzeria meals), 3 sport, 4 things to buy
			int[] counts = { 4, 5, 6, 4, 5 };
			string[] names = { "career", "work", "food", "sport", "subject" };
			objectives.aim_types = new Aims_type[counts.Length];
			for (int i = 0; i < counts.Length; i++)
			{
				var aims = new Aim[counts[i]];
				for (int j = 0; j < aims.Length; j++)
					aims[j] = new Aim { key_localization = "aim_" + i + j, add_mood_value = 0.1f, sprite = Resources.Load<Sprite>("Sprites/aim_" + i + j) };
				objectives.aim_types[i] = new Aims_type { insp_name = names[i], aims = aims };
			}
			var dream_panel = Ui("Dream", objectives.gameObject);
			objectives.dream_manager = new Dream_manager
			{
				image_dream = Add<Image>("image_dream", Ui("Dream_icon", dream_panel)),
				text_description = Text("text_description", Ui("Dream_text", Ui("Dream_box", dream_panel))),
				dreams = new[]
				{
					new Dream { name = "Scooter", localization = Module("dream_0"), cost = 5000, sprite = Resources.Load<Sprite>("Sprites/dream_0") },
					new Dream { name = "Car", localization = Module("dream_1"), cost = 50000, sprite = Resources.Load<Sprite>("Sprites/dream_1") },
					new Dream { name = "House", localization = Module("dream_2"), cost = 1000000, sprite = Resources.Load<Sprite>("Sprites/dream_2") },
				},
			};
			objectives.message_manager = new Mission_Message();
			// Runs last, once needs, aims and the dream manager are set, so only the remaining
			// fields get placeholders.
			Fill(objectives, objectives.gameObject);
			return objectives;
		}

		/// <summary>The camera's pool: what the jobs take from it by name.</summary>
		public static List<main_pool> Pool_entries() => new List<main_pool>(Builder_job.Pool_entries()) { Garbage_job.Arrows(), Pizza_job.Pizzas(), Pizza_job.Clients() };
	}
}
