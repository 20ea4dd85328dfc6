/*
 * Drives the city scene through its UI_element and Objectives_manager components to check the
 * money counter, world clock, congratulation queue, needs, aims, dreams and options. Each test
 * starts a fresh city with Scenes.Start_city, whose callback writes PlayerPrefs so the scene
 * starts from them. It then advances time with Engine.Run or Engine.Frame and reads results from
 * components on Camera.main or from PlayerPrefs. Engine.LoadScene(0) leaves the city, so the
 * values it saves on the way out can be checked.
 */
using System.Linq;
using Host;
using UnityEngine;

public class City_tests
{
	/// <summary>
	/// Expression-bodied, so every use looks the component up on the current main camera again,
	/// which matters because each test loads a new scene.
	/// </summary>
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static Objectives_manager Objectives => Camera.main.GetComponent<GameUI>().scr_Objectives_manager;

	/// <summary>
	/// Both prefs are written inside the start callback, so the scene begins with them. The default
	/// of 1000 is what the first test expects to read back as "$1000".
	/// </summary>
	static void City(int money = 1000) => Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", money); PlayerPrefs.SetInt("Story_mission", 2); });

	[Fact]
	public void The_money_counter_runs_to_a_new_value_with_its_popup()
	{
		City();
		Assert.Equal("$1000", Ui.text_player_money.text);
		// The counter picks up a change written straight to PlayerPrefs. 0.1 s later the popup
		// shows the difference, 1500 - 1000 = +$500, and after 5 more seconds the main text has
		// reached $1500.
		PlayerPrefs.SetInt("player_money", 1500);
		Engine.Run(0.1f);
		Assert.Equal("+$500", Ui.text_player_money_add.text);
		Assert.Equal(Ui.color_add_money, Ui.text_player_money_add.color);
		Assert.True(Ui.audioSorce_money.isPlaying);
		Engine.Run(5);
		Assert.Equal("$1500", Ui.text_player_money.text);
		// A drop, 1500 - 1200 = 300, shows as "-$300", so the sign follows the direction of the
		// change.
		PlayerPrefs.SetInt("player_money", 1200);
		Engine.Run(0.1f);
		Assert.Equal("-$300", Ui.text_player_money_add.text);

		// Not_enough_player_money reuses the same popup text, with color_remove_money as its
		// colour.
		Ui.Not_enough_player_money();
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.Equal(Ui.color_remove_money, Ui.text_player_money_add.color);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_clock_runs_the_day_and_the_hour_is_saved()
	{
		// Starting at hour 19 gives the night skybox. After 30 s the clock reads 20:30, so in this
		// setup each second of Engine.Run moves the world clock three minutes.
		Scenes.Start_city(() => { PlayerPrefs.SetFloat("time_world_h", 19); PlayerPrefs.SetInt("Story_mission", 2); });
		Assert.Equal("sky_night", RenderSettings.skybox.name);
		float evening = Ui.dir_Light.intensity;
		Engine.Run(30);
		Assert.Equal("20:30", Ui.text_time_world.text);
		// Set_World_Time is static and sets 6:58. Three seconds at the rate above add about nine
		// minutes and pass seven o'clock, so the text starts "7:0", the day skybox is in and the
		// light is brighter than at the evening start.
		UI_element.Set_World_Time(6, 58);
		Engine.Run(3);
		Assert.StartsWith("7:0", Ui.text_time_world.text);
		Assert.Equal("sky_day", RenderSettings.skybox.name);
		Assert.True(Ui.dir_Light.intensity > evening);
		// The saved time_world_h is exactly 7 although the clock read past 7:00, so only the whole
		// hour goes into this key.
		Engine.LoadScene(0);
		Assert.Equal(7f, PlayerPrefs.GetFloat("time_world_h"));
	}

	[Fact]
	public void Congratulations_queue_and_a_licence_turns_the_card()
	{
		City();
		// Value 2 is what the exam tests reach on passing; this congratulation is expected to turn
		// it into 3.
		PlayerPrefs.SetInt("DrLicence1", 2);
		// Two congratulations queue up. The first shows at once with its 250$ reward and the
		// second waits for Button_ok_cong. The first argument, 3, comes back as id_complete_aim
		// "0003" once OK is pressed.
		Ui.Congratulation(3, 250, 0);
		Ui.Congratulation(1, 0, 0);
		Assert.True(Ui.panel_congratulation.gameObject.activeSelf);
		Assert.Equal("New mission !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal("250$", Ui.driving_licence_sources.text_money.text);
		// OK on the mission card stores its id as a four-digit string and brings up the queued
		// licence card, whose OK button stays hidden while the card animates.
		Ui.Button_ok_cong();
		Assert.Equal("New driving licence !", Ui.driving_licence_sources.text_cong_des.text);
		Assert.Equal("0003", PlayerPrefs.GetString("id_complete_aim"));
		Assert.False(Ui.button_congratulation_ok.gameObject.activeSelf);
		// After 3.1 s the licence reads 3, its card cong_licences[1] (matching DrLicence1) is
		// shown and OK returns. A second OK, with nothing left queued, closes the panel.
		Engine.Run(3.1f);
		Assert.Equal(3, PlayerPrefs.GetInt("DrLicence1"));
		Assert.True(Ui.driving_licence_sources.cong_licences[1].gameObject.activeSelf);
		Assert.True(Ui.button_congratulation_ok.gameObject.activeSelf);
		Ui.Button_ok_cong();
		Assert.False(Ui.panel_congratulation.gameObject.activeSelf);

		// Each press flips the licence between its back and front animator states, starting from
		// the front.
		Ui.Button_Rotate_Driving_Licence();
		Assert.True(Ui.anim_Driving_Licence.GetCurrentAnimatorStateInfo(0).IsName("rotate_Driving_Licence_back"));
		Ui.Button_Rotate_Driving_Licence();
		Assert.True(Ui.anim_Driving_Licence.GetCurrentAnimatorStateInfo(0).IsName("rotate_Driving_Licence_front"));
	}

	[Fact]
	public void Needs_fall_with_time_rise_with_food_and_sleep_and_are_saved()
	{
		// Energy starts at 0.16 and reads 0.1 after 60 s, a fall of 0.06, which is 0.001 per
		// second in this run.
		Scenes.Start_city(() => { PlayerPrefs.SetFloat("amount_hungry", 0.5f); PlayerPrefs.SetFloat("amount_energy", 0.16f); });
		var needs = Objectives.needs;
		Engine.Run(60);
		Assert.True(needs.amount_hungry < 0.5f);
		Assert.Equal(0.1f, needs.amount_energy, 3);
		// The energy glow is on right after energy is added and off again once the following 20 s
		// have passed.
		Objectives.Add_hungry(0.3f);
		Objectives.Add_energy(0.5f);
		Assert.True(needs.image_energy_glow.enabled);
		Engine.Run(20);
		Assert.True(needs.amount_hungry > 0.65f);
		Assert.True(needs.amount_energy > 0.55f);
		Assert.False(needs.image_energy_glow.enabled);
		// Leaving the city saves the current energy under amount_energy unchanged.
		Engine.LoadScene(0);
		Assert.Equal(needs.amount_energy, PlayerPrefs.GetFloat("amount_energy"));
	}

	[Fact]
	public void Aims_appear_complete_with_their_stars_and_new_ones_follow()
	{
		// With Story_mission 4 and ten seconds run in 0.1 s frames, aim slot 2 shows "Buy a
		// building".
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 1000); PlayerPrefs.SetInt("Story_mission", 4); });
		Engine.Run(10, 0.1f);
		Assert.True(Objectives.aim_sources[2].image_aims.enabled);
		Assert.Equal("Buy a building", Objectives.aim_sources[2].aim_description.text);
		float mood = Objectives.needs.amount_mood;
		// Writing the slot's id into id_complete_aim completes it. Within one frame the slot's id
		// becomes "-2" and its Stars effect plays.
		PlayerPrefs.SetString("id_complete_aim", Objectives.id_aim[2]);
		Engine.Frame(0.02f);
		Assert.Equal("-2", Objectives.id_aim[2]);
		Assert.True(Objectives.aim_sources[2].anim_effects.GetCurrentAnimatorStateInfo(0).IsName("Stars"));
		Engine.Run(10, 0.1f);
		// Completion raises mood and sets subject_aim to 1. Another 10 s later slot 2 holds the
		// next aim, "Furnish the apartment".
		Assert.True(Objectives.needs.amount_mood > mood);
		Assert.Equal(1, PlayerPrefs.GetInt("subject_aim"));
		Engine.Run(10, 0.1f);
		Assert.Equal("Furnish the apartment", Objectives.aim_sources[2].aim_description.text);
	}

	[Fact]
	public void Two_aims_completed_while_the_mood_rises_both_make_way_for_new_ones()
	{
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 1000); PlayerPrefs.SetInt("Story_mission", 4); });
		Engine.Run(21, 0.1f);
		// Two slots are completed one frame apart while the first completion is still being
		// handled. After 40 s no slot from index 1 on may still hold "-2", and both slots show an
		// aim image again.
		PlayerPrefs.SetString("id_complete_aim", Objectives.id_aim[2]);
		Engine.Frame(0.02f);
		PlayerPrefs.SetString("id_complete_aim", Objectives.id_aim[1]);
		Engine.Run(40, 0.1f);
		Assert.DoesNotContain("-2", Objectives.id_aim.Skip(1));
		Assert.True(Objectives.aim_sources[1].image_aims.enabled && Objectives.aim_sources[2].image_aims.enabled);
	}

	[Fact]
	public void A_work_aim_is_one_of_the_jobs_done()
	{
		int work_aims = 0;
		// Random is seeded 0 to 11 with Thiefexp set. Whenever slot 1 draws an id starting "01" it
		// must be "0104", and at least one seed must draw one.
		for (int seed = 0; seed < 12; seed++)
		{
			Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 1000); PlayerPrefs.SetInt("Story_mission", 4); PlayerPrefs.SetFloat("Thiefexp", 20); Random.InitState(seed); });
			Engine.Run(21, 0.1f);
			string aim = Objectives.id_aim[1];
			if (aim.StartsWith("01")) { Assert.Equal("0104", aim); work_aims++; }
		}
		Assert.True(work_aims > 0);
	}

	[Fact]
	public void A_dream_paid_for_shows_the_next_and_its_congratulation()
	{
		// With 6000 money at the start, id_dream is 1 right away, the next dream text is "a car
		// 50000$", the dream image shows on the licence card and mood is about 1.
		City(6000);
		Assert.Equal(1, PlayerPrefs.GetInt("id_dream"));
		Assert.Equal("Dream: a car 50000$", Objectives.dream_manager.text_description.text);
		Assert.True(Ui.driving_licence_sources.image_dream.gameObject.activeSelf);
		Assert.Equal(1f, Objectives.needs.amount_mood, 1);

		// the last dream, the house, comes true as the others do; then the dream box is gone
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 1000000); PlayerPrefs.SetInt("Story_mission", 2); PlayerPrefs.SetInt("id_dream", 2); PlayerPrefs.SetFloat("amount_mood", 0.2f); });
		// Starting at id_dream 2 with a million, id_dream becomes 3 and the card shows dreams[2]'s
		// sprite. Mood rises from 0.2 to about 1.
		Assert.Equal(3, PlayerPrefs.GetInt("id_dream"));
		Assert.Same(Objectives.dream_manager.dreams[2].sprite, Ui.driving_licence_sources.image_dream.sprite);
		Assert.True(Ui.driving_licence_sources.image_dream.gameObject.activeSelf);
		Assert.Equal(1f, Objectives.needs.amount_mood, 1);
		Assert.False(Objectives.dream_manager.image_dream.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void Options_in_the_city_set_the_listener_and_the_traffic()
	{
		// option_sound 0 disables the camera's AudioListener, and option_traf_dencity arrives
		// unchanged as the traffic spawner's Amount.
		Scenes.Start_city(() => { PlayerPrefs.SetInt("option_sound", 0); PlayerPrefs.SetInt("option_traf_dencity", 30); });
		Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
		Assert.Equal(30, Object.FindObjectOfType<TSTrafficSpawner>().Amount);
	}
}
