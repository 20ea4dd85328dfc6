/*
 * story mission tests. New_game starts the city with 2000 money and a story index: 0 loads the
 * arrival mission, Mission_0, and 1 the first night, First_day_pizza, while 2 and 3 load neither.
 * the tests read the current dialogue line through Talk, press the dialogue's skip button and walk
 * the player through warps and pointers with the Buildings_tests helpers, checking messages,
 * tutorial hands, SMS states and PlayerPrefs. each test follows the story in order, every step
 * relying on the state the one before left
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using static Buildings_tests;

public class Story_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();
	static GameControl Control => Camera.main.GetComponent<GameControl>();
	static PlayerCamera Player_camera => Camera.main.GetComponent<PlayerCamera>();
	static GameObject Scooter => Ui.player_vehicles[0];
	/// <summary>
	/// null while the dialogue text is hidden, so a finished dialogue reads as null
	/// </summary>
	static string Talk => Ui.text_talking.gameObject.activeInHierarchy ? Ui.text_talking.text : null;
	static void Skip() => Ui.text_talking.transform.parent.Find("Button_skip").GetComponent<Button>().onClick.Invoke();

	/// <summary>
	/// save runs last, so it can override the 2000 money
	/// </summary>
	static void New_game(int story = 0, System.Action save = null) =>
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 2000); PlayerPrefs.SetInt("Story_mission", story); save?.Invoke(); });

	[Fact]
	public void A_new_game_brings_the_player_by_taxi_to_the_driving_school_exam()
	{
		New_game();
		var mission = Object.FindObjectOfType<Mission_0>();
		Assert.Equal("Hey, you made it! Welcome to the city.", Talk);
		// the player starts at positions[0], with scooter and warps hidden until the story opens
		// them
		Assert.Equal(mission.positions[0].position, Player.transform.position);
		Assert.False(Scooter.activeSelf);
		Assert.DoesNotContain(Ui.warps, w => w.gameObject.activeSelf);
		// by 3 s the cutscene has taken the camera and controls, the friend talks and the clock
		// reads 11:0x
		Engine.Run(3, 0.1f);
		Assert.False(Player_camera.enabled);
		Assert.True(Game_ui.isHide_Controls);
		Assert.True(mission.anim_friend.GetBool("IsTalking"));
		Assert.Equal("11:0", Ui.text_time_world.text.Substring(0, 4));
		// the second line comes at 6.1 s; B advances one line and Skip another
		Engine.Run(3.1f, 0.1f);
		Assert.Equal("Life here costs money, so first you need a job.", Talk);
		Input.PressKey(KeyCode.B);
		Engine.Frame(0.02f);
		Input.ReleaseKey(KeyCode.B);
		Assert.Equal("The pizzeria needs delivery boys, but they ride scooters.", Talk);
		Engine.Run(0.2f);
		Skip();
		Engine.Run(1, 0.1f);
		Assert.Equal("So you need a licence: the driving school is over there.", Talk);
		// the fourth line flies camera 1, with camera 0's flight stopped
		Assert.True(mission.camera_manager.cameras[1].isCanLerp);
		Assert.False(mission.camera_manager.cameras[0].isCanLerp);
		// two more skips end the talk: camera and controls come back and the taxi goal is shown
		Skip();
		Engine.Frame(0.02f);
		Skip();
		Engine.Frame(0.02f);
		Assert.Null(Talk);
		Assert.Equal("Get into the taxi", Ui.text_message.text);
		Assert.True(Player_camera.enabled);
		Assert.False(Game_ui.isHide_Controls);
		Assert.False(mission.anim_friend.GetBool("IsTalking"));

		var taxi = mission.scr_taxi.GetComponent<CarComponents>();
		var joystick = Game_ui.panels.playerControl.transform.Find("Joystick (Movement)").gameObject;
		// stepping on the taxi's trigger hides the joystick; getting in hands the taxi to its AI
		// and the joystick returns
		Step_on(taxi.getIn_trigger.GetChild(0));
		Assert.False(joystick.activeSelf);
		Assert.True(Control.GetInVehicle(taxi.getIn_trigger));
		Engine.Frame(0.02f);
		Assert.Equal(VehicleStatus.AI, mission.scr_taxi.vehicleStatus);
		Assert.True(joystick.activeSelf);
		// 4.1 s later the taxi has dropped the player at positions[1] and the school warp is open
		Engine.Run(4.1f, 0.1f);
		Assert.Null(Player.transform.parent);
		Assert.Equal(mission.positions[1].position, taxi.transform.position);
		Assert.False(taxi.getIn_trigger.gameObject.activeSelf);
		Assert.Equal("Go into the driving school", Ui.text_message.text);
		Assert.True(Warp("Warp_Driving_school").activeSelf);

		var school = Walk_in("Warp_Driving_school").GetComponent<Driving_School_room>();
		Engine.Frame(0.02f);
		Assert.Equal("Walk up to the desk and buy licence A", Ui.text_message.text);
		Assert.False(school.transform.Find("WarpPoint").gameObject.activeSelf);
		// at the desk licence A is chosen with Change_licence(0) and paid with Button_event(1)
		Step_on(school.pointers[0].transform);
		school.Change_licence(0);
		school.Button_event(1);
		Engine.Frame(0.02f);
		Assert.Equal("Go to the exam door", Ui.text_message.text);
		// through the exam door, 0.4 s, onto the exam bike: the story moves to 1, the scooter and
		// all warps open and the first night loads
		Enter(school.pointers[1].transform, Player);
		Engine.Run(0.4f);
		Assert.Equal("Get on the exam scooter", Ui.text_message.text);
		Assert.True(Control.GetInVehicle(GameObject.Find("Exam_bike(Clone)").GetComponent<BikeComponents>().handleTrigger));
		Engine.Frame(0.02f);
		Assert.Equal(1, PlayerPrefs.GetInt("Story_mission"));
		Assert.True(Scooter.activeSelf);
		Assert.True(Scooter.GetComponent<BikeComponents>().handleTrigger.gameObject.activeSelf);
		Assert.True(Ui.warps.All(w => w.gameObject.activeSelf));
		Assert.NotNull(Object.FindObjectOfType<First_day_pizza>());
		// 1.1 s on, the arrival mission is destroyed
		Engine.Run(1.1f, 0.1f);
		Assert.False(mission);
		Assert.Empty(Engine.Errors);
	}

	static First_day_pizza Night => Object.FindObjectOfType<First_day_pizza>();
	static Transform Hand(int i) => Night.tut_hands[i];
	static void Open_phone() { Game_ui.Button_ShowBigMap(); Engine.Frames(2); }

	// the SMS app opened from the phone's icons, as the scene wires its button
	static void Read_sms()
	{
		Game_ui.panels.phone_icons.gameObject.SetActive(false);
		Game_ui.panels.phone_sms.SetActive(true);
		Engine.Run(2.3f, 0.1f);
	}

	// the player faces the thing from half a metre and presses the pick button
	static void Press_pick(Transform thing)
	{
		// the offset puts the thing 0.6 m ahead and 0.5 m above the player, who is turned to face
		// +z
		Player.transform.position = thing.position + new Vector3(0, -0.5f, -0.6f);
		Player.transform.rotation = Quaternion.identity;
		Engine.Frame(0.02f);
		// Up_Down is the pick; a frame on either side lets the IK see the new pose and react
		Player.GetComponent<IK_Manager>().Up_Down();
		Engine.Frame(0.02f);
	}

	// the job taken at the pizzeria's counter, the pizza carried to the client by scooter
	static void Deliver_pizza()
	{
		// out of the pizzeria, the job taken at pointers[1], then the spawned client's drop-off
		// point is found by matching positions
		var room = Walk_in("Warp_Pizzeria").GetComponent<Pizzeria>();
		Exit(room.transform.Find("WarpPoint"), Player);
		Step_on(room.pointers[1]);
		Engine.Frame(0.02f);
		var client = GameObject.Find("Male_client_1(Clone)").transform;
		var place = Object.FindObjectOfType<Pizza>().pizza_points.First(p => p.human_pos.position == client.position);
		// the scooter's storage, first child of its first child
		var stock = Scooter.transform.GetChild(0).GetChild(0);
		// pizza picked at the counter and put in the storage after pointers[2], the scooter moved
		// to the drop-off, the pizza taken out and handed over at point_deal
		Press_pick(room.pizza_point);
		Enter(room.pointers[2], Player);
		Engine.Run(0.4f);
		Press_pick(stock);
		Assert.True(Control.GetInVehicle(Scooter.GetComponent<BikeComponents>().handleTrigger));
		Engine.Frame(0.02f);
		Scooter.transform.position = place.point_scooter.transform.position;
		Enter(place.point_scooter.transform, Player);
		Engine.Run(1);
		Press_pick(stock);
		Step_on(place.point_deal.transform);
		Engine.Run(3, 0.1f);
	}

	[Fact]
	public void The_first_night_delivers_a_pizza_finds_the_hotel_on_the_map_pays_a_night_and_shows_the_works()
	{
		New_game(1);
		Assert.Equal(Night.point_player.position, Player.transform.position);
		// 1.5 s into mission 1 the clock shows 21:01 and the first aim is the delivery, every
		// tutorial hand hidden
		Engine.Run(1.5f, 0.1f);
		Assert.Equal("21:01", Ui.text_time_world.text);
		var aims = Game_ui.scr_Objectives_manager;
		Assert.Equal("0101", aims.id_aim[0]);
		Assert.Equal("Deliver a pizza", aims.aim_sources[0].aim_description.text);
		Assert.All(Night.tut_hands, h => Assert.False(h.gameObject.activeSelf));
		Assert.Equal(Ui.tut_radar_objects[3], Hand(3).parent);

		Deliver_pizza();
		// closing the congratulation sets 22:00 and SMS 1 to status 1 with its new marker, hides
		// the controls and leaves map_status_4 at 0
		Assert.True(Ui.panel_congratulation.gameObject.activeSelf);
		Ui.Button_ok_cong();
		Engine.Frame(0.02f);
		Assert.Equal(22f, UI_element.time_world_h);
		Assert.Equal(1, App_SMS.Check_sms_status(1));
		Assert.True(Game_ui.scr_App_SMS.go_new_sms_ident[0].activeSelf);
		Assert.True(Game_ui.isHide_Controls);
		Assert.Equal(0, PlayerPrefs.GetInt("map_status_4"));

		Open_phone();
		Read_sms();
		Assert.Equal("Open the map in your phone and switch on the hotel marker", Talk);
		// the map tutorial's hands follow the phone: 0 on the SMS, 2 after backing out, 3 in the
		// map, 1 once toggle 4 is on
		Assert.True(Hand(0).gameObject.activeSelf);
		Game_ui.Button_phone(-1);
		Engine.Frame(0.02f);
		Assert.True(Hand(2).gameObject.activeSelf);
		Assert.False(Hand(0).gameObject.activeSelf);
		Game_ui.Button_phone(0);
		Engine.Frames(2);
		Assert.True(Hand(3).gameObject.activeSelf);
		var map = Game_ui.scr_Map_manager;
		map.Take_id_toggle(4);
		map.Change(true);
		Engine.Frame(0.02f);
		Assert.Null(Talk);
		Assert.True(Hand(1).gameObject.activeSelf);
		// closing the phone tells where the hotel is; after the skip the goal is the hotel
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Assert.Equal("The hotel is on your map now. Go there and sleep till morning.", Talk);
		Engine.Run(0.2f);
		Skip();
		Engine.Frame(0.02f);
		Assert.Null(Talk);
		Assert.Equal("Go to the hotel, it is on your map", Ui.text_message.text);
		Assert.False(Game_ui.isHide_Controls);
		// 15.1 s later the second aim is to sleep
		Engine.Run(15.1f, 0.1f);
		Assert.Equal("Sleep at home", aims.aim_sources[1].aim_description.text);

		int money = PlayerPrefs.GetInt("player_money");
		var hotel = Walk_in("Warp_Hotel");
		Engine.Frame(0.02f);
		Assert.Equal("Walk up to the bed and pay for a night", Ui.text_message.text);
		var sleep = hotel.GetComponent<Sleep_home>();
		Step_on(hotel.transform.Find("Bed").GetComponent<Pointer>());
		Engine.Frame(0.02f);
		// paying the bed panel's first option costs 50
		sleep.panel_sleep.GetComponent<Message_repeater>().SendMessage_Int(0);
		Engine.Frames(2);
		Assert.Equal(money - 50, PlayerPrefs.GetInt("player_money"));
		// 6 s of sleep bring 7:00; SMS 2 comes 3.1 s after that and takes the controls
		Engine.Run(6, 0.1f);
		Assert.Equal(7f, UI_element.time_world_h);
		Assert.Equal(0, App_SMS.Check_sms_status(2));
		Engine.Run(3.1f, 0.1f);
		Assert.Equal(1, App_SMS.Check_sms_status(2));
		Assert.True(Game_ui.isHide_Controls);

		Open_phone();
		Read_sms();
		Assert.Equal("Open Works in your phone", Talk);
		// the works tutorial: hand 4 after backing out, its line in the works app, hand 5 2.3 s
		// on, then the demands of job 0
		Game_ui.Button_phone(-1);
		Engine.Frame(0.02f);
		Assert.True(Hand(4).gameObject.activeSelf);
		Game_ui.Button_phone(1);
		Engine.Frame(0.02f);
		Assert.Equal("Tap the arrow of a job to see what its promotion needs", Talk);
		Engine.Run(2.3f, 0.1f);
		Assert.True(Hand(5).gameObject.activeSelf);
		Game_ui.Button_phone_works(0);
		Engine.Frame(0.02f);
		Assert.Equal("Meet these demands to be promoted. Close the phone when you are ready.", Talk);
		// closing the phone ends the first night: story mission 2 and the mission destroyed
		Game_ui.Button_ShowBigMap();
		Engine.Frames(3);
		Assert.Null(Talk);
		Assert.False(Game_ui.isHide_Controls);
		Assert.Equal(2, PlayerPrefs.GetInt("Story_mission"));
		Assert.False(Night);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Left_alone_the_friend_talks_line_by_line_while_the_camera_flies_to_him_then_over_the_school()
	{
		New_game();
		var mission = Object.FindObjectOfType<Mission_0>();
		var cameras = mission.camera_manager.cameras;
		var lines = new System.Collections.Generic.List<string>();
		// with no input the five lines come at 3, 9, 15, 21 and 27 s; camera 0 flies during the
		// first three and camera 1 during the last two, each within 15 units of its first point
		for (int i = 0; i < 5; i++)
		{
			Engine.Run(i == 0 ? 3 : 6, 0.1f);
			lines.Add(Talk);
			var flight = cameras[i < 3 ? 0 : 1];
			Assert.True(flight.isCanLerp);
			Assert.True(Vector3.Distance(Camera.main.transform.position, flight.transforms[0].position) < 15);
		}
		Assert.Equal(new[] { "Hey, you made it! Welcome to the city.", "Life here costs money, so first you need a job.", "The pizzeria needs delivery boys, but they ride scooters.",
			"So you need a licence: the driving school is over there.", "I have called you a taxi, it will take you there. Good luck!" }, lines);
		// 3.2 s after the last line the talk ends with the taxi goal and the camera handed back
		Engine.Run(3.2f, 0.1f);
		Assert.Null(Talk);
		Assert.Equal("Get into the taxi", Ui.text_message.text);
		Assert.False(cameras[1].isCanLerp);
		Assert.True(Player_camera.enabled);
		Assert.False(Scooter.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Past_the_two_story_missions_nothing_loads_and_no_aims_come_before_index_4()
	{
		// both later indices run 12 s: neither mission loads, no aim image shows, and the scooter
		// and warps are open from the start
		foreach (int story in new[] { 2, 3 })
		{
			New_game(story);
			Engine.Run(12, 0.1f);
			Assert.Null(Object.FindObjectOfType<Mission_0>());
			Assert.Null(Object.FindObjectOfType<First_day_pizza>());
			Assert.DoesNotContain(Game_ui.scr_Objectives_manager.aim_sources, a => a.image_aims.enabled);
			Assert.True(Scooter.activeSelf);
			Assert.True(Ui.warps.All(w => w.gameObject.activeSelf));
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void Without_a_delivery_the_sms_comes_at_ten_the_map_tutorial_follows_the_phone_and_an_unpaid_night_is_asked_again()
	{
		// only 30 money, less than the hotel's 50
		New_game(1, () => PlayerPrefs.SetInt("player_money", 30));
		// with no delivery SMS 1 has not come by 57 s; it comes by 60 s, at 22:00
		Engine.Run(57, 0.1f);
		Assert.Equal(0, App_SMS.Check_sms_status(1));
		Engine.Run(3, 0.1f);
		Assert.Equal(1, App_SMS.Check_sms_status(1));
		Assert.Equal(22f, UI_element.time_world_h);

		Open_phone();
		Read_sms();
		Assert.True(Hand(0).gameObject.activeSelf);
		// closing the phone on the SMS leaves only hand 1 up; reopening brings hand 2
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Assert.Equal(new[] { false, true, false, false, false, false }, Night.tut_hands.Select(h => h.gameObject.activeSelf));
		Open_phone();
		Assert.True(Hand(2).gameObject.activeSelf);
		Game_ui.Button_phone(0);
		Engine.Frames(2);
		var map = Game_ui.scr_Map_manager;
		map.Take_id_toggle(4);
		map.Change(true);
		Engine.Frame(0.02f);
		// switching the marker off again brings back hand 3 and the map line; it is switched on
		// again and the hint skipped
		map.Change(false);
		Engine.Frame(0.02f);
		Assert.True(Hand(3).gameObject.activeSelf);
		Assert.Equal("Open the map in your phone and switch on the hotel marker", Talk);
		map.Change(true);
		Engine.Frame(0.02f);
		Game_ui.Button_ShowBigMap();
		Engine.Frames(2);
		Engine.Run(0.2f);
		Skip();

		var hotel = Walk_in("Warp_Hotel");
		Engine.Frame(0.02f);
		Assert.Equal("Walk up to the bed and pay for a night", Ui.text_message.text);
		Step_on(hotel.transform.Find("Bed").GetComponent<Pointer>());
		Engine.Frame(0.02f);
		// sleep_time(0) with 30 money is refused: nothing paid and the bed panel stays open
		hotel.GetComponent<Sleep_home>().sleep_time(0);
		Engine.Frame(0.02f);
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.Equal(30, PlayerPrefs.GetInt("player_money"));
		Assert.True(hotel.GetComponent<Sleep_home>().panel_sleep.activeSelf);
		// leaving restores the hotel goal, and coming back asks for the night again with SMS 2
		// still at 0
		Walk_out();
		Engine.Frame(0.02f);
		Assert.Equal("Go to the hotel, it is on your map", Ui.text_message.text);
		Walk_in("Warp_Hotel");
		Engine.Frame(0.02f);
		Assert.Equal("Walk up to the bed and pay for a night", Ui.text_message.text);
		Assert.Equal(0, App_SMS.Check_sms_status(2));
		Assert.Empty(Engine.Errors);
	}
}
