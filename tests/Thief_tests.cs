/*
 * Integration tests for the thief job, driven by a test Engine that steps frames and collects
 * errors. Each test starts from City, which writes the thief's state to PlayerPrefs through
 * B.City, and then calls Ask_dealer. The helpers that follow stand in for player input: they place
 * the player, fire triggers and buttons, fake touch swipes for the lock and phone minigames, and
 * spawn house prefabs. Because PlayerPrefs and the static fields of Mission_stealing outlive a
 * single test, helpers reset the ones they depend on before they use them. Assertions then check
 * localized texts, PlayerPrefs values and which objects are active.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using B = Buildings_tests;

public class Thief_tests
{
	/// <summary>
	/// These accessors are expression-bodied, so each use looks the object up again through
	/// Camera.main instead of keeping a value from an earlier test.
	/// </summary>
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameObject Player => Ui.player;
	static IK_Manager Hands => Player.GetComponent<IK_Manager>();
	/// <summary>
	/// The second entry of player_vehicles is the car the tests load. Trunk is the first Obj_stock
	/// found in that car's hierarchy.
	/// </summary>
	static GameObject Car => Ui.player_vehicles[1];
	static Obj_stock Trunk => Car.GetComponentInChildren<Obj_stock>();
	static GameControl Control => Camera.main.GetComponent<GameControl>();
	/// <summary>
	/// The localized text is compared rather than fixed English, so a checked line is matched in
	/// whatever language is loaded. A few assertions still compare literal strings.
	/// </summary>
	static string Text(string key) => SmartLocalization.LanguageManager.Instance.GetTextValue(key);

	// a thief of the level and experience given, in the city at the hour given
	internal static void City(int lvl = 0, float exp = 0, float hour = 23, int garbager = 1, int tut_steal = 0) => B.City(hour: hour, save: () =>
	{
		// The flag is static and survives from test to test. Clearing it starts every city with
		// the police off; only the noise meter or an alarm in a test turns it back on.
		Mission_stealing.isEnable_cops = false;
		PlayerPrefs.SetInt("Thieflvl", lvl);
		PlayerPrefs.SetFloat("Thiefexp", exp);
		PlayerPrefs.SetInt("Garbagerlvl", garbager);
		PlayerPrefs.SetInt("tut_steal", tut_steal);
	});

	// into the dealer's room and onto his mission pointer
	internal static Load_Steal_mission Ask_dealer()
	{
		// Stepping on the dealer's pointer opens the briefing or the mission. One short frame lets
		// the trigger's handlers run before the caller reads the loaded component.
		var load = B.Walk_in("Warp_Dealer").GetComponent<Load_Steal_mission>();
		B.Step_on(load.pointer_mission.transform);
		Engine.Frame(0.02f);
		return load;
	}

	// out through a room's door (the dealer's or a house's), once the player has walked off it
	internal static void Walk_out(Component door)
	{
		// A Warp_Room needs an explicit exit first. A house's WarpPoint is passed in as a plain
		// Transform, so it skips that step and is only entered.
		if (door is Warp_Room) B.Exit(door, Player);
		// Standing 3 m in front of the door puts the player off the trigger, so the following
		// Enter counts as a fresh arrival. The 0.4 s run gives the warp time to finish, the same
		// wait used after every door entry here.
		Player.transform.position = door.transform.position + Vector3.forward * 3;
		Engine.Frame(0.02f);
		B.Enter(door, Player);
		Engine.Run(0.4f);
	}

	// the engine's root motion: the walker at its target, the marker there touched
	static void Reach(Component who, Transform point)
	{
		who.transform.position = point.position;
		// Only an active Pointer is entered. Plain waypoints and hidden markers just move the
		// walker, so they fire no mission step.
		if (point.GetComponent<Pointer>() && point.gameObject.activeInHierarchy) B.Enter(point.GetComponent<Pointer>(), who.gameObject);
		// The 0.1 s frame gives the AI time to take up its next target_move, which the next Reach
		// or Walk step reads.
		Engine.Frame(0.1f);
	}

	// the walker led along its targets until the condition holds
	static void Walk(Simple_Movement_AI who, System.Func<bool> until)
	{
		// The loop stops after 20 steps even when the condition never holds. A test that loses its
		// way then fails on a later assertion instead of hanging.
		for (int i = 0; i < 20 && !until(); i++) Reach(who, who.target_move);
	}

	/// <summary>
	/// This sends one touch at (x, 400) with a vertical delta of dy for exactly one frame. The
	/// touch list is then cleared so the touch does not carry into later frames.
	/// </summary>
	static void Touch(TouchPhase phase, float dy = 0, float x = 500)
	{
		Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 400), deltaPosition = new Vector2(0, dy) });
		Engine.Frame(0.02f);
		Input.SetTouches();
	}

	// into a lock volume and its action button: the minigame loaded
	static GameObject Press(Ray_trigger_breaking_lock volume)
	{
		Player.transform.position = volume.transform.position;
		// The 0.3 s stay inside the volume is long enough for the action button to show, which the
		// last test checks after the same wait.
		Engine.Run(0.3f);
		// The button's click is invoked directly, so it fires even if the button is not drawn.
		volume.button_action.onClick.Invoke();
		return volume.load_object;
	}

	// each pin of the lock set at its height
	static void Pick_lock(Ray_trigger_breaking_lock volume)
	{
		// Press returns the minigame object the volume loaded. The lock component is read from it
		// before a frame has run, and the first frame is stepped right after.
		var lck = Press(volume).GetComponent<Breaking_lock>();
		Engine.Frame(0.02f);
		// SendMessage calls every Event_anim method on the lock's object with the argument 1.
		lck.SendMessage("Event_anim", 1);
		// Only pins whose skin is shown are moved, so a lock with fewer visible pins takes fewer
		// swipes.
		foreach (var pin in lck.locks.Where(l => l.skin_lock.gameObject.activeSelf))
		{
			// The swipe's delta is the distance from the pin's current height to its completed
			// height. For example, pos_lock_y 40 and pos_complete 10 give a swipe of 30, and the
			// Ended touch that follows has zero delta.
			Touch(TouchPhase.Moved, pin.pos_lock_y - pin.pos_complete);
			Touch(TouchPhase.Ended);
		}
		Engine.Frames(2);
	}

	// at the alarm panel, the action button, the phone's cable plugged in and the keypad loaded (the prefab's test code: 0123)
	static Hack_phone_code Plug(Ray_trigger_breaking_lock volume)
	{
		var code = Press(volume).GetComponent<Hacking>().class_hack_pone_code;
		// isTest is set before the first frame so the keypad takes its test code from the start.
		code.isTest = true;
		Engine.Frame(0.02f);
		// A right-to-left swipe, from x 600 to x 300, plugs the cable in. Unplug makes the same
		// swipe from left to right.
		Touch(TouchPhase.Began, x: 600);
		Touch(TouchPhase.Moved, x: 300);
		// After waiting 3 s in half-second steps, the loading animator is forced to its Empty
		// state so the keypad is usable without playing the animation to its end.
		Engine.Run(3, 0.5f);
		code.anim_phone_loading.Play("Empty");
		Engine.Frames(2);
		return code;
	}

	static void Unplug()
	{
		Touch(TouchPhase.Began, x: 300);
		Touch(TouchPhase.Moved, x: 600);
		Engine.Frames(2);
	}

	static void Enter_code(Hack_phone_code code, string digits)
	{
		// digits must hold at least four characters, one for each slot, and each must be a value
		// its slot can show.
		for (int i = 0; i < 4; i++)
		{
			code.id_switch_text = i;
			while (code.source_enter[i].text_history_number[0].text != digits[i].ToString()) code.Button_switsh_number(1);
		}
		// After all four slots are set, one switch call with 0 is made, followed by a frame for
		// the result to show.
		code.Button_switsh_number(0);
		Engine.Frame(0.02f);
	}

	// the engine loading a house's inside (as its door does) at the thief level given, until the owner and the alarm are as asked
	internal static Steal_noise House(int lvl, bool owner, bool alarm)
	{
		PlayerPrefs.SetInt("Thieflvl", lvl);
		// id_cops is reset here because a real door entry raises it; the house-door test reads 1
		// after a single entry.
		Mission_stealing.id_cops = 0;
		for (int i = 0; i < 50; i++)
		{
			// The inside is placed 1000 m above the first house, the same offset a door uses for
			// the inside it loads. One frame lets the prefab roll whether the owner is home and
			// the alarm is set.
			var house = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Rooms_Stealing/House_0"), Thief_job.houses[0] + Vector3.up * 1000, Quaternion.identity);
			Engine.Frame(0.02f);
			var noise = house.GetComponent<Steal_noise>();
			// Instances that do not match are destroyed and rolled again, up to 50 times. If none
			// match, null is returned and the caller fails on it.
			if (noise.anim_victim.gameObject.activeSelf == owner && noise.signalling.activeSelf == alarm) return noise;
			Object.Destroy(house);
		}
		return null;
	}

	// facing the thing from 0.6 m, the pick button
	static void Pick(Transform thing)
	{
		Player.transform.rotation = thing.rotation;
		// The player faces the same way as the thing and stands 0.6 m behind it. The player is
		// also lowered by the thing's local height, so an item at local y 0.8 puts the player 0.8
		// m lower.
		Player.transform.position = thing.position - thing.forward * 0.6f - Vector3.up * thing.localPosition.y;
		Engine.Frame(0.02f);
		// Up_Down on the hands both picks up the loot and puts it into the trunk. Which one
		// happens depends on what is in front of the player.
		Hands.Up_Down();
		Engine.Frame(0.02f);
	}

	// into a house, a loot picked, out again and into the trunk
	internal static void Carry(Warp_Room_stealing door, int loot)
	{
		// The player must already be outside, next to the house door. The leading frame lets the
		// earlier Walk_out finish before the door is entered again.
		Engine.Frame(0.02f);
		B.Enter(door, Player);
		Engine.Run(0.4f);
		Pick(door.temp.transform.Find("Loot_" + loot));
		Walk_out(door.temp.transform.Find("WarpPoint"));
		Pick(Trunk.transform);
	}

	// the car driven onto the buyer's point
	internal static void Sell(Mission_stealing mission)
	{
		Engine.Frame(0.02f);
		// GetInVehicle returns whether boarding worked, so the sale fails here if the car's handle
		// trigger is not usable.
		Assert.True(Control.GetInVehicle(Car.GetComponent<CarComponents>().handleTrigger));
		// The car is put 1 unit off the point and the pointer is entered by hand. The third test
		// finds the car exactly on the point afterwards.
		Car.transform.position = mission.pointer_order.transform.position + Vector3.left;
		B.Enter(mission.pointer_order.GetComponent<Pointer>(), Car);
		Engine.Frames(2);
		Control.GetOutVehicle();
	}

	[Fact]
	public void The_dealer_briefs_a_new_thief_and_his_lock_gives_the_job()
	{
		// With level 0, experience 0 and noon, the player gets the first briefing instead of a
		// mission.
		City(hour: 12);
		var load = Ask_dealer();
		Assert.False(load.pointer_mission.activeSelf);
		Assert.True(load.head_ray_trigger_door.activeSelf);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		foreach (int line in new[] { 1, 2, 3, 4 })
		{
			Engine.Run(line == 1 ? 0.6f : 6, 0.1f);
			Assert.Equal(Text("Dealer_message_" + line), Ui.text_talking.text);
		}
		Assert.False(load.message_manager.button_skip.activeSelf);
		Engine.Run(7.5f, 0.1f);
		Assert.True(load.message_manager.button_skip.activeSelf);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);

		Pick_lock(load.tutorial_dor.GetComponent<Ray_trigger_breaking_lock>());
		Assert.False(load.tutorial_dor.activeSelf);
		Assert.False(load.head_ray_trigger_door.activeSelf);
		Assert.Equal("New job !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Same(Camera.main.GetComponent<GameUI>().phone_work_info_elements[3].sprite_icon_work, Ui.driving_licence_sources.image_cong_work.sprite);
		// Picking the tutorial lock raises experience from 0 to 15.
		Assert.Equal(15f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.False(Player.GetComponent<Head_track>().isLook_to_target);
		Engine.Frame(0.02f);
		Assert.True(load.pointer_mission.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_tutorial_burglary_with_the_dealer_pays_and_gives_the_clothes_back()
	{
		// With 20 experience at the default hour of 23, the player gets the guided burglary with
		// the dealer instead of a plain mission.
		City(exp: 20);
		var load = Ask_dealer();
		var tut = Object.FindObjectOfType<Tuttorial_steal>();
		var way = tut.ai_way_points;
		var dealer = load.dealer.GetComponent<Simple_Movement_AI>();
		Assert.Equal(load.scr_Warp_Room.Point2.Find("Vehicle_pos").position, Car.transform.position);
		Assert.Equal("Hat_5(Clone)", Player.GetComponent<Player_body>().temp_cap.name);
		Assert.Equal(Text("Steal_tut_0"), Ui.text_talking.text);

		// the talk's animation event sends the dealer out; the player follows him to the car
		tut.SendMessage("Take_message", "Dealer_out");
		Assert.Equal(Text("Steal_tut_1"), Ui.text_message.text);
		Walk_out(load.scr_Warp_Room);
		Engine.Frame(0.02f);
		Assert.Same(way[1], dealer.target_move);
		// Reach moves the dealer onto the first waypoint. He then needs the next 6 s to get into
		// the car's right-hand seat.
		Reach(dealer, way[1]);
		Engine.Run(6, 0.1f);
		Assert.Equal(Car.GetComponent<CarComponents>().sitPoint_right.position, dealer.transform.position);
		Assert.Equal(Text("Steal_tut_2"), Ui.text_message.text);
		Assert.True(Control.GetInVehicle(Car.GetComponent<CarComponents>().handleTrigger));
		Engine.Frame(0.02f);
		Assert.Equal(Text("Steal_tut_3"), Ui.text_message.text);

		// the drive to the house; the dealer gets out and walks to its door, the player goes in after him
		Car.transform.position = way[2].position;
		// The car is moved and Reach is called on it as well, so a marker at the waypoint fires
		// for the car.
		Reach(Car.transform, way[2]);
		Engine.Run(4.2f, 0.1f);
		Walk(dealer, () => dealer.target_move == way[3]);
		Assert.Equal(Text("Steal_tut_4"), Ui.text_message.text);
		Engine.Frame(0.02f);
		B.Enter(tut.warp_house, Player);
		Engine.Run(0.4f);
		var house = tut.warp_house.temp;
		// The tutorial inside goes 1000 m above its house, the same offset the mission doors use.
		Assert.Equal(Thief_job.tutorial_house + Vector3.up * 1000, house.transform.position);
		Reach(dealer, way[5]);
		Assert.Equal(Text("Steal_tut_6"), Ui.text_message.text);
		Pick_lock(house.transform.Find("Wall_door_trigger_tuttorial/Ray_trigger").GetComponent<Ray_trigger_breaking_lock>());
		Assert.Equal(Text("Steal_tut_7"), Ui.text_message.text);
		Reach(dealer, way[6]);
		Reach(dealer, way[8]);
		Assert.True(tut.steal_obj_dealer.activeSelf);

		// the first loot carried out to the trunk, where the dealer puts his
		Pick(house.transform.Find("Loot_0"));
		Assert.Equal(Text("Steal_tut_5"), Ui.text_message.text);
		B.Step_on(way[11]);
		Assert.Equal(Text("Steal_tut_1"), Ui.text_message.text);
		var exit = house.transform.Find("WarpPoint");
		Walk_out(exit);
		Walk(dealer, () => !dealer.isPatrol);
		// The dealer puts his loot in first, so the trunk holds 1. The player's first loot makes 2
		// and the loop adds four more, giving 6/6.
		Assert.Equal(1, Trunk.Count);
		Assert.Equal(Text("Steal_tut_8"), Ui.text_message.text);
		Pick(Trunk.transform);
		Assert.Equal(Text("Steal_tut_9"), Ui.text_talking.text);
		Engine.Run(6, 0.1f);
		Assert.Equal(Text("Steal_tut_7"), Ui.text_message.text);
		for (int i = 1; i < 5; i++)
		{
			B.Enter(tut.warp_house, Player);
			Engine.Run(0.4f);
			Pick(house.transform.Find("Loot_" + i));
			Assert.Equal(Text("Steal_tut_8"), Ui.text_message.text);
			Walk_out(exit);
			Pick(Trunk.transform);
		}
		Assert.Equal("6/6", Trunk.text_count.text);
		Engine.Frame(0.02f);
		Assert.Equal(Text("Steal_tut_2"), Ui.text_message.text);

		// back to the dealer's: his last words, the pay
		Assert.True(Control.GetInVehicle(Car.GetComponent<CarComponents>().handleTrigger));
		Engine.Frame(0.02f);
		Assert.Equal(Text("Steal_tut_13"), Ui.text_message.text);
		Car.transform.position = way[18].position;
		Reach(Car.transform, way[18]);
		Engine.Run(4, 0.1f);
		Assert.Equal(Text("Steal_tut_10"), Ui.text_talking.text);
		Engine.Run(20, 0.1f);
		Assert.False(tut);
		Assert.False(house);
		// The player ends with 1100 while the licence screen shows 100$. The next test ends with
		// 1032 after a 32$ sale, so the city starts the player at 1000. Experience goes from 20 to
		// 65.
		Assert.Equal(1100, PlayerPrefs.GetInt("player_money"));
		Assert.Equal("100$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal(65f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.False(Player.GetComponent<Player_body>().temp_cap);
		Assert.Equal(0, Trunk.Count);
		Assert.False(Ui.isMission);
		Assert.True(Ui.warps[6].gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_burglary_sells_the_loot_at_the_buyer_and_pays_at_the_dealers_door()
	{
		// Level 1 with 50 experience at night skips the tutorials and loads a mission object
		// straight away.
		City(lvl: 1, exp: 50);
		var load = Ask_dealer();
		var mission = Object.FindObjectOfType<Mission_stealing>();
		Assert.Same(mission.gameObject, Ui.mission_obj);
		Assert.Equal(Text("Steal_message_0"), Ui.text_message.text);
		Assert.Equal("Money: 0$", load.text_money.text);
		Assert.Equal("0/6", load.text_amount.text);
		Assert.False(Ui.warps[6].gameObject.activeSelf);
		Walk_out(load.scr_Warp_Room);
		Carry(mission.warps[0], 0);
		Carry(mission.warps[0], 1);
		Assert.Equal("2/6", load.text_amount.text);
		// The order pointer shows only after this extra frame, once there is loot in the trunk.
		Engine.Frame(0.02f);
		Assert.True(mission.pointer_order.activeSelf);

		Sell(mission);
		// Two loots sell for 32$, and the trunk count falls back to 0/6.
		Assert.Equal("+32$", load.anim_add_money.GetComponent<Text>().text);
		Assert.Equal("Money: 32$", load.text_money.text);
		Assert.Equal("0/6", load.text_amount.text);
		Assert.Equal(mission.pointer_order.transform.position, Car.transform.position);
		Assert.True(mission.pointer_exit.activeSelf);
		var house = mission.warps[0].temp;
		// Stepping on the exit pointer ends the mission. It removes the mission, its house inside
		// and the dealer panel, pays the money out and raises experience from 50 to 60.
		B.Step_on(mission.pointer_exit.transform);
		Engine.Frame(0.02f);
		Assert.False(mission);
		Assert.False(house);
		Assert.False(load.panel_UI);
		Assert.Equal("32$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal("New mission !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal(1032, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(60f, PlayerPrefs.GetFloat("Thiefexp"));
		Assert.Equal("0104", PlayerPrefs.GetString("id_complete_aim"));
		Assert.False(Ui.isMission);
		Assert.True(Ui.warps[6].gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void When_day_comes_the_burglary_warns_and_ends_at_the_next_sale()
	{
		// The job starts at 5 in the morning. After 60 s in half-second steps the day warning is
		// on screen, yet the mission keeps running until the next sale ends it.
		City(lvl: 2, exp: 50, hour: 5, tut_steal: 6);
		var load = Ask_dealer();
		var mission = Object.FindObjectOfType<Mission_stealing>();
		Walk_out(load.scr_Warp_Room);
		Engine.Run(60, 0.5f);
		Assert.Equal(Text("Steal_message_2"), Ui.text_message.text);
		Carry(mission.warps[1], 2);
		Sell(mission);
		Engine.Frame(0.02f);
		Assert.False(mission);
		Assert.Equal("22$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal(1022, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_house_door_loads_its_inside_once_and_its_inside_door_leads_out()
	{
		City(lvl: 1, exp: 50);
		var load = Ask_dealer();
		var door = Object.FindObjectOfType<Mission_stealing>().warps[1];
		Walk_out(load.scr_Warp_Room);
		Engine.Frame(0.02f);
		B.Enter(door, Player);
		Engine.Run(0.4f);
		var inside = door.temp;
		Assert.Equal(door.transform.position + Vector3.up * 1000, inside.transform.position);
		// One entry raises the static id_cops from 0 to 1.
		Assert.Equal(1, Mission_stealing.id_cops);
		Assert.Equal(inside.transform.Find("WarpPoint").position, Player.transform.position);
		Assert.True(Camera.main.GetComponent<GameUI>().mapUI.mini_map_black.gameObject.activeSelf);
		Walk_out(inside.transform.Find("WarpPoint"));
		Assert.Equal(door.transform.position, Player.transform.position);
		// Walking back out leaves the door switched off until the player moves away from it. After
		// that, entering again must reuse the same inside, and only one Steal_noise may exist.
		Assert.False(door.isWarp);
		Player.transform.position += Vector3.back * 3;
		Engine.Frame(0.02f);
		B.Enter(door, Player);
		Engine.Run(0.4f);
		Assert.Same(inside, door.temp);
		Assert.Single(Object.FindObjectsOfType<Steal_noise>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_house_door_leading_out_through_a_hall_opens_the_hall_again_once_the_player_walks_off()
	{
		City(lvl: 1, exp: 50);
		var load = Ask_dealer();
		var door = Object.FindObjectOfType<Mission_stealing>().warps[1];
		// A hall is built by hand and given a stealing warp component. Setting it as the door's
		// intermediate room makes the player leave the house through the hall rather than the
		// door.
		var hall = Build_helpers.Obj("Hall");
		hall.transform.position = door.transform.position + Vector3.right * 10;
		Buildings.Circle(hall);
		door.intermediate_Warp_Room = hall.AddComponent<Warp_Room_stealing>().transform;
		Walk_out(load.scr_Warp_Room);
		Engine.Frame(0.02f);
		B.Enter(door, Player);
		Engine.Run(0.4f);
		Walk_out(door.temp.transform.Find("WarpPoint"));
		Assert.Equal(hall.transform.position, Player.transform.position);
		// Moving 3 m off the hall's spot and waiting one frame turns the hall's warp and its entry
		// circle back on.
		Player.transform.position += Vector3.back * 3;
		Engine.Frame(0.02f);
		Assert.True(hall.GetComponent<Warp_Room_stealing>().isWarp);
		Assert.True(hall.transform.Find("Enter_Circle").GetComponent<MeshRenderer>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_dealer_turns_away_a_thief_short_of_a_demand_and_by_day_asks_to_come_at_night()
	{
		// With Garbagerlvl set to 0, the player falls short of one of the dealer's demands. The
		// refusal message hides the pointer, which comes back once the message panel reaches its
		// Message_Disable state, about 8.5 s later.
		City(exp: 20, hour: 12, garbager: 0);
		var load = Ask_dealer();
		Assert.Equal(Text("Dealer_message_0"), Ui.text_message.text);
		Player.transform.position += Vector3.back * 3;
		Engine.Run(7, 0.5f);
		Assert.False(load.pointer_mission.activeSelf);
		Engine.Run(1.5f, 0.5f);
		Assert.True(Ui.text_message.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Message_Disable"));
		Assert.True(load.pointer_mission.activeSelf);

		// Even with the demand met, at noon the dealer only asks the player to come at night. No
		// mission object and no tutorial are created.
		PlayerPrefs.SetInt("Garbagerlvl", 1);
		B.Step_on(load.pointer_mission.transform);
		Assert.Equal(Text("Dealer_message_6"), Ui.text_message.text);
		Engine.Frame(0.02f);
		Assert.Null(Ui.mission_obj);
		Assert.False(Object.FindObjectOfType<Tuttorial_steal>());
		Assert.False(Ui.isMission);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void At_level_two_the_dealer_teaches_the_alarm_code_once()
	{
		// At level 2 with only 10 experience, the alarm lesson runs from the dealer's room.
		City(lvl: 2, exp: 10, hour: 12);
		var load = Ask_dealer();
		var lesson = load.scr_Tuttorial_signalling_code;
		var alarm = lesson.ray_trigger;
		Assert.True(lesson.enabled);
		Assert.Equal(Text("Alarm_tut_0"), Ui.text_message.text);
		var code = Plug(alarm);
		Assert.Equal(Text("Alarm_tut_3"), Ui.text_message.text);
		Enter_code(code, "0123");
		Engine.Frame(0.02f);
		Assert.Equal(Text("Alarm_tut_4"), Ui.text_message.text);
		Engine.Run(2.6f, 0.1f);
		Unplug();
		Assert.Equal(Text("Alarm_tut_5"), Ui.text_message.text);
		Engine.Run(5.2f, 0.1f);
		Assert.False(lesson.enabled);
		// Finishing the lesson sets tut_steal to 6, which the tests that go straight to level 2
		// jobs pass to City.
		Assert.Equal(6, PlayerPrefs.GetInt("tut_steal"));
		Assert.False(load.isMission_tutorial);
		Player.transform.position += Vector3.back * 3;
		Engine.Frame(0.02f);
		B.Step_on(load.pointer_mission.transform);
		Assert.Equal(Text("Dealer_message_6"), Ui.text_message.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_failed_code_in_the_alarm_lesson_says_so_and_starts_it_again()
	{
		City(lvl: 2, exp: 10, hour: 12);
		var lesson = Ask_dealer().scr_Tuttorial_signalling_code;
		var code = Plug(lesson.ray_trigger);
		// Six wrong codes lead to the failure message. The lesson then starts over with tut_steal
		// at 1.
		for (int i = 0; i < 6; i++) Enter_code(code, "1230");
		Engine.Frame(0.02f);
		Assert.Equal(Text("Alarm_tut_6"), Ui.text_message.text);
		Assert.False(lesson.ray_trigger.gameObject.activeSelf);
		Engine.Run(2.6f, 0.1f);
		Unplug();
		Assert.True(lesson.ray_trigger.gameObject.activeSelf);
		Assert.Equal(Text("Alarm_tut_1"), Ui.text_message.text);
		Assert.Equal(1, PlayerPrefs.GetInt("tut_steal"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_thief_level_decides_whether_the_owner_is_home_and_the_alarm_on()
	{
		City(lvl: 1, exp: 50);
		Ask_dealer();
		// Each row lists the (owner home, alarm on) pairs that may appear at thief levels 0 to 3.
		// At level 3 an owner at home without an alarm no longer appears.
		var expected = new[]
		{
			new[] { (false, false) },
			new[] { (false, false), (true, false) },
			new[] { (false, false), (true, false), (true, true) },
			new[] { (false, false), (true, true) },
		};
		for (int lvl = 0; lvl < 4; lvl++)
		{
			PlayerPrefs.SetInt("Thieflvl", lvl);
			var seen = new System.Collections.Generic.HashSet<(bool, bool)>();
			// Each level spawns 30 houses. Both sides are sorted before comparing because a
			// HashSet has no set order.
			for (int i = 0; i < 30; i++)
			{
				var house = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Rooms_Stealing/House_0"));
				Engine.Frame(0.02f);
				var noise = house.GetComponent<Steal_noise>();
				seen.Add((noise.anim_victim.gameObject.activeSelf, noise.signalling.activeSelf));
				Object.Destroy(house);
			}
			Assert.Equal(expected[lvl].OrderBy(e => e), seen.OrderBy(e => e));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Moving_by_the_owner_fills_the_noise_bar_and_a_full_bar_brings_the_police()
	{
		City(lvl: 2, exp: 50, tut_steal: 6);
		var load = Ask_dealer();
		var mission = Object.FindObjectOfType<Mission_stealing>();
		var noise = House(2, true, false);
		var bar = load._noise_line;
		var body = Player.GetComponent<Rigidbody>();
		// The bar fills only while the player moves inside an owner trigger. Moving at 3 for 100
		// frames in the first trigger gives 0.09, and the same in the second trigger adds 0.18 to
		// reach 0.27.
		B.Step_on(noise.triggers[0].GetComponent<Pointer>());
		Assert.True(bar.gameObject.activeInHierarchy);
		body.velocity = new Vector3(3, 0, 0);
		Engine.Frames(100);
		Assert.Equal(0.09f, bar.fillAmount, 3);
		B.Step_on(noise.triggers[1].GetComponent<Pointer>());
		Engine.Frames(100);
		Assert.Equal(0.27f, bar.fillAmount, 3);
		body.velocity = Vector3.zero;
		// Standing still for 10 frames lets the bar fall from 0.27 to 0.19.
		Engine.Frames(10);
		Assert.Equal(0.19f, bar.fillAmount, 3);

		body.velocity = new Vector3(5, 0, 0);
		// A full bar makes the owner cower at his spot and play the police call, and the bar is
		// hidden. Cops are then enabled and a countdown starts at 0:19.
		Engine.Frames(300);
		Assert.Equal(noise.pos_victim.position, noise.anim_victim.transform.position);
		Assert.True(noise.anim_victim.GetCurrentAnimatorStateInfo(0).IsName("Cowering"));
		var call = noise.GetComponent<AudioSource>();
		Assert.Equal("call_police", call.clip.name);
		Assert.True(call.isPlaying);
		Assert.False(bar.gameObject.activeInHierarchy);
		Assert.True(Mission_stealing.isEnable_cops);
		Engine.Frame(0.02f);
		Assert.Equal("Time: 0:19", load._text_message.text);

		// the countdown's end: as many cops as the level at the house's points, the houses shut
		Engine.Run(20.1f, 0.1f);
		// Level 2 gives two cops, placed at the first house's cop points.
		for (int i = 0; i < 2; i++)
		{
			Assert.True(mission.cops[i].gameObject.activeSelf);
			Assert.Equal(mission.warps[0].cop_points[i].position, mission.cops[i].position);
		}
		Assert.All(mission.warps, w => Assert.False(w.gameObject.activeSelf));
		Assert.False(mission.pointer_order.activeSelf);
		Assert.Equal(Text("Steal_message_1"), Ui.text_message.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Leaving_the_job_while_the_police_are_called_brings_no_police_to_the_next_one()
	{
		City(lvl: 2, exp: 50, tut_steal: 6);
		Ask_dealer();
		var mission = Object.FindObjectOfType<Mission_stealing>();
		var noise = House(2, true, false);
		// The test fills the bar and then leaves the job through the exit before the countdown
		// runs out.
		B.Step_on(noise.triggers[1].GetComponent<Pointer>());
		Player.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		Engine.Frames(400);
		Assert.True(Mission_stealing.isEnable_cops);
		B.Step_on(mission.pointer_exit.transform);
		Engine.Frame(0.02f);
		Assert.False(mission);

		B.Walk_out();
		Ask_dealer();
		mission = Object.FindObjectOfType<Mission_stealing>();
		// In the next job, 21 s is longer than the earlier countdown, yet every cop stays
		// inactive.
		Engine.Run(21, 0.1f);
		Assert.All(mission.cops, c => Assert.False(c.gameObject.activeSelf));
		Assert.Equal(Text("Steal_message_0"), Ui.text_message.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void An_opened_door_sets_the_alarm_off_and_its_end_calls_the_police_through_the_noise_meter()
	{
		City(lvl: 2, exp: 50, tut_steal: 6);
		var load = Ask_dealer();
		// The house must have the owner at home and the alarm on. The door's lock volume and the
		// alarm panel are both Ray_trigger_breaking_lock.
		var noise = House(2, true, true);
		var door = noise.transform.Find("Wall_door_trigger/Ray_trigger").GetComponent<Ray_trigger_breaking_lock>();
		var alarm = noise.signalling.GetComponent<Ray_trigger_breaking_lock>();
		var button = load._button_action_stealing.gameObject;

		// the action button comes in the lock's volume and goes when the player leaves the door's zone
		Player.transform.position = door.transform.position;
		Engine.Run(0.3f);
		Assert.True(button.activeSelf);
		Player.transform.position += Vector3.back * 3;
		Engine.Run(0.3f);
		Assert.True(button.activeSelf);
		// Walking 3 m back keeps the button shown. It goes away only when the player leaves the
		// door's parent zone.
		B.Exit(door.transform.parent, Player);
		Assert.False(button.activeSelf);

		Pick_lock(door);
		// Opening the lock makes the door fall free, hides the lock volume and starts the alarm's
		// looping sound. The countdown starts at between 14 and 25 s.
		Assert.False(door.rigidbody_door.isKinematic);
		Assert.False(door.gameObject.activeSelf);
		Assert.True(alarm.aSource.isPlaying && alarm.aSource.loop);
		Assert.InRange(alarm.timer_signalling.time_count, 14, 25);
		Assert.StartsWith("Time: 0:", load._text_message.text);
		// The alarm's tint alpha is read twice, 0.3 s apart, to check that the glow pulses.
		float glow = alarm.signalling_material.GetColor("_TintColor").a;
		Engine.Run(0.3f, 0.1f);
		Assert.NotEqual(glow, alarm.signalling_material.GetColor("_TintColor").a);

		// A 26 s run outlasts any countdown from 14 to 25 s. The alarm shuts off and the owner
		// cowers, and cops are enabled just as when the noise bar fills up.
		Engine.Run(26, 0.1f);
		Assert.False(alarm.gameObject.activeSelf);
		Assert.True(noise.anim_victim.GetCurrentAnimatorStateInfo(0).IsName("Cowering"));
		Assert.True(Mission_stealing.isEnable_cops);
		Assert.StartsWith("Time: 0:", load._text_message.text);
		Assert.Empty(Engine.Errors);
	}
}
