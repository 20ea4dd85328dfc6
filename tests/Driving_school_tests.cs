/*
 * Runs the driving school from the desk, where licences are bought, to the exam rooms, where a
 * bike or car course is driven. Desk starts a city with City, walks in through the school's warp
 * and steps on pointer 0 to open the desk panel. Exam builds on Desk: it buys the chosen licence,
 * enters pointer 1 and returns the Driving_School_exam found on Ui.temp_room. Get_in and Pass
 * board a vehicle and drive it through a checkpoint by direct calls. Licence state is kept in
 * PlayerPrefs DrLicence<n>, read back as 1 after buying, 2 after passing and 3 once the
 * congratulation card has played.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using static Buildings_tests;

public class Driving_school_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();

	/// <summary>
	/// save is handed to City as extra PlayerPrefs setup; tests use it to preset licences or seed
	/// Random before the scene starts.
	/// </summary>
	static Driving_School_room Desk(int money = 5000, System.Action save = null)
	{
		City(money, save: save);
		var school = Walk_in("Warp_Driving_school").GetComponent<Driving_School_room>();
		Step_on(school.pointers[0].transform);
		return school;
	}

	// the licence bought at the desk, the player through the exam door
	static Driving_School_exam Exam(int licence)
	{
		// A later test shows licence n is refused while licence n - 1 is missing, so n - 1 is
		// preset at 3 here. Licence 0 gets no prerequisite.
		var school = Desk(save: () => { if (licence > 0) PlayerPrefs.SetInt("DrLicence" + (licence - 1), 3); });
		school.Change_licence(licence);
		// Button_event(1) is the buy/exam button. Two frames pass before the player is entered
		// into pointer 1, and 0.4 s then lets the exam room come up.
		school.Button_event(1);
		Engine.Frames(2);
		Enter(school.pointers[1].transform, Player);
		Engine.Run(0.4f);
		return Ui.temp_room.GetComponent<Driving_School_exam>();
	}

	static void Get_in(GameObject vehicle)
	{
		// Cars carry CarComponents and bikes BikeComponents; ?. and ?? pick whichever
		// handleTrigger is present.
		var door = vehicle.GetComponent<CarComponents>()?.handleTrigger ?? vehicle.GetComponent<BikeComponents>().handleTrigger;
		Camera.main.GetComponent<GameControl>().GetInVehicle(door);
		Engine.Run(0.5f);
	}

	static void Pass(GameObject point, GameObject vehicle)
	{
		// The vehicle is moved onto the point before its trigger is sent, so it is at the
		// checkpoint when the trigger fires. One 0.02 s frame lets the exam move on.
		vehicle.transform.position = point.transform.position;
		Enter(point.transform, vehicle);
		Engine.Frame(0.02f);
	}

	[Fact]
	public void Buying_a_licence_at_the_desk_starts_the_walk_to_the_exam()
	{
		// With 2000 money, licence A costs 500$ and licence 2 asks for LVL2 and licence B. The
		// panel is parented beside the money text, controls are hidden, and the camera sits at
		// camera_place with layer_masks[1].
		var school = Desk(money: 2000);
		Assert.Equal("A", school.licences[0].text_id_licence.text);
		Assert.Equal("500$", school.licences[0].text_cost.text);
		Assert.Equal("LVL2", school.licences[2].text_need_lvl.text);
		Assert.Equal("B", school.licences[2].text_need_id_licence.text);
		Assert.True(school.ui_panel_driving_school_room.gameObject.activeSelf);
		Assert.Equal(Ui.text_player_money.transform.parent, school.ui_panel_driving_school_room.parent);
		Assert.True(Game_ui.isHide_Controls);
		Assert.Equal(school.camera_place.position, Camera.main.transform.position);
		Assert.Equal(Ui.layer_masks[1], (LayerMask)Camera.main.cullingMask);

		// Buying licence 0 takes 2000 - 500 = 1500, sets DrLicence0 to 1 and CurDrivingExam to 0,
		// and shows the exam pointers. anim_male starts moving from pos_male, and the panel closes
		// with controls and PlayerCamera back.
		school.Change_licence(0);
		Assert.True(school.anim_button_buy.gameObject.activeSelf);
		Assert.Equal("Buy", school.text_buy_button.text);
		school.Button_event(1);
		Assert.Equal(1500, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("DrLicence0"));
		Assert.Equal(0, PlayerPrefs.GetInt("CurDrivingExam"));
		Assert.True(school.pointers[1].activeSelf);
		Assert.True(school.pointers[2].activeSelf);
		Assert.True(school.anim_male.GetComponent<Simple_Movement_AI>().isMove);
		Assert.Equal(school.pos_male.position, school.anim_male.transform.position);
		Assert.False(school.ui_panel_driving_school_room.gameObject.activeSelf);
		Assert.False(Game_ui.isHide_Controls);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		// Pointer 1's Enter_Circle child is only checked after two frames.
		Engine.Frames(2);
		Assert.True(school.pointers[1].transform.Find("Enter_Circle").gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_desk_offers_the_exam_when_admitted_hides_licences_held_and_wants_the_money()
	{
		// Licence 2 held at 3 hides its row, and licence 1 at 1 shows "Exam" instead of a price.
		// Licence 0 costs 500, which 100 cannot pay, so nothing is bought and the panel stays
		// open.
		var school = Desk(money: 100, save: () => { PlayerPrefs.SetInt("DrLicence1", 1); PlayerPrefs.SetInt("DrLicence2", 3); });
		Assert.False(school.licences[2].text_id_licence.transform.parent.gameObject.activeSelf);
		Assert.Equal("Exam", school.licences[1].text_cost.text);
		school.Change_licence(0);
		school.Button_event(1);
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.Equal(0, PlayerPrefs.GetInt("DrLicence0"));
		Assert.True(school.ui_panel_driving_school_room.gameObject.activeSelf);

		// Taking the exam of a bought licence is free: money stays 100 and CurDrivingExam becomes
		// 1.
		school.Change_licence(1);
		Assert.Equal("Exam", school.text_buy_button.text);
		school.Button_event(1);
		Assert.Equal(100, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurDrivingExam"));

		school = Desk();
		school.Button_event(3);
		Assert.False(school.ui_panel_driving_school_room.gameObject.activeSelf);
		Assert.False(Game_ui.isHide_Controls);
		Assert.Equal(-1, PlayerPrefs.GetInt("CurDrivingExam"));
		Assert.Equal(0, PlayerPrefs.GetInt("DrLicence0"));
	}

	[Fact]
	public void The_desk_sells_no_licence_before_the_licence_it_needs()
	{
		// Licence 1 without licence 0 is refused. Money, DrLicence1 and CurDrivingExam keep their
		// values and the panel stays open.
		var school = Desk(money: 2000);
		school.Change_licence(1);
		school.Button_event(1);
		Assert.Equal(2000, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(0, PlayerPrefs.GetInt("DrLicence1"));
		Assert.Equal(-1, PlayerPrefs.GetInt("CurDrivingExam"));
		Assert.True(school.ui_panel_driving_school_room.gameObject.activeSelf);
	}

	[Fact]
	public void Workers_and_visitors_idle_at_random_the_talking_pair_at_one_point()
	{
		int placed = 0;
		// Across six seeds, worker 0 ends on one of two sitting idles and exactly one of visitors
		// 3 and 6 is active. When 3's group shows, it stands on one of visitor_random_points with
		// that point's rotation, which must happen for at least two seeds; otherwise visitor 6
		// plays PhoneIdle.
		for (int seed = 0; seed < 6; seed++)
		{
			var school = Desk(save: () => Random.InitState(seed));
			Assert.Contains(school.anim_workers[0].played.Last(), new[] { "OfficeSittingHandRestFingerTap2", "OfficeSittingReadingLeanBackIdle" });
			var v = school.anim_visitors;
			Assert.NotEqual(v[3].gameObject.activeSelf, v[6].gameObject.activeSelf);
			if (v[3].gameObject.activeSelf)
			{
				var group = v[3].transform.parent;
				Assert.Equal(school.visitor_random_points.First(p => p.position == group.position).rotation, group.rotation);
				placed++;
			}
			else Assert.Equal("PhoneIdle", v[6].played.Last());
		}
		Assert.True(placed > 1);
	}

	[Fact]
	public void The_bike_exam_passed_gives_licence_A()
	{
		// The bike spawns 0.5 above point_vehicle and the talk starts. Skipping it after 0.2 s
		// asks the player onto the bike, with sit pointer 0 placed at its handleTrigger.
		var exam = Exam(0);
		var bike = GameObject.Find("Exam_bike(Clone)");
		Assert.Equal(exam.point_vehicle.position + Vector3.up * 0.5f, bike.transform.position);
		Assert.True(exam.anim_male.GetBool("IsTalking"));
		Assert.StartsWith("Hello! This is the motorbike exam.", Ui.text_talking.text);
		Engine.Run(0.2f);
		Ui.text_talking.transform.parent.Find("Button_skip").GetComponent<Button>().onClick.Invoke();
		Engine.Frames(2);
		Assert.Equal("Get on the motorbike", Ui.text_message.text);
		Assert.True(exam.sit_pointers[0].gameObject.activeSelf);
		Assert.Equal(bike.GetComponent<BikeComponents>().handleTrigger.position, exam.sit_pointers[0].position);

		// Boarding hides the sit pointer, starts the timer at 1:29 and allows 3 cones. The guide
		// arrow targets the next way point and moves on as each one is passed.
		Get_in(bike);
		Assert.False(exam.sit_pointers[0].gameObject.activeSelf);
		Assert.StartsWith("Time: 1:29", exam.text_timer.text);
		Assert.Equal("Cones: 3", exam.text_cones.text);
		var way = exam.requirements[0].way_trigger_points;
		Assert.Equal(way[0].transform, Ui.scr_arrow.Target);
		Pass(way[0], bike);
		Assert.Equal(way[1].transform, Ui.scr_arrow.Target);
		// Passing the last point gives DrLicence0 = 2 and the licence card. 3.1 s later it is 3
		// and VehicleCamera is off.
		foreach (var point in way.Skip(1)) Pass(point, bike);
		Assert.Equal(2, PlayerPrefs.GetInt("DrLicence0"));
		Assert.Equal("New driving licence !", Ui.driving_licence_sources.text_cong_des.text);
		Engine.Run(3.1f);
		Assert.Equal(3, PlayerPrefs.GetInt("DrLicence0"));
		Assert.False(Camera.main.GetComponent<VehicleCamera>().enabled);

		// OK on the card destroys the exam room and the bike, and destroyed Unity objects compare
		// false. The player is put back at the school's warp.
		Ui.Button_ok_cong();
		Engine.Run(0.5f);
		Assert.False(exam);
		Assert.False(bike);
		Assert.Equal(Warp("Warp_Driving_school").transform.position, Player.transform.position);
		Assert.False(Game_ui.mapUI.mini_map_black.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_car_exam_holds_two_parking_tests()
	{
		// Licence 1 gives the car course. Way points 2 and 11 are the two parking tests; every
		// other point is simply passed.
		var exam = Exam(1);
		var car = GameObject.Find("Exam_car(Clone)");
		Assert.Equal("Get into the vehicle", Ui.text_message.text);
		Get_in(car);
		Assert.Equal("Drive through the checkpoints and park where shown!", Ui.text_message.text);
		var r = exam.requirements[1];
		var parking = Ui.text_player_money.transform.parent.Find("Panel_parking");
		for (int i = 0; i < r.way_trigger_points.Length; i++)
		{
			if (i != 2 && i != 11) { Pass(r.way_trigger_points[i], car); continue; }
			var place = r.parking_places[i == 2 ? 0 : 1];
			Assert.True(place.activeSelf);
			// 4 m short of the place, the parking panel shows a percentage. On the place it reads
			// Hold, and after 1.5 s the hold bar is about half full, so a full hold takes about 3
			// s.
			car.transform.position = place.transform.position + new Vector3(0, 0.1f, -4);
			Engine.Run(0.5f);
			Assert.True(parking.gameObject.activeSelf);
			Assert.EndsWith(" %", parking.Find("text_hold").GetComponent<Text>().text);
			car.transform.position = place.transform.position + Vector3.up * 0.1f;
			Engine.Run(1.5f, 0.1f);
			Assert.Equal("Hold", parking.Find("text_hold").GetComponent<Text>().text);
			Assert.Equal(0.5f, parking.Find("Parking_hold/image_parking_hold").GetComponent<Image>().fillAmount, 1);
			Engine.Run(2, 0.1f);
			// Only the first parking place must be hidden once its hold is done.
			Assert.False(place.activeSelf && i == 2);
		}
		Assert.Equal(2, PlayerPrefs.GetInt("DrLicence1"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Cones_hit_fail_the_exam_and_a_third_retry_gives_more_time_and_cones()
	{
		// Two hits on the same cone count once, and a hit by the player's collider counts none, so
		// after cone 0 the count is 2. Cones 1 and 2 hit by the bike bring it to zero, which hides
		// the arrow and, 1 s later, fails the exam.
		var exam = Exam(0);
		var bike = GameObject.Find("Exam_bike(Clone)");
		exam.Skip_talk();
		Engine.Frames(2);
		Get_in(bike);
		var cones = exam.requirements[0].go_cones.GetComponentsInChildren<Driving_Cone>();
		var hit = new Collision(bike.GetComponent<Collider>(), bike.transform.position);
		cones[0].SendMessage("OnCollisionEnter", hit);
		cones[0].SendMessage("OnCollisionEnter", hit);
		cones[1].SendMessage("OnCollisionEnter", new Collision(Player.GetComponent<Collider>(), bike.transform.position));
		Assert.Equal("Cones: 2", exam.text_cones.text);
		cones[1].SendMessage("OnCollisionEnter", hit);
		cones[2].SendMessage("OnCollisionEnter", hit);
		Assert.False(Ui.scr_arrow.gameObject.activeSelf);
		Engine.Run(1);
		Assert.False(Camera.main.GetComponent<VehicleCamera>().enabled);
		Assert.True(exam.anim_exam_failed.gameObject.activeSelf);
		Assert.Equal("Too many cones knocked down", exam.text_fail_description.text);

		// Each retry destroys the exam and builds a new one with restart_value counting up. On the
		// third the course allows 4 cones and 1:38, nine seconds more than 1:29, and the same bike
		// is moved back to point_vehicle + spawn_offset.
		for (int retry = 1; retry <= 3; retry++)
		{
			exam.Button_exam(1);
			Engine.Frames(2);
			Assert.False(exam);
			exam = Ui.temp_room.GetComponent<Driving_School_exam>();
			Assert.Equal(retry, exam.restart_value);
		}
		Assert.Equal("Cones: 4", exam.text_cones.text);
		Assert.Same(bike, GameObject.Find("Exam_bike(Clone)"));
		Assert.Equal(exam.point_vehicle.position + exam.requirements[0].spawn_offset, bike.transform.position);
		exam.Skip_talk();
		Engine.Frames(2);
		Get_in(bike);
		Assert.StartsWith("Time: 1:38", exam.text_timer.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Time_running_out_fails_the_exam_and_exit_takes_the_player_out()
	{
		var exam = Exam(0);
		var bike = GameObject.Find("Exam_bike(Clone)");
		exam.Skip_talk();
		Engine.Frames(2);
		Get_in(bike);
		// 92 s in 0.5 s steps runs past the 1:29 timer, so the exam fails with "Time is up" and
		// GameUI is disabled.
		Engine.Run(92, 0.5f);
		Assert.Equal("Time: 0:00", exam.text_timer.text);
		Assert.Equal("Time is up", exam.text_fail_description.text);
		Assert.True(exam.anim_exam_failed.gameObject.activeSelf);
		Assert.False(Game_ui.enabled);

		// Button_exam(0) exits: the room and the bike go, GameUI comes back, the player is at the
		// warp, and DrLicence0 stays at 1, the bought state.
		exam.Button_exam(0);
		Engine.Run(0.5f);
		Assert.False(exam);
		Assert.False(bike);
		Assert.True(Game_ui.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("DrLicence0"));
		Assert.Equal(Warp("Warp_Driving_school").transform.position, Player.transform.position);
		Assert.Empty(Engine.Errors);
	}
}
