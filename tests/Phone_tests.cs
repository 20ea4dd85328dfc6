/*
 * Drives the city's phone, map and vehicle dashboard through their buttons and checks the results
 * in scene objects, saved PlayerPrefs and logged errors. Each test first loads the city through
 * City, which writes its PlayerPrefs before the scene reads them. Most tests then open the phone
 * with the big map button and choose an app by index with Button_phone; the negative indices go
 * back, close the open app or open the store. Game_ui and Icon are looked up again on every call,
 * so they reach the scene that was just loaded. Engine.Frames advances frames so that UI changes
 * take effect before the assertions run.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

public class Phone_tests
{
	/// <summary>
	/// Game_ui is read from the main camera on every use, so each test gets the instance in the
	/// city it loaded and not one left over from an earlier test.
	/// </summary>
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();
	/// <summary>
	/// Icon returns the radar entry whose target object has the given name. First throws when no
	/// entry matches, so a missing target fails the test here.
	/// </summary>
	static Radar_Source Icon(string target) => Game_ui.mapUI.radar_source.First(r => r.target.name == target);

	/// <summary>
	/// City loads the city with story mission 2 and 1000 money written to PlayerPrefs, then runs
	/// the optional save action so that a test can add or override keys before the scene reads
	/// them.
	/// </summary>
	static void City(System.Action save = null) => Scenes.Start_city(() => { PlayerPrefs.SetInt("Story_mission", 2); PlayerPrefs.SetInt("player_money", 1000); save?.Invoke(); });

	static void Open_phone()
	{
		// Opening the big map also opens the phone; the two frames let the panels and cameras
		// switch before any app button is pressed.
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
	}

	[Fact]
	public void The_big_map_pauses_the_city_and_closing_it_restores_the_city()
	{
		City();
		// The request count is read before opening, so the assertion below checks that opening the
		// map adds exactly one interstitial request, whatever the load has already requested.
		int ads = AdmobAd.Instance().interstitial_requests.Count;
		// The moved scooter's icon keeps the x and z of (12, 0, -7) and sits at height -245, as
		// the assertion below expects.
		GameObject.Find("Scooter").transform.position = new Vector3(12, 0, -7);
		// The phone clock shows 9 hours and 5 minutes as "09:05", with both fields padded to two
		// digits.
		UI_element.Set_World_Time(9, 5);
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Assert.True(Game_ui.panels.bigMap.activeSelf);
		// With timeScale at 0 the city is paused while the map is open, and the player camera and
		// controls are off, so no input moves the player behind the map.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(Game_ui.panels.playerControl.activeSelf);
		Assert.True(Game_ui.mapUI.bigMapView.enabled);
		Assert.False(Game_ui.mapUI.miniMapView.enabled);
		Assert.True(Game_ui.mapUI.mini_map_black.gameObject.activeSelf);
		Assert.Equal(new Vector3(12, -245, -7), Icon("Scooter").radar_icon.position);
		Assert.Equal("09:05", Game_ui.phone_work_info_source_demands.text_time_mobile.text);
		Assert.Equal(ads + 1, AdmobAd.Instance().interstitial_requests.Count);
		// MapSize takes a change in size; after -50 the big map camera is expected at orthographic
		// size 250.
		Game_ui.MapSize(-50);
		Assert.Equal(250f, Game_ui.mapUI.bigMapView.orthographicSize);

		// Pressing the same button again closes the map, so the button toggles the map.
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Assert.False(Game_ui.panels.bigMap.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.True(Game_ui.mapUI.miniMapView.enabled);
		Assert.False(Game_ui.mapUI.mini_map_black.gameObject.activeSelf);
		Assert.True(Game_ui.scr_gta_start.anim.GetCurrentAnimatorStateInfo(0).IsName("Start"));
		// Engine.Errors collects what was logged as an error during the run; an empty list means
		// no exception or error came up.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_back_button_leaves_an_app_then_closes_the_map_giving_the_driver_the_car_back()
	{
		City();
		var car = GameObject.Find("Car");
		// The player gets into the car first, so closing the map has to restore the vehicle camera
		// and controls instead of the player's.
		Camera.main.GetComponent<GameControl>().GetInVehicle(car.GetComponent<CarComponents>().handleTrigger);
		Engine.Frames(1);
		Open_phone();
		Assert.False(Camera.main.GetComponent<VehicleCamera>().enabled);
		Assert.False(Game_ui.panels.vehicleControl.activeSelf);
		// App 3 is the stats app. The first -1 leaves it for the icon grid and keeps the map open.
		Game_ui.Button_phone(3);
		Game_ui.Button_phone(-1);
		Engine.Frames(2);
		Assert.True(Game_ui.panels.bigMap.activeSelf);
		Assert.False(Game_ui.panels.phone_stats.activeSelf);
		Assert.True(Game_ui.panels.phone_icons.gameObject.activeSelf);
		// A second -1 with no app open closes the map. With the player in the car, the vehicle
		// camera and controls come back and the player camera and controls stay off.
		Game_ui.Button_phone(-1);
		Engine.Frames(2);
		Assert.False(Game_ui.panels.bigMap.activeSelf);
		Assert.True(Camera.main.GetComponent<VehicleCamera>().enabled);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.True(Game_ui.panels.vehicleControl.activeSelf);
		Assert.False(Game_ui.panels.playerControl.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Radar_icons_mark_their_targets_on_the_minimap()
	{
		City();
		var scooter = Icon("Scooter");
		var icon = scooter.radar_icon.GetComponent<SpriteRenderer>();
		// Each icon object is named after its target and drawn with the source's sprite and scale,
		// at sorting order 5 on layer 9.
		Assert.Equal("Radar_Target___Scooter", scooter.radar_icon.name);
		Assert.Equal(scooter.sprite, icon.sprite);
		Assert.Equal(5, icon.sortingOrder);
		Assert.Equal(9, icon.gameObject.layer);
		Assert.Equal(scooter.scale, scooter.radar_icon.localScale);
		var player = GameObject.FindWithTag("Player").transform;
		player.position = new Vector3(3, 0, 4);
		player.eulerAngles = new Vector3(0, 30, 0);
		// With isInBorder set, the icon stays on the edge of the minimap when its target is far
		// away, as traced below.
		scooter.isInBorder = true;
		GameObject.Find("Scooter").transform.position = new Vector3(10, 0, 20);
		Engine.Frames(1);
		Assert.Equal(new Vector3(10, -245, 20), scooter.radar_icon.position);
		// The player icon takes the player's x and z at the icon height and copies the player's 30
		// degree yaw.
		Assert.Equal(new Vector3(3, -245, 4), GameUI.instPlayerIcon.transform.position);
		Assert.Equal(30f, GameUI.instPlayerIcon.transform.eulerAngles.y, 3);
		// The player stands at (3, 0, 4) and the scooter is 300 units away at (3, 0, 304). The
		// pinned icon is held 50 units from the player in that direction, so z = 4 + 50 = 54.
		GameObject.Find("Scooter").transform.position = new Vector3(3, 0, 304);
		Engine.Frames(1);
		Assert.Equal(new Vector3(3, -245, 54), scooter.radar_icon.position);

		// Enable_radar_vehicle hides and shows the vehicle icons through their active state.
		Camera.main.GetComponent<UI_element>().Enable_radar_vehicle(false);
		Assert.False(scooter.radar_icon.gameObject.activeSelf);
		Camera.main.GetComponent<UI_element>().Enable_radar_vehicle(true);
		Assert.True(scooter.radar_icon.gameObject.activeSelf);

		var car = Icon("Car");
		// The car's id and the list length are read before the scooter is destroyed, so the shift
		// can be checked afterwards.
		int car_id = car.id_radar, count = Game_ui.mapUI.radar_source.Count;
		Object.Destroy(GameObject.Find("Scooter"));
		Engine.Frames(1);
		// Unity's bool conversion is false for a destroyed object, so this checks that the icon
		// went away with its target.
		Assert.False(scooter.radar_icon);
		Assert.Equal(count - 1, Game_ui.mapUI.radar_source.Count);
		// Removing the scooter's entry moves the later car entry down by one, and its id_radar is
		// lowered to match, so id_radar stays equal to its index in radar_source.
		Assert.Equal(car_id - 1, car.id_radar);
		Assert.Same(car, Game_ui.mapUI.radar_source[car.id_radar]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_map_legend_pins_and_dims_the_places()
	{
		// map_status_4 saved as 1 before the load pins place 4. Place 0 is expected pinned without
		// any key, and place 1 unpinned.
		City(() => PlayerPrefs.SetInt("map_status_4", 1));
		var map = Game_ui.scr_Map_manager;
		Assert.True(map.ratar_targets[0].radar_source.isInBorder);
		Assert.True(map.ratar_targets[4].radar_source.isInBorder);
		Assert.False(map.ratar_targets[1].radar_source.isInBorder);
		Open_phone();
		// App 0 is the map legend; its toggles mirror the saved pin states.
		Game_ui.Button_phone(0);
		Engine.Frames(2);
		Assert.True(map.toggles[4].isOn);
		Assert.False(map.toggles[1].isOn);
		Assert.Equal(map.ratar_targets[1].radar_source.sprite, map.icons[1].sprite);
		// An unpinned place's icon is drawn at half alpha and a pinned one at full alpha.
		Assert.Equal(0.5f, map.ratar_targets[1].radar_source.radar_icon.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(1f, map.ratar_targets[4].radar_source.radar_icon.GetComponent<SpriteRenderer>().color.a);

		// Take_id_toggle picks the place that the next Change call acts on, so each pair must keep
		// this order. Change saves map_status_<id> as 1 or 0 and sets the pin.
		map.Take_id_toggle(1);
		map.Change(true);
		map.Take_id_toggle(4);
		map.Change(false);
		Assert.Equal(1, PlayerPrefs.GetInt("map_status_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("map_status_4"));
		Assert.Equal(1f, map.ratar_targets[1].radar_source.radar_icon.GetComponent<SpriteRenderer>().color.a);
		Assert.True(map.ratar_targets[1].radar_source.isInBorder);
		// The pins are checked again after the map closes, so the changes made in the legend must
		// survive closing it.
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Assert.True(map.ratar_targets[1].radar_source.isInBorder);
		Assert.False(map.ratar_targets[4].radar_source.isInBorder);

		// Place_in_border and UnPlace_in_border set the pin, the legend toggle and the saved key
		// together.
		map.Place_in_border(2);
		Assert.True(map.ratar_targets[2].radar_source.isInBorder);
		Assert.True(map.toggles[2].isOn);
		Assert.Equal(1, PlayerPrefs.GetInt("map_status_2"));
		map.UnPlace_in_border(2);
		Assert.False(map.ratar_targets[2].radar_source.isInBorder);
		Assert.False(map.toggles[2].isOn);
		Assert.Equal(0, PlayerPrefs.GetInt("map_status_2"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_works_app_shows_each_job_and_the_demands_of_its_promotion()
	{
		// Pizza delivery at level 1 with 50 experience, which the works app reads when it opens.
		City(() => { PlayerPrefs.SetInt("Pizza_deliverylvl", 1); PlayerPrefs.SetFloat("Pizza_deliveryexp", 50); });
		Open_phone();
		Game_ui.Button_phone(1);
		Assert.True(Game_ui.panels.phone_works.activeSelf);
		Assert.False(Game_ui.panels.phone_icons.gameObject.activeSelf);
		var pizza = Game_ui.phone_work_info_elements[0].source;
		Assert.Equal("Pizza delivery", pizza.text_work_name.text);
		Assert.Equal(Game_ui.phone_work_info_elements[0].sprite_icon_work, pizza.image_work_icon.sprite);
		Assert.Equal("LVL1", pizza.text_work_lvl.text);
		// 50 of the 200 needed for the next level shows as "50/200" and fills the bar to 50 / 200
		// = 0.25.
		Assert.Equal("50/200", pizza.text_work_progres.text);
		Assert.Equal(0.25f, pizza.image_cur_lvl.fillAmount);
		Assert.False(pizza.text_not_received.gameObject.activeSelf);
		// The not-received label is hidden on the pizza row, at level 1, and shown on row 1.
		Assert.True(Game_ui.phone_work_info_elements[1].source.text_not_received.gameObject.activeSelf);
		Assert.True(pizza.image_arrow.transform.parent.gameObject.activeSelf);
		Assert.False(Game_ui.phone_work_info_elements[2].source.image_arrow.transform.parent.gameObject.activeSelf);

		// Button_phone_works toggles a row's demand panels. The first press on row 0 shows panel 0
		// and the licence panel 3 and hides the others, such as panel 1.
		Game_ui.Button_phone_works(0);
		var panels = Game_ui.phone_work_info_panels_demands;
		Assert.True(panels[0].gameObject.activeSelf);
		Assert.True(panels[3].gameObject.activeSelf);
		Assert.False(panels[1].gameObject.activeSelf);
		Assert.Equal("Licence A", Game_ui.phone_work_info_source_demands.text_licence_needed.text);
		// The open panels are moved to directly after the row's own panel among its siblings, so
		// they appear under that row.
		Assert.Equal(pizza.panels_father.transform.GetSiblingIndex() + 1, panels[0].GetSiblingIndex());
		// While its panels are open the row loses its outline and its arrow is set to no rotation.
		// Closing them turns the arrow to 90 degrees on z.
		Assert.False(pizza.fon_outline.enabled);
		Assert.Equal(Quaternion.identity, pizza.image_arrow.transform.rotation);
		Game_ui.Button_phone_works(0);
		Assert.False(panels[0].gameObject.activeSelf);
		Assert.False(panels[3].gameObject.activeSelf);
		Assert.Equal(90f, pizza.image_arrow.transform.eulerAngles.z, 3);

		// Leaving the works app with -1 also gives the row its outline back.
		Game_ui.Button_phone(-1);
		Assert.False(Game_ui.panels.phone_works.activeSelf);
		Assert.True(Game_ui.panels.phone_icons.gameObject.activeSelf);
		Assert.True(pizza.fon_outline.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Experience_raises_the_level_only_when_the_demands_are_met()
	{
		City(() => PlayerPrefs.SetFloat("Thiefexp", 60));
		var ui = Camera.main.GetComponent<UI_element>();
		// The test expects this message to raise Thiefexp from 60 to 99 while the Thief level
		// stays 0 and no congratulation shows, because a demand for the next level is not yet met.
		Game_ui.Take_message_phone_work("03045");
		Assert.Equal(99f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.Equal(0, PlayerPrefs.GetInt("Thieflvl"));
		Assert.False(ui.panel_congratulation.gameObject.activeSelf);

		// With Garbagerlvl at 1 the same message promotes Thief to level 1, leaves 44 experience
		// and shows the congratulation with the Thief row's icon.
		PlayerPrefs.SetInt("Garbagerlvl", 1);
		Game_ui.Take_message_phone_work("03045");
		Assert.Equal(1, PlayerPrefs.GetInt("Thieflvl"));
		Assert.Equal(44f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.True(ui.panel_congratulation.gameObject.activeSelf);
		Assert.Equal("Promotion !", ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal(Game_ui.phone_work_info_elements[3].sprite_icon_work, ui.driving_licence_sources.image_cong_work.sprite);

		// Another message adds experience, bringing it to 144, and gives no second promotion.
		Game_ui.Take_message_phone_work("03100");
		Assert.Equal(144f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.Equal(1, PlayerPrefs.GetInt("Thieflvl"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Every_kind_of_demand_holds_the_promotion_and_is_listed_until_met()
	{
		City(() => PlayerPrefs.SetFloat("Muscles", 0.2f));
		// Row 2's demands become a single entry with every kind of demand turned on; two of them
		// read the same Muscles key, one at 20 and one at 50.
		Game_ui.phone_work_info_elements[2].lvl_demands = new[] { new Work_lvl_demands
		{
			b_char = true, pPrefs_key_char = "Muscles", lk_name_char = "Muscles", f_need_char = 20,
			b_char2 = true, pPrefs_key_char2 = "Muscles", lk_name_char2 = "Muscles", f_need_char2 = 50,
			b_licence = true, pPrefs_key_licencies = "DrLicence1", name_licence = "B",
			b_work_lvl = true, pPrefs_key_work = "Pizza_deliverylvl", name_work = "Pizza", need_work_lvl = 2,
			b_vehicle = true, name_vehicle = "Car",
			b_clothes = true, pPrefs_key_clothes = "shirt3", descrc_closes = "red", name_clothes = "shirt",
			b_clothes2 = true, pPrefs_key_clothes2 = "pant0", descrc_closes2 = "blue", name_clothes2 = "jeans",
		} };
		Open_phone();
		Game_ui.Button_phone(1);
		Game_ui.Button_phone_works(2);
		var panels = Game_ui.phone_work_info_panels_demands;
		var texts = Game_ui.phone_work_info_source_demands;
		// Panel 3 is the licence panel. With Muscles saved as 0.2, the panel for the demand of 20
		// is hidden and the one for 50 shows "50", so the saved fraction is compared on a 0 to 100
		// scale.
		Assert.Equal(new[] { true, false, true, true, true, true, true, false }, panels.Select(p => p.gameObject.activeSelf));
		Assert.Equal("Muscles", texts.text_characteristic2_needed.text);
		Assert.Equal("50", texts.text_characteristic2_value_needed.text);
		Assert.Equal("Licence B", texts.text_licence_needed.text);
		Assert.Equal("Pizza 2", texts.text_work_lvl_needed.text);
		Assert.Equal("Vehicle Car", texts.text_vehicle_needed.text);
		Assert.Equal("Clothes red shirt", texts.text_clothes_needed.text);

		// Each action meets one of the listed demands that is still unmet.
		System.Action[] meet = { () => PlayerPrefs.SetFloat("Muscles", 0.5f), () => PlayerPrefs.SetInt("DrLicence1", 3), () => PlayerPrefs.SetInt("Pizza_deliverylvl", 2), () => PlayerPrefs.SetInt("buy_car", 1), () => PlayerPrefs.SetInt("shirt3", 1) };
		foreach (var m in meet)
		{
			// Check_work_demands returns true while any demand is unmet, so it is asserted before
			// each action and only turns false after the last one.
			Assert.True(Game_ui.Check_work_demands(2));
			m();
		}
		Assert.False(Game_ui.Check_work_demands(2));
		// Two presses close and reopen the panels so they are rebuilt from the demands now met,
		// which leaves only panel 0.
		Game_ui.Button_phone_works(2);
		Game_ui.Button_phone_works(2);
		Assert.Equal(new[] { true, false, false, false, false, false, false, false }, panels.Select(p => p.gameObject.activeSelf));

		// With Builderlvl at 1 and the works app reopened, row 2 reports no unmet demand and shows
		// no demand panel at all.
		PlayerPrefs.SetInt("Builderlvl", 1);
		Game_ui.Button_phone(-1);
		Game_ui.Button_phone(1);
		Assert.False(Game_ui.Check_work_demands(2));
		Game_ui.Button_phone_works(2);
		Assert.DoesNotContain(panels, p => p.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_stats_app_shows_the_needs()
	{
		City(() => { PlayerPrefs.SetFloat("amount_hungry", 0.5f); PlayerPrefs.SetFloat("amount_energy", 1); PlayerPrefs.SetFloat("amount_mood", 0.1f); });
		Game_ui.scr_Objectives_manager.needs.amount_hungry = 0.45f; // the needs have fallen since the load
		Open_phone();
		Game_ui.Button_phone(3);
		Assert.True(Game_ui.panels.phone_stats.activeSelf);
		var needs = Game_ui.scr_Objectives_manager.needs;
		// Each need is shown as (int)(v * 100), so 0.45 shows "45" and 0.1 shows "10", and the bar
		// fill takes the raw fraction.
		Assert.Equal(new[] { needs.amount_hungry, needs.amount_energy, needs.amount_mood }.Select(v => "" + (int)(v * 100)), Game_ui.phone_stats_source.Select(s => s.text_value.text));
		Assert.Equal(needs.amount_hungry, Game_ui.phone_stats_source[0].image_progres.fillAmount);
		// -2 closes the open app and returns to the icon grid without closing the map.
		Game_ui.Button_phone(-2);
		Assert.False(Game_ui.panels.phone_stats.activeSelf);
		Assert.True(Game_ui.panels.phone_icons.gameObject.activeSelf);
	}

	[Fact]
	public void The_licences_app_shows_the_licences_earned()
	{
		City(() => { PlayerPrefs.SetInt("DrLicence0", 3); PlayerPrefs.SetInt("DrLicence1", 1); PlayerPrefs.SetInt("DrLicence2", 2); });
		Open_phone();
		Game_ui.Button_phone(2);
		Assert.True(Game_ui.panels.phone_driving_licencies.activeSelf);
		// Licence values 3 and 2 show their licence and value 1 does not. Opening the app also
		// raises DrLicence2 from 2 to 3, as checked next.
		Assert.Equal(new[] { true, false, true }, Camera.main.GetComponent<UI_element>().driving_licence_sources.my_licences.Select(t => t.gameObject.activeInHierarchy));
		Assert.Equal(3, PlayerPrefs.GetInt("DrLicence2"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_buildings_app_checks_the_owned_ones_and_pins_them_on_the_minimap()
	{
		City();
		var app = Game_ui.panels.phone_buildings.GetComponent<Progr_static_buildings>();
		Open_phone();
		// The buildings panel is activated directly. It refreshes each time it becomes active,
		// which the second activation below shows after the ownership key changes.
		Game_ui.panels.phone_buildings.SetActive(true);
		Engine.Frames(1);
		Assert.Equal("Your buildings", app.text_your_buildings.text);
		Assert.Equal("Warehouse", app.localization_manager[0].translates[0].text_target[0].text);
		Assert.Equal("You get 200/day", app.localization_manager[0].translates[1].text_target[0].text);
		Assert.False(app.checks[0].activeSelf);
		Assert.True(app.localization_module[0].text_target[0].gameObject.activeSelf);
		Assert.Equal(app.colors[0], app.icons[0].color);
		Game_ui.Button_phone(-2);
		// Building_Warehouse set to 1 marks the building as owned: its check shows, its text hides
		// and its icon takes colors[1].
		PlayerPrefs.SetInt("Building_Warehouse", 1);
		Game_ui.panels.phone_buildings.SetActive(true);
		Assert.True(app.checks[0].activeSelf);
		Assert.False(app.localization_module[0].text_target[0].gameObject.activeSelf);
		Assert.Equal(app.colors[1], app.icons[0].color);

		// Chose_build opens the question panel for building 0, and Enable_in_minimap answers it
		// and closes it.
		app.Chose_build(0);
		Assert.True(app.panel_choise.activeSelf);
		Assert.Equal("Warehouse", app.text_icon_question.text);
		Assert.Equal(app.sprites[0], app.image_icon_question.sprite);
		app.Enable_in_minimap(false);
		Assert.False(app.panel_choise.activeSelf);
		// id_in_map gives the building's index among the map manager's targets, so the answer sets
		// that place's pin, its saved key and its legend toggle.
		var warehouse = Game_ui.scr_Map_manager.ratar_targets[app.id_in_map[0]];
		Assert.Equal("Warehouse", warehouse.name);
		Assert.False(warehouse.radar_source.isInBorder);
		Assert.Equal(0, PlayerPrefs.GetInt("map_status_" + app.id_in_map[0]));
		app.Chose_build(0);
		app.Enable_in_minimap(true);
		Assert.True(warehouse.radar_source.isInBorder);
		Assert.Equal(1, PlayerPrefs.GetInt("map_status_" + app.id_in_map[0]));
		Assert.True(Game_ui.scr_Map_manager.toggles[app.id_in_map[0]].isOn);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void An_sms_arrives_as_new_and_is_read_when_the_app_opens()
	{
		City();
		var sms = Game_ui.scr_App_SMS;
		// Active_SMS sets SMS 1 to status 1 and lights every new-message mark.
		App_SMS.Active_SMS(1);
		Assert.Equal(1, App_SMS.Check_sms_status(1));
		Assert.True(sms.go_new_sms_ident.All(g => g.activeSelf));
		Open_phone();
		// Opening the SMS app shows only the active messages, sets SMS 1 to status 2 and clears
		// the marks. The new badge still shows this first time and is hidden on the next opening.
		Game_ui.panels.phone_sms.SetActive(true);
		Engine.Frames(1);
		Assert.True(sms.sms[1].gameObject.activeSelf);
		Assert.False(sms.sms[0].gameObject.activeSelf);
		Assert.True(sms.sms[1].image_new.gameObject.activeSelf);
		Assert.Equal("Boss", sms.sms[1].text_sender.text);
		Assert.Equal("Good job tonight. You need a place to sleep: the hotel is on your map.", sms.sms[1].text_sms.text);
		Assert.Equal(2, App_SMS.Check_sms_status(1));
		Assert.DoesNotContain(sms.go_new_sms_ident, g => g.activeSelf);

		Game_ui.Button_phone(-2);
		Game_ui.panels.phone_sms.SetActive(true);
		Assert.False(sms.sms[1].image_new.gameObject.activeSelf);
		// Deactive_SMS hides the message and sets its status back to 0.
		App_SMS.Deactive_SMS(1);
		Assert.False(sms.sms[1].gameObject.activeSelf);
		Assert.Equal(0, App_SMS.Check_sms_status(1));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_store_button_opens_the_publishers_page()
	{
		City();
		Open_phone();
		// -3 opens the publisher's store search page, which the host records in
		// Application.OpenedURLs.
		Game_ui.Button_phone(-3);
		Assert.Equal(new[] { "market://search?q=pub:EltaZa" }, Application.OpenedURLs);
	}

	[Fact]
	public void The_dashboard_follows_the_car_while_the_player_drives()
	{
		City();
		var car = GameObject.Find("Car");
		var vehicle = Game_ui.vehicleUI;
		Assert.True(Camera.main.GetComponent<GameControl>().GetInVehicle(car.GetComponent<CarComponents>().handleTrigger));
		// A speed of 20 m/s forward shows as 20 × 3.6 = 72 km/h, in gear 2 with a green label.
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		Engine.Frames(2);
		Assert.True(Game_ui.panels.tachometer.activeSelf);
		Assert.True(Game_ui.panels.vehicleControl.activeSelf);
		Assert.False(Game_ui.panels.playerControl.activeSelf);
		Assert.Equal("72", vehicle.speedText.text);
		Assert.Equal("2", vehicle.gearText.text);
		Assert.Equal(Color.green, vehicle.gearText.color);
		// DeltaAngle turns the needle's 0 to 360 angle into -180 to 180, so the 285 degrees Unity
		// reports compares as -75.
		Assert.Equal(-75f, Mathf.DeltaAngle(0, vehicle.tachometerNeedle.rectTransform.eulerAngles.z), 3);
		Assert.Equal(1f, vehicle.barShiftGUI.rectTransform.localScale.x);

		// Getting out hides the vehicle controls and the tachometer and brings back the player
		// controls.
		Camera.main.GetComponent<GameControl>().GetOutVehicle();
		Engine.Frames(2);
		Assert.False(Game_ui.panels.vehicleControl.activeSelf);
		Assert.False(Game_ui.panels.tachometer.activeInHierarchy);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_gear_shows_N_R_or_its_number_on_a_car_and_a_bike()
	{
		City();
		var gear = Game_ui.vehicleUI.gearText;
		// The car and the scooter are each run through automatic and manual gears.
		foreach (string name in new[] { "Car", "Scooter" })
		{
			var vehicle = GameObject.Find(name);
			var door = name == "Car" ? vehicle.GetComponent<CarComponents>().handleTrigger : vehicle.GetComponent<BikeComponents>().handleTrigger;
			Camera.main.GetComponent<GameControl>().GetInVehicle(door);
			foreach (bool automatic in new[] { true, false })
			{
				vehicle.GetComponent<VehicleGauges>().automaticGear = automatic;
				var body = vehicle.GetComponent<Rigidbody>();
				body.velocity = Vector3.zero;
				Engine.Frames(1);
				// Standing still shows "N" in white, 5 m/s backwards shows "R" in red, and 30 m/s
				// forwards shows "3" in green, in either gear mode.
				Assert.Equal(("N", Color.white), (gear.text, gear.color));
				body.velocity = vehicle.transform.forward * -5;
				Engine.Frames(1);
				Assert.Equal(("R", Color.red), (gear.text, gear.color));
				body.velocity = vehicle.transform.forward * 30;
				Engine.Frames(1);
				Assert.Equal(("3", Color.green), (gear.text, gear.color));
			}
			// The player gets out before the next vehicle, so GetInVehicle always starts with the
			// player on foot.
			Camera.main.GetComponent<GameControl>().GetOutVehicle();
			Engine.Frames(1);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_editor_tools_find_the_rows_widgets_by_name_and_rename_them()
	{
		City();
		var row = Game_ui.phone_work_info_elements[3];
		// Three references are cleared, so Find_elements has to find them again by their paths
		// under the row and under demand panel 3.
		row.source.image_arrow = null;
		row.source.text_work_name = null;
		Game_ui.phone_work_info_source_demands.text_licence_needed = null;
		Game_ui.Find_elements();
		Assert.Same(row.source.panels_father.transform.Find("Button_Arrow/Image_Arrow").GetComponent<Image>(), row.source.image_arrow);
		Assert.Same(Game_ui.phone_work_info_panels_demands[3].Find("Icon/text_licence_needed").GetComponent<Text>(), Game_ui.phone_work_info_source_demands.text_licence_needed);
		// Find_elements also sets the works list's scroll content height, which is expected to be
		// 480.
		Assert.Equal(480f, Game_ui.panels.phone_works.GetComponent<ScrollRect>().content.sizeDelta.y);
		// Rename_work_info_elements writes each row's name text and icon from its element, so row
		// 3 gets "Thief".
		Game_ui.Rename_work_info_elements();
		Assert.Equal("Thief", row.source.text_work_name.text);
		Assert.Equal(row.sprite_icon_work, row.source.image_work_icon.sprite);
	}
}
