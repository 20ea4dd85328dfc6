/*
 * Plays the pizzeria through its scene: ordering, paying for and eating a meal, delivering a pizza
 * by scooter from the counter to a client, and stepping through mission messages. The static
 * helpers look up the UI, the room, the scooter's box and the job again on each use, so Room
 * resolves only while the player is inside and Job only while a delivery runs. Tests chain the
 * helpers in order, City then Walk_in, then Sit_at_table and Order or Start_job and Load_and_ride,
 * because each helper starts from the state the previous one leaves. Expected timers and pay are
 * worked out from Countdown, which uses the delivery distance and the level.
 */
using System.Linq;
using Host;
using UnityEngine;

public class Pizzeria_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();
	static GameControl Control => Camera.main.GetComponent<GameControl>();
	static GameObject Player => Ui.player;
	static IK_Manager Ik => Player.GetComponent<IK_Manager>();
	static GameObject Scooter => Ui.player_vehicles[0];
	/// <summary>
	/// Stock is the box on the scooter: the first child of the scooter's first child.
	/// </summary>
	static Obj_stock Stock => Scooter.transform.GetChild(0).GetChild(0).GetComponent<Obj_stock>();
	static Pizza Job => Object.FindObjectOfType<Pizza>();
	/// <summary>
	/// Room reads the Pizzeria component on the current temp room, which exists only while the
	/// player is inside.
	/// </summary>
	static Pizzeria Room => Ui.temp_room.GetComponent<Pizzeria>();
	static GameObject Confirm => Room.pizzeria_words.text_are_you_shure.transform.parent.gameObject;
	static GameObject Menu => Room.pizzeria_words.text_food.transform.parent.parent.gameObject;
	/// <summary>
	/// Anim_state returns the first of these message states that the animator is in on layer 0, or
	/// null when it is in none of them.
	/// </summary>
	static string Anim_state(Animator a) => new[] { "Message_Enable", "Message_Fail", "Message_Fail_to_next", "Message_Complete", "Message_Disable" }.FirstOrDefault(s => a.GetCurrentAnimatorStateInfo(0).IsName(s));

	/// <summary>
	/// City loads with 1000 money by default, the given pizza delivery level, and hunger and energy
	/// at 0.3, so eating has room to raise hunger.
	/// </summary>
	static void City(int money = 1000, int lvl = 0) => Buildings_tests.City(money, save: () => { PlayerPrefs.SetInt("Pizza_deliverylvl", lvl); PlayerPrefs.SetFloat("amount_hungry", 0.3f); PlayerPrefs.SetFloat("amount_energy", 0.3f); });

	// into the pizzeria and a step away from its door
	static void Walk_in() => Buildings_tests.Exit(Buildings_tests.Walk_in("Warp_Pizzeria").transform.Find("WarpPoint"), Player);

	static void Sit_at_table()
	{
		// Stepping on the first pointer seats the player at the table. One 0.02 s frame lets the
		// menu and the eating camera take over.
		Buildings_tests.Step_on(Room.pointers[0]);
		Engine.Frame(0.02f);
	}

	// the dish chosen and, once the waiter holds it, the buy button pressed ("are you sure?" shown as the scene wires it)
	static void Order(int meal)
	{
		// A meal index picks that dish. After one second in 0.1 s steps the waiter holds it and
		// the buy button shows.
		Ui.Button_temp_room(meal);
		Engine.Run(1, 0.1f);
		Assert.True(Room.anim_button_buy.gameObject.activeSelf);
		Confirm.SetActive(true);
	}

	// the player faces the thing from half a metre and presses the pick button
	static void Press_pick(Transform thing)
	{
		// The player is placed 0.6 m on the -z side of the thing and 0.5 m lower, then turned to
		// face +z toward it. A frame lets the pick trigger register before Up_Down is pressed.
		Player.transform.position = thing.position + new Vector3(0, -0.5f, -0.6f);
		Player.transform.rotation = Quaternion.identity;
		Engine.Frame(0.02f);
		Ik.Up_Down();
		Engine.Frame(0.02f);
	}

	static Pizza Start_job()
	{
		Walk_in();
		// Stepping on pointer 1 starts the delivery. Job is found by type, so it is null if no job
		// started.
		Buildings_tests.Step_on(Room.pointers[1]);
		Engine.Frame(0.02f);
		return Job;
	}

	/// <summary>
	/// Pizza returns the one active pizza pick-up; Single throws when there is none or more than
	/// one.
	/// </summary>
	static Transform Pizza() => Object.FindObjectsOfType<Pick_up_object>().Single(p => p.gameObject.activeInHierarchy && p.type == Type_pick_Obj.Pizza).transform;

	/// <summary>
	/// The time allowed is distance × 0.08 + 60 − 8 × level seconds. For example, 500 m at level 1
	/// gives 40 + 60 − 8 = 92 s, shown as "Time: 1:32".
	/// </summary>
	static float Countdown(Pizza.Pizza_point place, int lvl) => Vector3.Distance(place.point_scooter.transform.position, Stock.transform.position) * 0.08f + 60 - 8 * lvl;

	/// <summary>
	/// Place is the delivery point whose client position matches the spawned client, which tells
	/// which point the job chose.
	/// </summary>
	static Pizza.Pizza_point Place => Job.pizza_points.First(p => p.human_pos.position == GameObject.Find("Male_client_1(Clone)").transform.position);

	[Fact]
	public void A_meal_is_chosen_paid_and_eaten_with_the_camera_flight()
	{
		City(100);
		Walk_in();
		Sit_at_table();
		Assert.True(Menu.activeInHierarchy);
		Assert.Equal(Ui.text_player_money.transform.parent, Menu.transform.parent);
		Assert.Equal("Menu", Room.pizzeria_words.text_food.text);
		Assert.Equal("Burger", Room.pizzeria_meals[1].UI_sources.text_name.text);
		Assert.Equal("12$", Room.pizzeria_meals[1].UI_sources.text_cost.text);
		Assert.Equal(Room.camera_eat.position, Camera.main.transform.position);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(Game_ui.panels.playerControl.activeSelf);

		Order(1);
		Assert.Equal("Burger", Room.pizzeria_meals_UI_change.text_name.text);
		Assert.Equal("12$", Room.pizzeria_meals_UI_change.text_cost.text);
		var burger = Room.pizzeria_meals[1].meal;
		Assert.True(burger.activeInHierarchy);
		Assert.Equal(Room.anim_officiant.GetComponent<IK_Manager_AI>().pick_Up_Point.transform, burger.transform.parent.parent);
		// Hunger and time speed are read before paying so they can be compared after the meal.
		float hungry = Game_ui.scr_Objectives_manager.needs.amount_hungry, speed = Ui.speed_time;
		// -2 pays for the dish: the 12$ burger leaves 100 − 12 = 88. Time runs at half speed while
		// the player eats and is restored afterwards.
		Ui.Button_temp_room(-2);
		Assert.Equal(88, PlayerPrefs.GetInt("player_money"));
		Assert.False(Menu.activeSelf);
		Assert.Equal(speed / 2, Ui.speed_time);
		Engine.Run(1, 0.1f);
		// During the first second the camera flies more than 100 units from the eating spot, and
		// the eating camera's AudioListener is the one enabled.
		Assert.True(Vector3.Distance(Camera.main.transform.position, Room.camera_eat.position) > 100);
		Assert.True(Room.camera_eat.GetComponent<AudioListener>().enabled);
		Engine.Run(15, 0.1f);
		Assert.Equal(Room.pos_player_after_eating.position, Player.transform.position);
		Assert.Equal(speed, Ui.speed_time);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(burger.activeSelf);
		// The saved aim id follows the meal eaten; the next test pairs meal 0 with "0200" and meal
		// 4 with "0204".
		Assert.Equal("0201", PlayerPrefs.GetString("id_complete_aim"));
		Assert.True(Game_ui.scr_Objectives_manager.needs.amount_hungry > hungry + 0.3f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_second_meal_in_the_same_visit_gets_its_flight_too()
	{
		City();
		Walk_in();
		Sit_at_table();
		Order(0);
		Ui.Button_temp_room(-2);
		Engine.Run(16, 0.1f);
		Assert.Equal("0200", PlayerPrefs.GetString("id_complete_aim"));
		Sit_at_table();
		Order(4);
		Ui.Button_temp_room(-2);
		Engine.Run(1, 0.1f);
		Assert.True(Vector3.Distance(Camera.main.transform.position, Room.camera_eat.position) > 100);
		Engine.Run(15, 0.1f);
		Assert.Equal("0204", PlayerPrefs.GetString("id_complete_aim"));
		// Meals 0 and 4 cost 15 and 4, so 1000 − 15 − 4 = 981 is left.
		Assert.Equal(1000 - 15 - 4, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Without_the_money_the_meal_is_refused_and_cancel_closes_the_menu()
	{
		City(10);
		Walk_in();
		Sit_at_table();
		Order(0);
		// With 10 money, meal 0 at 15 is refused, and the money and the message show that nothing
		// was paid.
		Ui.Button_temp_room(-2);
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.Equal(10, PlayerPrefs.GetInt("player_money"));
		// -1 cancels the confirmation and the dish is put away within a second. -3 then closes the
		// menu, and the player controls return one frame later.
		Ui.Button_temp_room(-1);
		Assert.False(Confirm.activeSelf);
		Engine.Run(1, 0.1f);
		Assert.False(Room.pizzeria_meals[0].meal.activeInHierarchy);
		Ui.Button_temp_room(-3);
		Assert.False(Menu.activeSelf);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Engine.Frame(0.02f);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_pizza_is_delivered_by_scooter_and_paid_for()
	{
		City(1000, 1);
		var job = Start_job();
		float started = Time.time;
		Assert.True(Ui.isMission);
		// The job moves the scooter to the second child of warp 0, just outside the pizzeria.
		Assert.Equal(Ui.warps[0].transform.GetChild(1).position, Scooter.transform.position);
		var place = Place;
		float time = Countdown(place, 1);
		// The timer shows whole minutes and seconds, with the seconds padded to two digits.
		Assert.Equal("Time: " + (int)(time / 60) + ":" + ((int)(time % 60)).ToString("00"), job.text_time.text);
		Assert.Equal(Ui.text_player_money.transform.parent, job.image_progres.transform.parent.parent.parent);
		Assert.True(job.image_progres.fillAmount > 0.99f && job.image_progres.color.g > 0.79f);
		Assert.Equal("Take the pizza from the counter", Ui.text_message.text);
		// The one active Look_at arrow marks the current goal: 1 m above the counter here, and
		// later 3 m above the scooter.
		var arrow = Object.FindObjectsOfType<Look_at>().Single(a => a.gameObject.activeSelf);
		Engine.Frame(0.02f);
		Assert.Equal(Room.pizza_point.position + Vector3.up, arrow.transform.position);

		Press_pick(Room.pizza_point);
		Assert.Equal(Type_pick_Obj.Pizza, Ik.type_pick_up);
		Assert.Equal("Put the pizza into the box on the scooter", Ui.text_message.text);
		// Going through pointer 2 leaves the pizzeria, after which temp_room is destroyed and
		// reads as false.
		Buildings_tests.Enter(Room.pointers[2], Player);
		Engine.Run(0.4f);
		Assert.False(Ui.temp_room);
		Press_pick(Stock.transform);
		Assert.Equal(1, Stock.Count);
		Assert.Equal("Get on the scooter", Ui.text_message.text);
		Engine.Frame(0.02f);
		Assert.Equal(Scooter.transform.position + Vector3.up * 3, arrow.transform.position);
		Assert.True(place.point_scooter.GetComponent<Radar_target>().isAdded_to_radar);

		Assert.True(Control.GetInVehicle(Scooter.GetComponent<BikeComponents>().handleTrigger));
		Engine.Frame(0.02f);
		Assert.Equal("Ride to the client, the place is on the map", Ui.text_message.text);
		// The scooter is moved to the client's stop at 8 m/s. Entering the stop's trigger takes
		// the player off and stops the scooter.
		Scooter.transform.position = place.point_scooter.transform.position;
		Scooter.GetComponent<Rigidbody>().velocity = Vector3.forward * 8;
		Buildings_tests.Enter(place.point_scooter.transform, Player);
		Engine.Run(1);
		Assert.Null(Player.transform.parent);
		Assert.Equal(Vector3.zero, Scooter.GetComponent<Rigidbody>().velocity);
		Assert.Equal("Take the pizza out of the box", Ui.text_message.text);
		Assert.True(place.point_deal.GetComponent<Radar_target>().isAdded_to_radar);

		Press_pick(Stock.transform);
		Assert.Equal(0, Stock.Count);
		Assert.Equal("Bring the pizza to the client", Ui.text_message.text);
		// Stepping on the deal point hands the pizza over, and the client plays Take_money.
		Buildings_tests.Step_on(place.point_deal.transform);
		float delivered = Time.time;
		Assert.True(GameObject.Find("Male_client_1(Clone)").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Take_money"));
		Engine.Run(3, 0.1f);
		Assert.False(job);
		Assert.False(Ui.isMission);
		Assert.True(Ui.panel_congratulation.gameObject.activeSelf);
		int pay = PlayerPrefs.GetInt("player_money") - 1000;
		// Pay is 40 plus half of the seconds left, truncated. For example, 92 s allowed and 30 s
		// used gives 40 + (int)(62 / 2) = 71.
		Assert.Equal(40 + (int)((time - (delivered - started)) / 2), pay);
		Assert.Equal(pay + "$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal(15, PlayerPrefs.GetFloat("Pizza_deliveryexp"));
		Assert.Equal("0101", PlayerPrefs.GetString("id_complete_aim"));
		// After the job ends, every warp is active again and the pick button is hidden.
		Assert.True(Ui.warps.All(w => w.gameObject.activeSelf));
		Assert.False(Ik.anim_button_pick.gameObject.activeSelf);
		Assert.True(Game_ui.enabled);
		Assert.Empty(Engine.Errors);
	}

	// the pizza loaded into the scooter's box and the player on the scooter
	static Pizza.Pizza_point Load_and_ride()
	{
		var place = Place;
		Press_pick(Room.pizza_point);
		Buildings_tests.Enter(Room.pointers[2], Player);
		// The 0.4 s run lets the exit from the pizzeria finish before the box is used.
		Engine.Run(0.4f);
		Press_pick(Stock.transform);
		Assert.True(Control.GetInVehicle(Scooter.GetComponent<BikeComponents>().handleTrigger));
		Engine.Frame(0.02f);
		return place;
	}

	[Fact]
	public void When_the_time_runs_out_the_delivery_fails_once_and_ends()
	{
		City(1000, 2);
		var job = Start_job();
		// The end time is fixed before anything else happens. At level 2 the allowance is 60 − 16
		// plus the distance term.
		float end = Time.time + Countdown(Place, 2);
		var timer_panel = job.image_progres.transform.parent.parent.GetComponent<Animator>();
		var place = Load_and_ride();
		var message = Ui.text_message.transform.parent.GetComponent<Animator>();
		// The scooter is moved far from the client's stop, so the delivery cannot complete before
		// time runs out.
		Scooter.transform.position = new Vector3(50, 0, 50);
		Engine.Run(end - Time.time + 0.5f, 0.1f);
		Assert.Equal("Time: 0:00", job.text_time.text);
		// At zero the timer bar turns to this dark red, the message plays Message_Fail and the
		// timer panel plays Message_Disable.
		Assert.Equal(new Color(0.628f, 0, 0, 1), job.image_progres.color);
		Assert.Equal("Message_Fail", Anim_state(message));
		Assert.Equal("Message_Disable", Anim_state(timer_panel));
		Assert.False(place.point_scooter.GetComponent<Radar_target>().isAdded_to_radar);
		Engine.Run(3, 0.1f);
		Assert.False(job);
		// Three seconds later the job is gone and the message is still on Message_Fail, so the
		// fail was shown only once.
		Assert.Equal("Message_Fail", Anim_state(message));
		// The ending puts the scooter at fail_point, takes the player off, empties and hides the
		// box and removes the client.
		Assert.Equal(Pizza_job.fail_point, Scooter.transform.position);
		Assert.Null(Player.transform.parent);
		Assert.Equal(0, Stock.Count);
		Assert.False(Stock.Stock_obj[0].gameObject.activeSelf);
		Assert.False(GameObject.Find("Male_client_1(Clone)"));
		Assert.False(Ui.isMission);
		Assert.True(Ui.warps.All(w => w.gameObject.activeSelf));
		Assert.False(Ik.anim_button_pick.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void With_a_pizza_already_in_the_scooters_box_the_delivery_starts_on_the_road()
	{
		City();
		// With a pizza already in the box, the job skips the counter and box steps and starts at
		// getting on the scooter.
		Stock.Count = 1;
		Start_job();
		Assert.Equal("Get on the scooter", Ui.text_message.text);
		Assert.True(Place.point_scooter.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_pizza_handed_over_in_the_last_seconds_is_paid_not_failed()
	{
		City();
		var job = Start_job();
		float end = Time.time + Countdown(Place, 0);
		var place = Load_and_ride();
		Scooter.transform.position = place.point_scooter.transform.position;
		Buildings_tests.Enter(place.point_scooter.transform, Player);
		Engine.Frame(0.02f);
		Press_pick(Stock.transform);
		// The run stops one second before the end and the pizza is then handed over, so the pay is
		// 40 + (int)(about 1 / 2) = 40, giving 1040.
		Engine.Run(end - Time.time - 1, 0.1f);
		Buildings_tests.Step_on(place.point_deal.transform);
		Engine.Run(3, 0.1f);
		var message = Ui.text_message.transform.parent.GetComponent<Animator>();
		Assert.Equal("Message_Complete", Anim_state(message));
		Assert.Equal(1040, PlayerPrefs.GetInt("player_money"));
		Assert.True(Ui.panel_congratulation.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_dropped_pizza_or_a_left_scooter_sends_the_player_a_step_back()
	{
		City();
		Start_job();
		var place = Place;
		Press_pick(Room.pizza_point);
		// Pressing Up_Down again while holding the pizza drops it. The goal goes back to the
		// counter text, and the arrow then points 1 m above the dropped pizza.
		Ik.Up_Down();
		Engine.Frame(0.02f);
		Assert.Equal("Take the pizza from the counter", Ui.text_message.text);
		Engine.Frame(0.02f);
		Assert.Equal(Pizza().position + Vector3.up, Object.FindObjectsOfType<Look_at>().Single(a => a.gameObject.activeSelf).transform.position);
		Load_and_ride();
		// Getting off the scooter before reaching the stop turns the goal back to getting on the
		// scooter.
		Control.GetOutVehicle();
		Engine.Frame(0.02f);
		Assert.Equal("Get on the scooter", Ui.text_message.text);
		Assert.True(Control.GetInVehicle(Scooter.GetComponent<BikeComponents>().handleTrigger));
		Scooter.transform.position = place.point_scooter.transform.position;
		Buildings_tests.Enter(place.point_scooter.transform, Player);
		Engine.Frame(0.02f);
		Press_pick(Stock.transform);
		// Dropping the pizza 3 m from the deal point hides that point until the pizza is picked up
		// again.
		Player.transform.position = place.point_deal.transform.position + Vector3.back * 3;
		Engine.Frame(0.02f);
		Ik.Up_Down();
		Engine.Frame(0.02f);
		Assert.Equal("You dropped the pizza, pick it up", Ui.text_message.text);
		Assert.False(place.point_deal.activeSelf);
		Press_pick(Pizza());
		Assert.Equal("Bring the pizza to the client", Ui.text_message.text);
		Assert.True(place.point_deal.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Mission_messages_and_talk_step_through_and_stay_on_the_last()
	{
		City();
		var messages = new Mission_Message
		{
			key_localize_message_text = new[] { "Pizza_message_0", "Pizza_message_1" },
			test_message_text = new string[2],
			message_sources = new[] { new Mission_Message.Message_source(), new Mission_Message.Message_source { isIgnore_timer = true } },
		};
		var talking = Ui.text_talking.transform.parent.gameObject;
		// With true as the last argument the first text goes to the talking bubble, which hides
		// again within 6.5 s.
		messages.SendMessage_text(false, Ui, 0, true);
		Assert.Equal("Take the pizza from the counter", Ui.text_talking.text);
		Assert.True(talking.activeSelf);
		Engine.Run(6.5f, 0.1f);
		Assert.False(talking.activeSelf);
		// Each call moves on by one message and stays on the last, so two calls end on message 1.
		messages.SendMessage_text(false, Ui);
		messages.SendMessage_text(false, Ui);
		Assert.Equal("Put the pizza into the box on the scooter", Ui.text_message.text);
		// SendMessage_text_fail leaves the text and the Message_Enable state unchanged here.
		messages.SendMessage_text_fail();
		Assert.Equal("Put the pizza into the box on the scooter", Ui.text_message.text);
		Assert.Equal("Message_Enable", Anim_state(Ui.text_message.transform.parent.GetComponent<Animator>()));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Plain_texts_alone_or_longer_than_the_sources_talk_advise_and_stay_on_the_last()
	{
		City();
		// With no keys and no sources, the plain texts are used as they are.
		var messages = new Mission_Message { key_localize_message_text = new string[0], message_sources = new Mission_Message.Message_source[0], test_message_text = new[] { "Hello", "Eat something" } };
		messages.SendMessage_text(false, Ui, 0, true);
		Assert.Equal("Hello", Ui.text_talking.text);
		Engine.Run(6.5f, 0.1f);
		Assert.False(Ui.text_talking.transform.parent.gameObject.activeSelf);
		// Send_Advise shows text 1 in the message panel and enables it.
		messages.Send_Advise(1);
		Assert.Equal("Eat something", Ui.text_message.text);
		Assert.Equal("Message_Enable", Anim_state(Ui.text_message.transform.parent.GetComponent<Animator>()));

		// There are three texts but only two keys and two sources. Three calls end on key 1's text
		// and do not step past the end.
		messages = new Mission_Message { key_localize_message_text = new[] { "Pizza_message_0", "Pizza_message_1" }, test_message_text = new string[3], message_sources = Enumerable.Range(0, 2).Select(i => new Mission_Message.Message_source()).ToArray() };
		for (int i = 0; i < 3; i++) messages.SendMessage_text(false, Ui);
		Assert.Equal("Put the pizza into the box on the scooter", Ui.text_message.text);
		messages.SendMessage_text_fail();
		Assert.Equal("Put the pizza into the box on the scooter", Ui.text_message.text);
		Assert.Empty(Engine.Errors);
	}
}
