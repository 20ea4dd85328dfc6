/*
 * police chase-and-arrest tests: all but one start from Police(), which stages a level-2 burglary
 * with the Thief_tests helpers, lets the countdown run and hands back the stealing mission's two
 * cops. the tests then move cops by hand with Run_to and drive each arrest by sending the
 * "Event_anim" numbers the clips would send and by clicking the break-free button. they check who
 * holds the ticket, the thief's fatigue, arrests in a car and on the scooter, and the Wasted
 * slowdown. At_station holds the checks every finished arrest must pass
 */
using System.Linq;
using Host;
using UnityEngine;
using B = Buildings_tests;
using T = Thief_tests;

public class Police_tests
{
	/// <summary>
	/// each lookup goes through Camera.main on every access, so it follows whatever scene the last
	/// setup loaded
	/// </summary>
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameObject Player => Ui.player;
	static Police_victim Victim => Player.GetComponent<Police_victim>();
	static GameObject Button => Victim.button_police.gameObject;
	static Wasted Wasted => Ui.panel_wasted.GetComponent<Wasted>();
	static GameObject Controls => Camera.main.GetComponent<GameUI>().panels.playerControl;
	static GameControl Control => Camera.main.GetComponent<GameControl>();
	/// <summary>
	/// null once the mission object is destroyed; At_station relies on Unity's bool conversion of
	/// it
	/// </summary>
	static Mission_stealing Mission => Object.FindObjectOfType<Mission_stealing>();

	// a level-2 burglary (a loot in the trunk first if asked): the owner hears the thief, after the countdown the two cops
	// stand at the house's door and the player has come out by it
	static Police_Movement_AI[] Police(bool loot = false)
	{
		T.City(lvl: 2, exp: 50, tut_steal: 6);
		T.Walk_out(T.Ask_dealer().scr_Warp_Room);
		if (loot) T.Carry(Mission.warps[1], 0);
		var noise = T.House(2, true, false);
		B.Step_on(noise.triggers[1].GetComponent<Pointer>());
		// the player is pushed along x for 340 frames and then stopped, so he does not drift
		// through the 20.1 s wait in 0.1 s steps
		Player.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		Engine.Frames(340);
		Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Engine.Run(20.1f, 0.1f);
		// the frame after the teleport lets the mission see the player at the door before the cops
		// are read
		Player.transform.position = Mission.warps[0].transform.position;
		Engine.Frame(0.1f);
		// cops come back in Mission.cops order; the tests pick cops by index, so that order
		// decides which cop each step moves
		return Mission.cops.Select(c => c.GetComponent<Police_Movement_AI>()).ToArray();
	}

	// the engine's root motion: the cop run up to the distance from the player
	static void Run_to(Police_Movement_AI cop, float distance)
	{
		// keeps the cop on its line to the player and sets only the distance: a cop at (10,0,0),
		// the player at the origin and distance 2 give (2,0,0); a cop exactly on the player gets a
		// zero direction and stays there
		cop.transform.position = Player.transform.position + (cop.transform.position - Player.transform.position).normalized * distance;
		// one 0.1 s frame so the AI reacts to the new distance before the caller asserts
		Engine.Frame(0.1f);
	}

	/// <summary>
	/// the end of every finished arrest: Wasted panel closed, player at posPlayer_after_arrest and
	/// off any vehicle, time scale back to 1, stealing mission destroyed and no engine errors
	/// </summary>
	static void At_station()
	{
		Assert.False(Ui.panel_wasted.gameObject.activeSelf);
		Assert.Equal(Wasted.posPlayer_after_arrest.position, Player.transform.position);
		Assert.Null(Player.transform.parent);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Mission);
		Assert.False(Ui.isMission);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void On_foot_the_cop_holding_the_ticket_arrests_and_the_thief_breaks_free_while_he_has_the_strength()
	{
		var cops = Police();
		// half strength: the first break-free press below brings it to 0.15, too little for the
		// second press
		Player.GetComponent<ThirdPersonUserControl>().fatigue_value = 0.5f;
		Assert.All(cops, c => Assert.True(c.isMove && c.GetComponent<Animator>().GetFloat("Forward") > 0));
		// cops[1] reaches 2 m first and takes the ticket; cops[0], arriving second, stops and
		// stays silent
		Run_to(cops[1], 2);
		Run_to(cops[0], 2);
		Assert.True(cops[1].ticket_system.isCan_interaction && cops[1].ticket_system.isCanVoice_interaction);
		Assert.Equal("cop_stop_3", cops[1].aSource_voice.clip.name);
		Assert.False(cops[0].isMove || cops[0].ticket_system.isCanVoice_interaction);

		// the arrest: the cop faces the thief, the controls go; the clip gives the button its window
		Run_to(cops[1], 0.9f);
		Engine.Frame(0.1f);
		// the arresting cop is snapped 0.95 m in front of the thief, whatever the 0.9 m it was put
		// at
		Assert.Equal(Player.transform.position + Player.transform.forward * 0.95f, cops[1].transform.position);
		Assert.False(Controls.activeSelf);
		Player.SendMessage("Event_anim", 1);
		Victim.button_police.onClick.Invoke();
		Assert.Equal(0.15f, Player.GetComponent<ThirdPersonUserControl>().fatigue_value, 3);
		Assert.False(Button.activeSelf);
		Assert.Equal(1, cops[1].GetComponent<Animator>().GetInteger("Police_state"));
		// the cop's event 1 and the thief's event 2 close the clip: the controls return, the cop
		// switches itself off and the thief keeps one ticket
		cops[1].SendMessage("Event_anim", 1);
		Player.SendMessage("Event_anim", 2);
		Engine.Frame(0.1f);
		Assert.True(Controls.activeSelf);
		Assert.False(cops[1].enabled);
		Assert.Single(Player.GetComponent<Ticket_system>().tickets);

		// the other cop takes the ticket; too tired now, the button does nothing and the clip ends in Wasted
		Assert.True(cops[0].isMove && cops[0].ticket_system.isCan_interaction);
		Run_to(cops[0], 0.9f);
		Player.SendMessage("Event_anim", 1);
		// at 0.15 fatigue the press leaves the button up; event 3 closes the window and event 6
		// ends the clip in Wasted
		Victim.button_police.onClick.Invoke();
		Assert.True(Button.activeSelf);
		Player.SendMessage("Event_anim", 3);
		Assert.False(Button.activeSelf);
		Player.SendMessage("Event_anim", 6);
		Assert.True(Ui.panel_wasted.gameObject.activeSelf);
		Assert.Equal("Wasted", Wasted.Text_Wasted.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_victim_without_the_player_controls_is_let_go_at_the_end_of_the_arrest_clip()
	{
		// story mission 2 so no story mission loads over the test
		Scenes.Start_city(() => PlayerPrefs.SetInt("Story_mission", 2));
		Police_victim victim = null;
		// a pedestrian given Police_victim, so the arrest runs on someone the player does not
		// control
		Engine.Build(() => victim = Living_city.Human("Victim", new Vector3(4, 0, 4), Random_Human.Human_type.pedestrian, true).AddComponent<Police_victim>());
		// message 1 starts the arrest; the controls are hidden even though the victim is not the
		// player
		victim.SendMessage("Take_message_police", 1);
		Engine.Frame(0.1f);
		Assert.False(Controls.activeSelf);
		// event 2 ends the clip: the victim's body is physical again and the controls return
		victim.SendMessage("Event_anim", 2);
		Engine.Frame(0.1f);
		Assert.False(victim.GetComponent<Rigidbody>().isKinematic);
		Assert.True(Controls.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void In_the_car_a_cop_walks_round_to_the_drivers_door_and_the_arrest_ends_at_the_station()
	{
		var cops = Police();
		var car = Ui.player_vehicles[1];
		var parts = car.GetComponent<CarComponents>();
		// the car goes 2.5 m off cops[0] on x and z and the player to its handle, so GetInVehicle
		// succeeds
		car.transform.position = cops[0].transform.position + new Vector3(2.5f, 0, 2.5f);
		Player.transform.position = parts.handleTrigger.position;
		Assert.True(Control.GetInVehicle(parts.handleTrigger));
		Engine.Frame(0.1f);
		var cop = cops[0];
		// with the player in the car, the cop's patrol becomes the car's path points 3 then 4
		Assert.Equal(new[] { parts.path_points[3], parts.path_points[4] }, cop.patrol_point);
		// each frame a moving cop is set straight onto its target, for at most 10 frames or until
		// the cop disables itself at the door
		for (int i = 0; i < 10 && cop.enabled; i++)
		{
			if (cop.isMove) cop.transform.position = cop.target_move.position;
			Engine.Frame(0.1f);
		}
		// the cop is parented to the car, the camera sits at the left get-in point and Wasted
		// opens
		Assert.Same(car.transform, cop.transform.parent);
		Assert.Equal(parts.camera_get_in_left.position, Camera.main.transform.position);
		Assert.True(Ui.panel_wasted.gameObject.activeSelf);

		// eight seconds on, the arrest has ended at the station
		Engine.Run(8, 0.1f);
		At_station();
		// the car is moved to posCar_arrest and left physical, the cop is destroyed and the player
		// can get in again
		Assert.Equal(Wasted.posCar_arrest.position, car.transform.position);
		Assert.False(car.GetComponent<Rigidbody>().isKinematic);
		Assert.False(cop);
		Assert.Equal(800, PlayerPrefs.GetInt("player_money"));
		Assert.True(Control.GetInVehicle(parts.handleTrigger));
	}

	[Fact]
	public void Wasted_slows_time_to_a_stop_and_eight_seconds_on_the_thief_stands_at_the_station_without_loot_or_money()
	{
		// one loot goes into the trunk during setup and the money is set to 150 so their loss can
		// be seen
		var cops = Police(loot: true);
		var trunk = Ui.player_vehicles[1].GetComponentInChildren<Obj_stock>();
		Assert.Equal(1, trunk.Count);
		PlayerPrefs.SetInt("player_money", 150);
		Run_to(cops[0], 0.9f);
		// event 6 without a break-free press opens Wasted at once
		Player.SendMessage("Event_anim", 6);
		Assert.False(Wasted.GamePlay.activeSelf);
		// the three slowdown steps are called by hand in order: 0.3 with a looping slow heartbeat,
		// 0.1 with grayscale, then 0
		Wasted.First_Slow();
		var heart = Camera.main.transform.Find("Wasted_Heart").GetComponent<AudioSource>();
		Assert.Equal(0.3f, Time.timeScale);
		Assert.True(heart.isPlaying && heart.loop);
		Assert.Equal("heart_bump_slow", heart.clip.name);
		Wasted.Second_Slow();
		Assert.Equal(0.1f, Time.timeScale);
		Assert.True(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Wasted.Check();
		Assert.Equal(0f, Time.timeScale);
		// still on the panel at 7.8 s and at the station by 8.1 s, so the switch falls between
		// them
		Engine.Run(7.8f, 0.1f);
		Assert.True(Ui.panel_wasted.gameObject.activeSelf);

		Engine.Run(0.3f, 0.1f);
		At_station();
		// the arrest also takes the trunk's loot and the 150 money and sets the clock to 10:00
		Assert.False(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Assert.True(Wasted.GamePlay.activeSelf && Controls.activeSelf);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.Equal(0, trunk.Count);
		Assert.Equal(0, PlayerPrefs.GetInt("player_money"));
		Assert.Equal("10:00", Ui.text_time_world.text);
	}

	[Fact]
	public void A_thief_who_gets_away_from_the_ticket_holder_leaves_the_ticket_to_the_cop_who_reaches_him_first()
	{
		var cops = Police();
		// cops[0] reaches 2 m first and takes the ticket
		Run_to(cops[0], 2);
		Assert.True(cops[0].ticket_system.isCan_interaction);
		// three metres forward takes the thief out of its range and it drops the ticket
		Player.transform.position += Vector3.forward * 3;
		Engine.Frame(0.1f);
		Assert.False(cops[0].ticket_system.isCan_interaction);
		// now cops[1] arrives first and takes it, and cops[0] stops
		Run_to(cops[1], 2);
		Run_to(cops[0], 2);
		Assert.True(cops[1].ticket_system.isCan_interaction);
		Assert.False(cops[0].isMove);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void On_the_scooter_the_cop_reaching_the_rider_arrests_him_on_it()
	{
		var cops = Police();
		var scooter = Ui.player_vehicles[0];
		// the scooter is put under the player so GetInVehicle works from where he stands
		scooter.transform.position = Player.transform.position;
		Assert.True(Control.GetInVehicle(scooter.GetComponent<BikeComponents>().handleTrigger));
		// a cop at 0.9 m arrests on the scooter: it parents itself to it and the scooter's body
		// stays kinematic until the arrest ends 8.1 s later
		Run_to(cops[0], 0.9f);
		Assert.Same(scooter.transform, cops[0].transform.parent);
		Assert.True(scooter.GetComponent<Rigidbody>().isKinematic);
		Assert.True(Ui.panel_wasted.gameObject.activeSelf);
		Engine.Run(8.1f, 0.1f);
		At_station();
		Assert.False(scooter.GetComponent<Rigidbody>().isKinematic);
	}
}
