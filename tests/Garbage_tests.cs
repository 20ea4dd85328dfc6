/*
 * Plays the garbage-truck job through its trigger, the Garbage_car it spawns and the HUD it
 * updates. City sets the job level and licence prefs and keeps the scene's Load_Garbage_mission in
 * the static Trigger. Start_job enters it and skips the talk, Get_in boards Garbage_truck, and
 * Empty chains Park, Pick and a wait at the truck's Parking_place to empty one container. Job,
 * Truck, Dump and the HUD lookups search the scene on every access, so they reflect objects made
 * or destroyed since the last call, and Job reads null once no Garbage_car exists.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

public class Garbage_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();
	static GameControl Control => Camera.main.GetComponent<GameControl>();
	static Transform Player => Camera.main.GetComponent<PlayerCamera>().target;
	static IK_Manager Ik => Player.GetComponent<IK_Manager>();
	/// <summary>
	/// Set again by City after each scene start, because the trigger belongs to the scene just
	/// loaded.
	/// </summary>
	static Load_Garbage_mission Trigger;
	static Garbage_car Job => Object.FindObjectOfType<Garbage_car>();
	static Transform Truck => GameObject.Find("Garbage_truck").transform;
	static Transform Dump => Job.dump_parking_place.transform;
	static Text Hud(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name);
	static Image Load_bar => Object.FindObjectsOfType<Image>().First(i => i.name == "image_load");
	/// <summary>
	/// True while the component's Radar_target reports it as added to the radar; used with Count
	/// and Where over Containers.
	/// </summary>
	static bool On_radar(Component c) => c.GetComponent<Radar_target>().isAdded_to_radar;
	/// <summary>
	/// Only objects named Garbage_container; four of them are on the radar while a round is open.
	/// </summary>
	static Pick_up_object[] Containers => Object.FindObjectsOfType<Pick_up_object>().Where(c => c.name == "Garbage_container").ToArray();

	static void City(int lvl = 0, bool licence = true)
	{
		Scenes.Start_city(() =>
		{
			PlayerPrefs.SetInt("player_money", 1000);
			PlayerPrefs.SetInt("Story_mission", 2);
			PlayerPrefs.SetInt("Garbagerlvl", lvl);
			// DrLicence2 at 3 is the licence the job asks for; the level 0 message calls it
			// category C.
			if (licence) PlayerPrefs.SetInt("DrLicence2", 3);
		});
		Trigger = Object.FindObjectOfType<Load_Garbage_mission>();
	}

	/// <summary>
	/// Delivers the trigger message directly with the player's collider, without moving the player
	/// into the trigger.
	/// </summary>
	static void Enter_trigger() => Trigger.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());

	// the player walks into the job's trigger and skips the briefing
	static void Start_job()
	{
		Enter_trigger();
		Engine.Run(0.2f);
		// The briefing is skipped after 0.2 s; left alone it runs about 6 s, as a later test waits
		// 6.2 s for it.
		Ui.text_talking.transform.parent.Find("Button_skip").GetComponent<Button>().onClick.Invoke();
		Engine.Frame(0.02f);
	}

	static void Get_in()
	{
		// GetInVehicle reports whether boarding worked; a later test shows it fails while the
		// player is out at a container.
		Assert.True(Control.GetInVehicle(Truck.GetComponent<CarComponents>().handleTrigger));
		Engine.Frame(0.02f);
	}

	// the truck parked on a zone (a work point's parking or the dump) and held there
	static void Park(Transform zone, float hold = 3.2f)
	{
		// The truck is moved onto the zone first, and ?. skips the trigger message for a zone
		// without a Pointer. The default 3.2 s hold runs in 0.25 s steps; the dump is held 4 s in
		// the tests.
		Truck.position = zone.position;
		zone.GetComponent<Pointer>()?.SendMessage("OnTriggerEnter", Truck.GetComponent<Collider>());
		Engine.Run(hold, 0.25f);
	}

	// the player faces the container and presses the pick button
	static void Pick(Transform container)
	{
		// 1.2 m south of the container and facing +z, the player looks at it, which is where the
		// pick button is expected to show; Up_Down then picks it up.
		Player.position = container.position + new Vector3(0, 0, -1.2f);
		Player.rotation = Quaternion.identity;
		Engine.Frame(0.02f);
		Assert.False(Ik.anim_button_pick.GetBool("isHide"));
		Ik.Up_Down();
		Engine.Frame(0.02f);
	}

	// parked by the next point, its container carried to the truck's back and held there until emptied
	static Transform Empty()
	{
		// Takes the first Pointer named Parking that is found; its parent also holds the container
		// to empty.
		var point = Object.FindObjectsOfType<Pointer>().First(p => p.name == "Parking").transform;
		var container = point.parent.Find("Garbage_container");
		Park(point);
		Assert.Equal("Pick up the container", Ui.text_message.text);
		Pick(container);
		Assert.Equal("Carry the container to the back of the truck", Ui.text_message.text);
		// Standing 0.9 m south of the truck's Parking_place for 4.5 s empties the carried
		// container into the truck.
		Player.position = Truck.Find("Parking_place").position + new Vector3(0, 0, -0.9f);
		Engine.Run(4.5f, 0.25f);
		return container;
	}

	[Fact]
	public void A_garbage_run_empties_a_container_and_pays_at_the_dump_when_time_is_out()
	{
		City();
		Start_job();
		Assert.False(Trigger.gameObject.activeSelf);
		Assert.Equal("Get into the garbage truck", Ui.text_message.text);
		// Level 0 opens at 3:09; the level 2 test opens at 3:01, 8 s less.
		Assert.Equal("Time: 3:09", Hud("text_timer").text);
		Assert.Equal("Money: 0$", Hud("text_cur_money").text);
		// The pool's single Arrow entry has exactly one active arrow, 5 m above the truck, and
		// four containers are on the radar.
		var arrow = Camera.main.GetComponent<Pool>().pool.Single(p => p.names.Contains("Arrow")).objects.Single(a => a.activeSelf);
		Assert.Equal(Truck.position + Vector3.up * 5, arrow.transform.position);
		Assert.Equal(4, Containers.Count(On_radar));

		Get_in();
		Assert.Equal("Drive to a container marked on the radar and park by it", Ui.text_message.text);
		var container = Empty();
		// An emptied container loses its garbage and its radar mark, the load bar rises by a
		// quarter, and 50 s are added.
		Assert.False(container.Find("Garbage").gameObject.activeSelf);
		Assert.False(On_radar(container));
		Assert.Equal(0.25f, Load_bar.fillAmount);
		Assert.Equal("+50 sec", Hud("text_add_timer").text);
		Assert.Equal("Get into the garbage truck", Ui.text_message.text);

		// 240 s in 2 s steps runs the timer out. The dump zone stays hidden until the player is
		// back in the truck and is then marked on the radar.
		Engine.Run(240, 2);
		Assert.False(Dump.gameObject.activeSelf);
		Get_in();
		Assert.Equal("Time is up! Drive the garbage to the dump", Ui.text_message.text);
		Assert.True(On_radar(Dump));
		Park(Dump, 4);
		// Unloading one container at level 0 pays 50$, so 1000 + 50 = 1050, and ends the job with
		// the trigger back. It queues a mission card with id 0102 and then a job card, and
		// Garbagerexp becomes 10.
		Engine.Frames(2);
		Assert.Null(Job);
		Assert.True(Trigger.gameObject.activeSelf);
		Assert.False(arrow.activeSelf);
		Assert.Equal(1050, PlayerPrefs.GetInt("player_money"));
		Assert.Equal("50$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal("New mission !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal("0102", PlayerPrefs.GetString("id_complete_aim"));
		Assert.Equal(10f, PlayerPrefs.GetFloat("Garbagerexp"));
		Ui.Button_ok_cong();
		Assert.Equal("New job !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_full_load_at_the_dump_pays_by_level_adds_time_and_brings_four_new_points()
	{
		// At level 2 each container adds 46 s instead of 50, and after the fourth the load bar is
		// full.
		City(lvl: 2);
		Start_job();
		Assert.Equal("Time: 3:01", Hud("text_timer").text);
		for (int i = 1; i <= 4; i++)
		{
			Get_in();
			Empty();
			Assert.Equal("+46 sec", Hud("text_add_timer").text);
			Assert.Equal(4 - i, Containers.Count(On_radar));
			// the icons left on the radar still answer to their own targets
			Assert.All(Game_ui.mapUI.radar_source, s => Assert.Same(s, Game_ui.mapUI.radar_source[s.id_radar]));
		}
		Assert.Equal(1f, Load_bar.fillAmount);
		Get_in();
		Assert.Equal("The truck is full! Drive to the dump", Ui.text_message.text);
		Assert.True(On_radar(Dump));
		// A full load at level 2 pays 240$, adds 82 s and resets the load bar. Four containers are
		// then back on the radar, each holding garbage, tagged Pick_up and standing at one of
		// Garbage_job's Point_position spots.
		Park(Dump, 4);
		Assert.Equal("+240$", Hud("text_add_money").text);
		Assert.Equal("Money: 240$", Hud("text_cur_money").text);
		Assert.Equal("+82 sec", Hud("text_add_timer").text);
		Assert.Equal(0f, Load_bar.fillAmount);
		Assert.False(On_radar(Dump));
		var placed = Containers.Where(On_radar).ToArray();
		Assert.Equal(4, placed.Length);
		Assert.All(placed, c => Assert.True(c.garbage.activeSelf && c.CompareTag("Pick_up") && Enumerable.Range(0, Garbage_job.points).Any(i => c.transform.position == Garbage_job.Point_position(i))));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Without_the_demands_at_level_0_the_trigger_only_tells_what_is_needed()
	{
		// Without the licence at level 0, the trigger only shows the message, which is fading
		// (Message_Disable) about 8 s later. At level 1 the licence is not asked for and the job
		// starts.
		City(licence: false);
		Enter_trigger();
		Assert.Equal("You need a category C licence to drive the garbage truck. See Works in your phone.", Ui.text_message.text);
		Assert.Null(Job);
		Assert.True(Trigger.gameObject.activeSelf);
		Engine.Run(8.1f, 0.1f);
		Assert.True(Ui.text_message.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Message_Disable"));

		City(lvl: 1, licence: false);
		Enter_trigger();
		Engine.Frame(0.02f);
		Assert.NotNull(Job);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Leaving_the_truck_or_dropping_the_container_away_from_it_goes_a_step_back()
	{
		City();
		Start_job();
		Get_in();
		// Getting out of the truck sends the job back to the boarding step.
		Control.GetOutVehicle();
		Engine.Frame(0.02f);
		Assert.Equal("Get into the garbage truck", Ui.text_message.text);

		Get_in();
		var point = Object.FindObjectsOfType<Pointer>().First(p => p.name == "Parking").transform;
		var container = point.parent.Find("Garbage_container");
		Park(point);
		// While parked at a point, boarding is refused. Picking parents the container to
		// pick_Up_Point and shows the truck's Parking_place.
		Assert.False(Control.GetInVehicle(Truck.GetComponent<CarComponents>().handleTrigger));
		Pick(container);
		Assert.Same(Ik.pick_Up_Point.transform, container.parent);
		Assert.True(Truck.Find("Parking_place").gameObject.activeSelf);
		// Dropping the container here, away from the truck, unparents it, turns its collider back
		// on and returns to the pick-up step.
		Ik.Up_Down();
		Engine.Frame(0.02f);
		Assert.Equal("Pick up the container", Ui.text_message.text);
		Assert.Null(container.parent);
		Assert.True(container.GetComponent<Collider>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void With_nothing_earned_the_failed_panel_restarts_or_ends_the_job()
	{
		City();
		Enter_trigger();
		// Letting the talk run its course takes about 6 s and hides the talk panel.
		Engine.Run(6.2f, 0.1f);
		Assert.Equal("Get into the garbage truck", Ui.text_message.text);
		Assert.False(Ui.text_talking.transform.parent.gameObject.activeSelf);
		Get_in();
		var point = Object.FindObjectsOfType<Pointer>().First(p => p.name == "Parking").transform;
		Park(point);
		Pick(point.parent.Find("Garbage_container"));
		// 196 s in 2 s steps outlasts the 3:09 timer while a container is held. The fail panel
		// makes the player drop it, puts player and truck at their finish points and turns GameUI
		// off.
		Engine.Run(196, 2);
		var failed = GameObject.Find("Panel_exam_failed");
		Assert.NotNull(failed);
		Assert.False(Ik.is_Pick_Up);
		Assert.Equal(GameObject.Find("Player_finish_point").transform.position, Player.position);
		Assert.Equal(GameObject.Find("Car_finish_point").transform.position, Truck.position);
		Assert.False(Game_ui.enabled);

		var first = Job;
		// Button_click(1) replaces the job with a new Garbage_car and replays the briefing.
		// Afterwards the Arrow pool holds three objects with only one of them active.
		first.Button_click(1);
		Engine.Frame(0.02f);
		Assert.NotNull(Job);
		Assert.NotSame(first, Job);
		Assert.False(Trigger.gameObject.activeSelf);
		Assert.Equal("Hi! The city is drowning in garbage. Take the truck, empty the containers marked on your radar and drive the full load to the dump. Hurry, time is short!", Ui.text_talking.text);
		Engine.Run(6.1f, 0.1f);
		var arrows = Camera.main.GetComponent<Pool>().pool.Single(p => p.names.Contains("Arrow")).objects;
		Assert.Equal(3, arrows.Count);
		Assert.Single(arrows, a => a.activeSelf);

		Engine.Run(192, 2);
		// After the second timeout Button_click(0) ends the job: the panel is gone, the trigger is
		// back, GameUI is on, no mission runs and money is still 1000.
		Job.Button_click(0);
		Engine.Frame(0.02f);
		Assert.Null(Job);
		Assert.Null(GameObject.Find("Panel_exam_failed"));
		Assert.True(Trigger.gameObject.activeSelf);
		Assert.True(Game_ui.enabled);
		Assert.False(Ui.isMission);
		Assert.Equal(1000, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Take_resources_fills_the_work_points_from_the_children()
	{
		City();
		// Works on the loaded prefab rather than an instance. The second work point is renamed and
		// its container moved and tagged; Take_resources must rename it point_1, untag the
		// container and record its parts.
		var job = Resources.Load<GameObject>("Prefabs/Missions/Garbage_mission").GetComponent<Garbage_car>();
		var second = job.garbage_work_points_take.GetChild(1);
		second.name = "Point";
		second.Find("Garbage_container").position += Vector3.right;
		second.Find("Garbage_container").tag = "Pick_up";
		job.Take_resources();
		// garbage_work_point is a private instance field, so it is read through reflection.
		var point = ((Garbage_car.Garbage_work_point[])typeof(Garbage_car).GetField("garbage_work_point", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(job))[1];
		Assert.Equal("point_1", second.name);
		Assert.Same(second.Find("Garbage_container"), point.container);
		Assert.Equal("Untagged", point.container.tag);
		// pos_container is the container's position, the default spot plus the 1 m shift made
		// above.
		Assert.Equal(Garbage_job.Point_position(1) + Vector3.right, point.pos_container);
		Assert.Same(point.container.GetComponent<Radar_target>(), point.radar_target);
		Assert.Same(point.container.Find("Garbage").gameObject, point.garbage);
		Assert.Same(second.Find("Parking").gameObject, point.parking_place);
	}
}
