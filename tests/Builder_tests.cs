/*
 * Drives the builder job through whole city sessions. Each test starts the city with saved
 * progress, walks the player into the site's mission pointer, and then fakes his trips by placing
 * him next to things and pressing the pick/drop button. City seeds the saved values and caches the
 * player. Enter_pointer starts a mission. Use, Carry and Bring build on each other so that one
 * call is one pickup, one drop or one full trip. Assertions read back the site objects, the UI
 * texts and the saved values, and nearly every test ends expecting no logged engine errors.
 */
using System.Linq;
using Host;
using UnityEngine;

public class Builder_tests
{
	/// <summary>
	/// Both are looked up again on each use, so they always point at the objects of the scene that
	/// City last started.
	/// </summary>
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static Build_info Site => Object.FindObjectOfType<Build_info>();
	/// <summary>
	/// City sets this after every start, and all the helpers move this object, so City has to run
	/// before any of them.
	/// </summary>
	static GameObject player;

	/// <summary>
	/// The defaults give 100 money, story mission 2, muscles 0.3, the given builder mission and
	/// start hour. save runs last inside the same callback, so it can override any default, as the
	/// morning test does with muscles 0.1.
	/// </summary>
	static void City(int mission = 0, float hour = 7, System.Action save = null)
	{
		Scenes.Start_city(() =>
		{
			PlayerPrefs.SetInt("player_money", 100);
			PlayerPrefs.SetInt("Story_mission", 2);
			PlayerPrefs.SetFloat("Muscles", 0.3f);
			PlayerPrefs.SetInt("Build_mission", mission);
			PlayerPrefs.SetFloat("time_world_h", hour);
			save?.Invoke();
		});
		// The tagged player is looked up only after the city has started, because the scene is new
		// each time.
		player = GameObject.FindWithTag("Player");
	}

	// the player walks into the mission pointer
	static void Enter_pointer()
	{
		player.transform.position = Site.mission_pointer.position;
		// The contact is reported by message rather than waited for from physics, and one short
		// frame lets the mission react to it.
		Site.mission_pointer.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Engine.Frame(0.02f);
	}

	// the player walks away from what he faced, up to a thing from the south, facing it, and presses the pick/drop button
	static void Use(GameObject thing, bool press = true)
	{
		player.transform.position = Builder_job.At(0, -40);
		// The frame at the far spot ends contact with the previous thing, so the approach below
		// counts as a fresh one.
		Engine.Frame(0.02f);
		Bounds b = thing.GetComponent<Collider>().bounds;
		// The player stands centred on the collider, 0.4 south of its near face, and the identity
		// rotation faces +z, so he looks straight at the thing; for example, bounds with min.z 10
		// put him at z 9.6.
		player.transform.position = new Vector3(b.center.x, 0, b.min.z - 0.4f);
		player.transform.rotation = Quaternion.identity;
		Engine.Frame(0.02f);
		// With press false the player is only placed, which lets a test check what a later press
		// does when nothing was picked up.
		if (!press) return;
		player.GetComponent<IK_Manager>().Up_Down();
		Engine.Frame(0.02f);
	}

	/// <summary>
	/// One full trip: pick at from, then drop at to.
	/// </summary>
	static void Carry(GameObject from, GameObject to) { Use(from); Use(to); }

	// a thing from the pool lying on the site, carried to a machine
	static GameObject Bring(string what, GameObject to)
	{
		// The pooled object is laid on the site at (0, -30) before it is carried, so tests can
		// feed a machine items that no stock holds.
		var thing = Camera.main.GetComponent<Pool>().Instantiate_obj(what);
		thing.transform.position = Builder_job.At(0, -30);
		Carry(thing, to);
		return thing;
	}

	[Fact]
	public void The_job_starts_in_the_morning_with_the_demands_met()
	{
		// The city starts at 5:00 with muscles 0.1, so both demands fail.
		City(hour: 5, save: () => PlayerPrefs.SetFloat("Muscles", 0.1f));
		Enter_pointer();
		Assert.Equal("The building site works from 7:00 to 11:00", Ui.text_message.text);
		Assert.False(Site.mission_pointer.gameObject.activeSelf);
		// After about 8 seconds the message has faded, and walking off to (0, -20) brings the
		// hidden pointer back.
		Engine.Run(8.1f, 0.1f);
		Assert.True(Ui.text_message.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Message_Disable"));
		player.transform.position = Builder_job.At(0, -20);
		Engine.Frame(0.02f);
		Assert.True(Site.mission_pointer.gameObject.activeSelf);

		// At 8:00 the hours are met but muscles 0.1 are not, so no mission starts.
		UI_element.Set_World_Time(8, 0);
		Enter_pointer();
		Assert.Equal("Not enough muscles to work as a builder", Ui.text_message.text);
		Assert.False(Ui.isMission);

		// With 0.3 muscles and a fresh approach the mission starts. Time runs at half speed, the
		// player wears the work outfit and gets the first task, and the site's warp is switched
		// off.
		PlayerPrefs.SetFloat("Muscles", 0.3f);
		player.transform.position = Builder_job.At(0, -20);
		Engine.Frame(0.02f);
		Enter_pointer();
		Assert.True(Ui.isMission);
		Assert.Equal(0.5f, Ui.speed_time);
		Assert.Equal("male_6", player.GetComponent<Player_body>().mesh.materials[1].name);
		Assert.Equal("Clear the site: carry the garbage to the container", Ui.text_talking.text);
		Assert.False(Site.scr_Warp_Room.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Mission_1_sets_up_the_site_and_pays_for_the_new_job()
	{
		City();
		Enter_pointer();
		// This mission object exists only while mission 1 runs, and it is gone again after the
		// reward.
		var mission = Object.FindObjectOfType<Builder_LvL_1_1>();
		GameObject trailer = mission.trailer_stock.gameObject, truck = mission.car_stock.gameObject;
		// Picking up garbage swaps its loose look for a bag, and dropping it at the container
		// hides the bag.
		Use(mission.garbages[0]);
		Assert.True(mission.garbages[0].GetComponent<Pick_up_object>().garbage_pack.activeSelf);
		Assert.False(mission.garbages[0].GetComponent<Pick_up_object>().garbage.activeSelf);
		Use(Site.stocks.garbage_container[0].gameObject);
		Assert.False(mission.garbages[0].activeSelf);
		foreach (var garbage in mission.garbages.Skip(1)) Carry(garbage, Site.stocks.garbage_container[0].gameObject);
		Assert.Equal("Bring the boxes from the trailer and assemble the concrete mixer", Ui.text_talking.text);
		// Three boxes from the trailer assemble the mixer, and the next box goes to the
		// generator's plant place.
		for (int i = 0; i < 3; i++) Carry(trailer, mission.concrete_Mixer.gameObject);
		Assert.True(Site.concrete_Mixers[0].gameObject.activeSelf);
		Carry(trailer, Site.generators[0].plant_place);
		Assert.True(Site.generators[0].gameObject.activeSelf);
		foreach (var box in mission.stocks) Carry(trailer, box.gameObject);
		Assert.True(Site.stocks.stone[0].gameObject.activeSelf);
		// Six of the eight wood slots are filled, as the counter shows, and five canisters
		// complete the delivery.
		for (int i = 0; i < 6; i++) Carry(truck, Site.stocks.wood[0].gameObject);
		Assert.Equal("Count: 6/8", Site.stocks.wood[0].text_count.text);
		for (int i = 0; i < 5; i++) Carry(truck, Site.stocks.canisters[0].gameObject);
		// One extra frame lets the mission finish before the reward is read.
		Engine.Frame(0.02f);

		// The first panel announces the job, and its OK button shows the mission reward. Money
		// goes from 100 to 100 + 50 = 150, mission 1 is saved with 25 builder experience, time
		// returns to normal speed and the clock reads 12:00.
		Assert.Equal("New job !", Ui.driving_licence_sources.text_cong_des.text);
		Ui.Button_ok_cong();
		Assert.Equal("New mission !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal("50$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal(150, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("Build_mission"));
		Assert.Equal(25f, PlayerPrefs.GetFloat("Builderexp"));
		Assert.Equal("0103", PlayerPrefs.GetString("id_complete_aim"));
		Assert.False(Ui.isMission);
		Assert.Equal(1f, Ui.speed_time);
		Assert.Equal(12f, UI_element.time_world_h);
		Assert.False(Object.FindObjectOfType<Builder_LvL_1_1>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_pick_button_at_an_empty_stock_takes_nothing_and_the_player_may_still_drive()
	{
		City();
		Enter_pointer();
		var garbage = Object.FindObjectOfType<Builder_LvL_1_1>().garbages[0];
		Vector3 lying = garbage.transform.position;
		// The player stands at the garbage without pressing, so the press at the container is a
		// pick at an empty spot. Nothing moves, his hands stay empty, and getting into the car
		// still works.
		Use(garbage, false);
		Use(Site.stocks.garbage_container[0].gameObject);
		Assert.Equal(lying, garbage.transform.position);
		Assert.False(player.GetComponent<IK_Manager>().is_Pick_Up);
		Assert.True(Camera.main.GetComponent<GameControl>().GetInVehicle(GameObject.Find("Car").GetComponent<CarComponents>().handleTrigger));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Mission_2_unloads_fuels_lays_the_formwork_and_clears_the_site()
	{
		// The test starts at mission 2, with the site already set up by mission 1.
		City(mission: 1);
		Enter_pointer();
		var mission = Object.FindObjectOfType<Builder_LvL_1_2>();
		var stocks = Site.stocks;
		// Two cement, two sand and three stone loads are unloaded from the car, and the three
		// stones give 3 of 12.
		foreach (var stock in new[] { stocks.cement[0], stocks.cement[0], stocks.sand[0], stocks.sand[0], stocks.stone[0], stocks.stone[0], stocks.stone[0] })
			Carry(mission.car_Stock.gameObject, stock.gameObject);
		Assert.Equal("Count: 3/12", stocks.stone[0].text_count.text);
		Assert.Equal("Fill the generator with a canister", Ui.text_talking.text);
		// Once the stocks are in, a canister carried to the generator starts it.
		Carry(stocks.canisters[0].gameObject, Site.generators[0].gameObject);
		Assert.True(Site.generators[0].isWork);
		// The first element waits in state 1, and each of its workforms takes one wood from the
		// stock.
		var element = Site.scr_Build_Home.scr_Build_Element[0];
		Assert.Equal(1, element.state);
		foreach (var form in element.workforms) Carry(stocks.wood[0].gameObject, form.transform.GetChild(0).gameObject);
		Assert.Equal("Count: 4/8", stocks.wood[0].text_count.text);
		// Clearing the last garbage ends the mission: money reaches 100 + 80 = 180, mission 2 is
		// saved, the first element is saved in state 3 and its label is hidden.
		foreach (var garbage in mission.garbages) Carry(garbage, stocks.garbage_container[0].gameObject);
		Engine.Frame(0.02f);

		Assert.Equal("New mission !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal("80$", Ui.driving_licence_sources.text_money.text);
		Assert.Equal(180, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(2, PlayerPrefs.GetInt("Build_mission"));
		Assert.Equal(3, PlayerPrefs.GetInt("build_element00"));
		Assert.False(element.texts[0].transform.parent.parent.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Mission_3_pours_an_element_a_day_until_the_building_is_finished()
	{
		// Element 0 is saved as poured (3). On each of the two days the formwork moves from
		// element day to element day+1, which is then poured.
		City(mission: 2, save: () => PlayerPrefs.SetInt("build_element00", 3));
		var elements = Site.scr_Build_Home.scr_Build_Element;
		for (int day = 0; day < 2; day++)
		{
			// The work hours are checked on every entry, so the clock is reset to 8:00 each day.
			UI_element.Set_World_Time(8, 0);
			Enter_pointer();
			// The first day gives its task in the talking box and later days use the message box.
			Assert.Equal(day == 0 ? "Take the old formwork off and lay it into the next form" : "Move the formwork", day == 0 ? Ui.text_talking.text : Ui.text_message.text);
			Build_Element old = elements[day], next = elements[day + 1];
			Assert.Equal(4, old.state);
			var stocks = Site.stocks;
			// Each pass carries one piece: an enabled form of the old element if one remains,
			// otherwise wood from the stock. Garbage goes to the container, and anything else goes
			// onto the next element's form whose material is still its plant material. guard caps
			// the loop at 12 trips, so a stuck step ends it and the state checks fail instead.
			for (int guard = 0; next.state != 2 && guard < 12; guard++)
			{
				var form = old.workforms.FirstOrDefault(f => f.enabled);
				Use(form ? form.transform.GetChild(0).gameObject : stocks.wood[0].gameObject);
				Use(player.GetComponent<IK_Manager>().type_pick_up == Type_pick_Obj.Garbage ? stocks.garbage_container[0].gameObject : next.workforms.First(f => f.material == next.plant).transform.GetChild(0).gameObject);
			}
			// Once no old form is left, the old element reaches 5 and the next one reaches 2.
			Assert.Equal(5, old.state);
			var mixer = Site.concrete_Mixers[0];
			// Fuel comes first, then the seven dry loads (the third stone shows 3/3), then two
			// waters start the mix; 2.1 seconds later all buckets are ready.
			Carry(stocks.canisters[0].gameObject, Site.generators[0].gameObject);
			foreach (var stock in new[] { stocks.cement[0], stocks.cement[0], stocks.sand[0], stocks.sand[0], stocks.stone[0], stocks.stone[0], stocks.stone[0] })
				Carry(stock.gameObject, mixer.gameObject);
			Assert.Equal("3/3", mixer.text_counts[2].text);
			Carry(stocks.water[0].gameObject, mixer.gameObject);
			Carry(stocks.water[0].gameObject, mixer.gameObject);
			Assert.True(mixer.imageProcessing.transform.parent.gameObject.activeSelf);
			Engine.Run(2.1f);
			Assert.True(mixer.buckets.All(b => b.gameObject.activeSelf));
			// Pouring every bucket into the next element's form sets it to 3 and saves it under
			// build_element, then day+1, then 0; on day 0 that is build_element10.
			foreach (var bucket in mixer.buckets) Carry(bucket.gameObject, next.workforms[0].transform.GetChild(0).gameObject);
			Engine.Frame(0.02f);
			Assert.Equal(3, next.state);
			Assert.Equal(3, PlayerPrefs.GetInt("build_element" + (day + 1) + "0"));
			// Each day pays 120$, so after two days money is 100 + 2 × 120 = 340 while the mission
			// number stays 2.
			Assert.Equal("120$", Ui.driving_licence_sources.text_money.text);
			Assert.Equal(1, PlayerPrefs.GetInt("build_tutorial_2"));
			Ui.Button_ok_cong();
		}
		// With no element left to pour, the pointer reports the building as finished and starts
		// nothing.
		UI_element.Set_World_Time(8, 0);
		Enter_pointer();
		Assert.Equal("The building is finished", Ui.text_message.text);
		Assert.False(Ui.isMission);
		Assert.Equal(2, PlayerPrefs.GetInt("Build_mission"));
		Assert.Equal(340, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Mission_4_hides_the_site_equipment_at_its_start()
	{
		// At mission 3 the mixer, the generator and the first slot of every stock are already
		// hidden before the player enters, and entering still starts the mission with the player's
		// mission flag set.
		City(mission: 3);
		Assert.False(Site.concrete_Mixers[0].gameObject.activeSelf);
		Assert.False(Site.generators[0].gameObject.activeSelf);
		var stocks = Site.stocks;
		Assert.DoesNotContain(new[] { stocks.cement, stocks.sand, stocks.stone, stocks.water, stocks.wood, stocks.canisters }, s => s[0].gameObject.activeSelf);
		Enter_pointer();
		Assert.True(Ui.isMission);
		Assert.True(player.GetComponent<IK_Manager>().mission);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_generator_burns_its_fuel_and_powers_the_mixer()
	{
		City(mission: 2);
		Enter_pointer();
		Generator generator = Site.generators[0];
		Concrete_Mixer mixer = Site.concrete_Mixers[0];
		// Cement brought to an unpowered mixer is not taken: it stays active, unparented and
		// uncounted, and it is hidden by hand so it is out of the way.
		var bag = Bring("Cement", mixer.gameObject);
		Assert.True(bag.activeSelf);
		Assert.Null(bag.transform.parent);
		Assert.Equal(0, mixer.counts[0]);
		bag.SetActive(false);

		// One canister gives half a tank, plays the running sound clips[0] and powers the mixer,
		// which swaps its need-energy panel for its counters.
		Bring("Canister", generator.gameObject);
		Assert.True(generator.isWork);
		Assert.Equal(0.5f, generator.fuel, 1);
		Assert.Equal(generator.clips[0], generator.ASource.clip);
		Assert.True(mixer.isCanWork);
		Assert.False(mixer.text_need_energy.transform.parent.gameObject.activeSelf);
		Assert.True(mixer.text_counts[0].transform.parent.gameObject.activeSelf);
		// Two more canisters only fill the tank to about 1, and the fuel bar's fill matches the
		// fuel value.
		Bring("Canister", generator.gameObject);
		Bring("Canister", generator.gameObject);
		Assert.InRange(generator.fuel, 0.99f, 1f);
		Assert.Equal(generator.fuel, generator.fuel_line.fillAmount);

		// A fuel level of 0.002 burns out within five frames. The empty generator then plays
		// clips[2], shows its empty sign and cuts the mixer's power.
		generator.fuel = 0.002f;
		Engine.Frames(5);
		Assert.False(generator.isWork);
		Assert.Equal(generator.clips[2], generator.ASource.clip);
		Assert.True(generator.fuel_Empty.gameObject.activeSelf);
		Assert.False(mixer.isCanWork);
		Assert.True(mixer.text_need_energy.transform.parent.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_mixer_takes_its_measures_then_water_then_mixes_the_buckets()
	{
		City(mission: 2);
		Enter_pointer();
		Concrete_Mixer mixer = Site.concrete_Mixers[0];
		Bring("Canister", Site.generators[0].gameObject);
		// The cement measure holds two, so the third bag is refused, and water is refused while
		// dry loads are still missing (0/4).
		Bring("Cement", mixer.gameObject);
		Bring("Cement", mixer.gameObject);
		var more = Bring("Cement", mixer.gameObject);
		Assert.True(more.activeSelf);
		more.SetActive(false);
		var water = Bring("Water", mixer.gameObject);
		Assert.True(water.activeSelf);
		water.SetActive(false);
		Assert.Equal("2/2", mixer.text_counts[0].text);
		Assert.Equal("0/4", mixer.text_counts[3].text);
		// The drum turns while the mixer works, even before mixing: 0.4 degrees in a 0.02 s frame,
		// which is 20 degrees per second.
		Assert.True(mixer.isWork);
		float drum = mixer.rotateTransform.eulerAngles.z;
		Engine.Frame(0.02f);
		Assert.Equal(drum + 0.4f, mixer.rotateTransform.eulerAngles.z, 2);
		// Sand and stone complete the dry loads, which hides their counters and shows the water
		// counter. Each water counts 2 of the 4, so the second one starts mixing.
		foreach (string what in new[] { "Sand", "Sand", "Stone", "Stone", "Stone" }) Bring(what, mixer.gameObject);
		Assert.False(mixer.text_counts[0].transform.parent.gameObject.activeSelf);
		Assert.True(mixer.text_counts[3].transform.parent.gameObject.activeSelf);
		Bring("Water", mixer.gameObject);
		Assert.Equal("2/4", mixer.text_counts[3].text);
		Bring("Water", mixer.gameObject);
		Assert.True(mixer.imageProcessing.transform.parent.gameObject.activeSelf);
		// Twenty frames leave the mixing progress between 0.1 and 0.5.
		Engine.Frames(20);
		float mixed = mixer.imageProcessing.fillAmount;
		Assert.InRange(mixed, 0.1f, 0.5f);

		// Power off freezes the progress and hides its bar. Power on resumes it, and 2 seconds
		// fill all buckets and reset the cement counter to 0/2.
		mixer.PowerOn(false);
		Engine.Frames(20);
		Assert.Equal(mixed, mixer.imageProcessing.fillAmount);
		Assert.False(mixer.imageProcessing.transform.parent.gameObject.activeSelf);
		mixer.PowerOn(true);
		Engine.Run(2);
		Assert.True(mixer.buckets.All(b => b.gameObject.activeSelf));
		Assert.False(mixer.imageProcessing.transform.parent.gameObject.activeSelf);
		Assert.Equal("0/2", mixer.text_counts[0].text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_mixer_standing_as_its_boxes_is_put_together_from_three()
	{
		City(mission: 2);
		Enter_pointer();
		Concrete_Mixer site_mixer = Site.concrete_Mixers[0];
		// The stock type is changed before cloning so the copy starts as a box pile. The original
		// is hidden so that only the copy takes the boxes, and three boxes turn the copy back into
		// a mixer.
		site_mixer.GetComponent<Obj_stock>().type = Type_pick_Obj.ConstructionBox;
		var mixer = Object.Instantiate(site_mixer.gameObject).GetComponent<Concrete_Mixer>();
		site_mixer.gameObject.SetActive(false);
		Engine.Frame(0.02f);
		for (int i = 0; i < 3; i++) Bring("ConstructionBox", mixer.gameObject);
		Engine.Frame(0.02f);
		Assert.Equal(Type_pick_Obj.ConcreteMixer, mixer.GetComponent<Obj_stock>().type);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Element_states_come_back_at_the_next_start_and_laid_concrete_asks_to_remove_the_formwork()
	{
		// Saved states 5, 3 and 1 for elements 0, 1 and 2 are restored at start. Element 0 shows
		// its concrete with no forms, element 1 shows its form in the place material with its
		// label hidden, and element 2 offers its second form as a plant place with 0/2 filled.
		City(mission: 2, save: () => { PlayerPrefs.SetInt("build_element00", 5); PlayerPrefs.SetInt("build_element10", 3); PlayerPrefs.SetInt("build_element20", 1); });
		var elements = Site.scr_Build_Home.scr_Build_Element;
		Assert.True(elements[0].GetComponent<MeshRenderer>().enabled);
		Assert.DoesNotContain(elements[0].workforms, f => f.enabled);
		Assert.Equal(elements[1].place, elements[1].workforms[0].material);
		Assert.False(elements[1].texts[0].transform.parent.parent.gameObject.activeSelf);
		Assert.Equal("Plant_Place", elements[2].workforms[1].transform.GetChild(0).tag);
		Assert.Equal("0/2", elements[2].texts[0].text);

		// Entering moves the poured element 1 to state 4 and saves it. Its form becomes a stock
		// that can be picked, and picking it disables that form.
		Enter_pointer();
		Assert.Equal(4, elements[1].state);
		Assert.Equal(4, PlayerPrefs.GetInt("build_element10"));
		Assert.True(elements[1].GetComponent<MeshRenderer>().enabled);
		Assert.True(elements[1].texts[3].transform.parent.gameObject.activeSelf);
		var taken = elements[1].workforms[0].transform.GetChild(0);
		Assert.Equal("Stock", taken.tag);
		Assert.Contains(taken.GetComponent<Obj_stock>().type, new[] { Type_pick_Obj.WorkForm, Type_pick_Obj.Garbage });
		Use(taken.gameObject);
		Assert.True(player.GetComponent<IK_Manager>().is_Pick_Up);
		Assert.False(elements[1].workforms[0].enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Workers_take_at_one_trigger_and_drop_at_the_other()
	{
		City();
		// Each worker is checked in turn from its start position, and after 4 seconds it stands
		// within 0.6 of its take point.
		var workers = Object.FindObjectOfType<Builder_AI>();
		foreach (var worker in workers.AI)
		{
			var man = worker.scr_AICharacterControl;
			var hands = man.GetComponent<IK_Manager_AI>();
			GameObject take = worker.move_points[0], drop = worker.move_points[1];
			Assert.Equal(take.transform, man.target);
			Engine.Run(4, 0.1f);
			Assert.InRange(Vector3.Distance(man.transform.position, take.transform.position), 0, 0.6f);
			// Taking puts an object of the worker's type into its hand, hides the take point and
			// sends the worker to the drop point. Dropping hides the carried object and sends the
			// worker back to the take point, which is shown again.
			take.SendMessage("OnTriggerEnter", man.GetComponent<Collider>());
			Assert.True(hands.is_Pick_Up);
			Assert.Equal(worker.type_portable_object, hands.t_obj.GetComponent<Pick_up_object>().type);
			Assert.Equal(hands.pick_Up_Point.transform, hands.t_obj.transform.parent);
			Assert.False(take.activeSelf);
			Assert.Equal(drop.transform, man.target);
			man.transform.position = drop.transform.position;
			var carried = hands.t_obj;
			drop.SendMessage("OnTriggerEnter", man.GetComponent<Collider>());
			Assert.False(hands.is_Pick_Up);
			Assert.False(carried.activeSelf);
			Assert.Equal(take.transform, man.target);
			Assert.True(take.activeSelf);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_barrow_is_pulled_by_its_handles_and_let_go()
	{
		City(mission: 2);
		Enter_pointer();
		// Grabbing the barrow puts the player on its handles, hinges it to his rigidbody, halves
		// his speed and sets his turning speed to 90. The next press removes the joint and
		// restores both, and after about 3 seconds the barrow becomes kinematic again.
		var barrow = GameObject.Find("Barrow");
		var walk = player.GetComponent<ThirdPersonUserControl>();
		var legs = player.GetComponent<ThirdPersonCharacter>();
		// The turning speed is kept here so that its restoration can be compared.
		float turn = legs.m_MovingTurnSpeed;
		Use(barrow);
		Assert.Equal(barrow.transform.Find("Handles").position, player.transform.position);
		Assert.Equal(player.GetComponent<Rigidbody>(), barrow.GetComponent<HingeJoint>().connectedBody);
		Assert.Equal(0.5f, walk.move_multipler);
		Assert.Equal(90f, legs.m_MovingTurnSpeed);
		Assert.False(barrow.GetComponent<Rigidbody>().isKinematic);
		player.GetComponent<IK_Manager>().Up_Down();
		Engine.Frame(0.02f);
		Assert.False(barrow.GetComponent<HingeJoint>());
		Assert.Equal(1f, walk.move_multipler);
		Assert.Equal(turn, legs.m_MovingTurnSpeed);
		Engine.Run(3.1f, 0.1f);
		Assert.True(barrow.GetComponent<Rigidbody>().isKinematic);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_barrow_let_go_at_a_stock_is_let_go_as_anywhere()
	{
		City(mission: 2);
		Enter_pointer();
		var barrow = GameObject.Find("Barrow");
		Use(barrow);
		// Pressing at a stock while holding the barrow has the same result as letting it go
		// anywhere: the joint goes, the speed returns and nothing is picked.
		Use(Site.stocks.cement[0].gameObject);
		Assert.False(barrow.GetComponent<HingeJoint>());
		Assert.Equal(1f, player.GetComponent<ThirdPersonUserControl>().move_multipler);
		Assert.False(player.GetComponent<IK_Manager>().is_Pick_Up);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_editor_tools_switch_the_elements_and_the_stock_objects()
	{
		City();
		var home = Site.scr_Build_Home;
		// Enable_elements shows every element's first form, mesh and label, and Disable_elements
		// hides their second forms and meshes.
		home.Enable_elements();
		Assert.All(home.scr_Build_Element, e => Assert.True(e.workforms[0].gameObject.activeSelf && e.GetComponent<MeshRenderer>().enabled && e.texts[0].transform.parent.parent.gameObject.activeSelf));
		home.Disable_elements();
		Assert.All(home.scr_Build_Element, e => Assert.False(e.workforms[1].gameObject.activeSelf || e.GetComponent<MeshRenderer>().enabled));

		var trailer = Object.FindObjectOfType<Builder_LvL_1_1>().trailer_stock;
		// Toggling the trailer hides its objects and empties both counts, and toggling it again
		// gives 8 and 1. The cement stock's objects toggle on, then off.
		trailer.Enable_Disable_obj();
		Assert.DoesNotContain(trailer.collection.SelectMany(c => c.obj), o => o.gameObject.activeSelf);
		Assert.Equal(new[] { 0, 0 }, trailer.collection.Select(c => c.count_obj));
		trailer.Enable_Disable_obj();
		Assert.Equal(new[] { 8, 1 }, trailer.collection.Select(c => c.count_obj));
		var cement = Site.stocks.cement[0];
		cement.Enable_Disable_obj();
		Assert.All(cement.Stock_obj, o => Assert.True(o.gameObject.activeSelf));
		cement.Enable_Disable_obj();
		Assert.All(cement.Stock_obj, o => Assert.False(o.gameObject.activeSelf));
	}
}
