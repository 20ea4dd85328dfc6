/*
 * Plays the city's break-in minigames through the Host engine loop. A lock volume is placed in the
 * city and the player is moved into it. The action button then opens a pin lock, a safe dial or an
 * alarm-hacking minigame, which scripted touches drive to a win, a miss or an exit. Start_at,
 * Touch, Raise, Find_number, Hack_started and Enter are shared steps that the tests chain
 * together. Results are read from PlayerPrefs, UI text and colours, audio sources, the door
 * rigidbody, the camera mask and whether the minigame object was destroyed.
 */
using System.Linq;
using Host;
using UnityEngine;
using Type = Ray_trigger_breaking_lock.Breack_type;

public class Minigames_tests
{
	/// <summary>
	/// The player control panel on this GameUI is checked after each minigame closes.
	/// </summary>
	static GameUI Game_ui => Camera.main.GetComponent<GameUI>();

	// the city, the player walked into a lock volume (an alarm set off by the opened door), the action button pressed, the minigame loaded
	static Ray_trigger_breaking_lock Start_at(Type type, int thieflvl = 0)
	{
		// The cops flag is static and outlives a test, so each start clears it first.
		Mission_stealing.isEnable_cops = false;
		// Money 100 is the baseline that the safe payout and the unpaid exit are measured against.
		Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", 100); PlayerPrefs.SetInt("Story_mission", 2); PlayerPrefs.SetInt("Thieflvl", thieflvl); });
		// The volume is placed 10 units along z from the origin.
		var volume = Minigames.Lock_volume(type, new Vector3(0, 0, 10));
		Engine.Frames(2);
		// For an alarm-code lock the volume is told it is active, which starts the alarm timer
		// that the code tests later read.
		if (type == Type.b_code) volume.SendMessage("Take_Message", "active");
		Assert.False(volume.button_action.gameObject.activeSelf);
		// The action button appears only once the player stands inside the volume and 0.3 s have
		// passed.
		Object.FindObjectOfType<ThirdPersonCharacter>().transform.position = volume.transform.position;
		Engine.Run(0.3f);
		Assert.True(volume.button_action.gameObject.activeSelf);
		volume.button_action.onClick.Invoke();
		if (type == Type.b_code) volume.load_object.GetComponent<Hacking>().class_hack_pone_code.isTest = true;	// the prefab's test switch: the code is 0123
		Engine.Frame(0.02f);
		// Once the minigame has loaded, the button is hidden again.
		Assert.False(volume.button_action.gameObject.activeSelf);
		return volume;
	}

	static void Touch(TouchPhase phase, float x = 500, float dy = 0)
	{
		// Sends a single touch at (x, 400) with a vertical delta. Touches are cleared after the
		// frame, so each call is seen for exactly one frame.
		Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 400), deltaPosition = new Vector2(0, dy) });
		Engine.Frame(0.02f);
		Input.SetTouches();
	}

	/// <summary>
	/// The delta is the pin's current height minus the target, so one move puts the pin at y. For
	/// example, a pin at 0 with a target of 5 gets dy -5.
	/// </summary>
	static void Raise(Locks pin, float y) => Touch(TouchPhase.Moved, dy: pin.pos_lock_y - y);

	[Fact]
	public void Picking_a_lock_sets_each_pin_at_its_height_and_opens_the_door()
	{
		var volume = Start_at(Type.b_lock);
		var lck = volume.load_object.GetComponent<Breaking_lock>();
		Assert.True(lck.panel_UI_breking_lock.gameObject.activeInHierarchy);
		// The lock view hides the main camera with a cullingMask of 0; a value of -1 later shows
		// it restored.
		Assert.Equal(0, Camera.main.cullingMask);
		// Event_anim 1 ends the intro clip, after which three pins are shown at thief level 0.
		lck.SendMessage("Event_anim", 1);
		Assert.Equal(3, lck.locks.Count(l => l.skin_lock.gameObject.activeSelf));
		for (int i = 0; i < 3; i++)
		{
			var pin = lck.locks[i];
			// A pin five short gives "Almost" and turns yellow. At its exact height the message
			// reads "It gives way" in green, and releasing it sets the pin at blend weight 0.
			Raise(pin, pin.pos_complete - 5);
			Assert.Equal("Almost :|", lck.text_message.text);
			Assert.Equal(Color.yellow, pin.material.color);
			Raise(pin, pin.pos_complete);
			Assert.Equal("It gives way :)", lck.text_message.text);
			Assert.Equal(Color.green, lck.text_message.color);
			Touch(TouchPhase.Ended);
			Assert.Equal(0, pin.skin_lock.GetBlendShapeWeight(1));
		}
		// After the third pin the lock finishes, source 3 plays and the panel hides. On the next
		// frame the door is freed, the camera is restored and the volume turns off.
		Assert.True(lck.isFinish);
		Assert.True(lck.aSources[3].isPlaying);
		Assert.False(lck.panel_UI_breking_lock.gameObject.activeInHierarchy);
		Engine.Frame(0.02f);
		Assert.False(volume.rigidbody_door.isKinematic);
		Assert.Equal(-1, Camera.main.cullingMask);
		Assert.False(volume.gameObject.activeSelf);
		Engine.Run(2.1f, 0.1f);
		// Unity's bool conversion is false for a destroyed object, so this shows the lock was
		// removed within 2.1 s.
		Assert.False(lck);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_thief_level_sets_the_pins_a_miss_drops_the_last_pin_set_and_leaving_gives_the_button_back()
	{
		var volume = Start_at(Type.b_lock, 1);
		// Each check is for the lock opened at the previous level. Starting at 1, then reopening
		// at 2, 3 and 0, the checks expect 4, 5 and 6 pins, so pins equal the level plus 3. The
		// final reopen at 0 leaves three pins.
		foreach (int lvl in new[] { 2, 3, 0 })
		{
			var left = volume.load_object.GetComponent<Breaking_lock>();
			Assert.Equal(lvl == 0 ? 6 : lvl + 2, left.locks.Count(l => l.skin_lock.gameObject.activeSelf));
			// the exit clip closes the lock: the player still stands at the door, the action button is back
			left.SendMessage("Event_anim", 2);
			Engine.Frames(2);
			Assert.False(left);
			Assert.Equal(-1, Camera.main.cullingMask);
			PlayerPrefs.SetInt("Thieflvl", lvl);
			volume.button_action.onClick.Invoke();
			Engine.Frame(0.02f);
		}
		var lck = volume.load_object.GetComponent<Breaking_lock>();
		lck.SendMessage("Event_anim", 1);
		// Releasing a pin that was never moved leaves its weight at 100.
		Touch(TouchPhase.Ended);
		Assert.Equal(100, lck.locks[0].skin_lock.GetBlendShapeWeight(1));
		Raise(lck.locks[0], lck.locks[0].pos_complete);
		Touch(TouchPhase.Ended);
		// Picks a height on the opposite side of zero from the pin's target; for example, a target
		// of 4 gives -11.
		var far = lck.locks[1].pos_complete < 0 ? 11 : -11;
		Raise(lck.locks[1], far);
		Assert.Equal("Not there :(", lck.text_message.text);
		Assert.Equal(Color.red, lck.text_message.color);
		// Releasing after a miss plays source 1 and drops pin 0 back to weight 100 at pos_min,
		// while the door stays kinematic.
		Touch(TouchPhase.Ended);
		Assert.True(lck.aSources[1].isPlaying);
		Assert.Equal(100, lck.locks[0].skin_lock.GetBlendShapeWeight(1));
		Assert.Equal(lck.locks[0].pos_min, lck.locks[0].pos_lock_y);
		Assert.True(volume.rigidbody_door.isKinematic);
		Assert.Empty(Engine.Errors);
	}

	// turns the dial a number at a time until its secret number clicks
	static void Find_number(Breaking_scroll_lock safe)
	{
		// Counts the clips played on source 4, which clicks when the dial reaches its secret
		// number.
		int clicks = safe.aSources[4].playedClips.Count;
		// A half step comes first, then whole steps of 14.4, up to 25 of them (25 × 14.4 = 360).
		// It stops at the first new click, and the assert demands exactly one.
		Touch(TouchPhase.Moved, dy: -7.2f);
		for (int n = 0; n < 25 && safe.aSources[4].playedClips.Count == clicks; n++) Touch(TouchPhase.Moved, dy: -14.4f);
		Assert.Equal(clicks + 1, safe.aSources[4].playedClips.Count);
	}

	[Fact]
	public void Every_dial_at_its_number_opens_the_safe_and_pays()
	{
		var volume = Start_at(Type.b_safe_code);
		var safe = volume.load_object.GetComponent<Breaking_scroll_lock>();
		// Event_anim 1 and then 2 run the intro clips: the phone shows and the player controls
		// hide.
		safe.SendMessage("Event_anim", 1);
		safe.SendMessage("Event_anim", 2);
		Assert.True(safe.anim_phone.gameObject.activeSelf);
		Assert.False(Game_ui.panels.playerControl.activeSelf);
		// The difficulty level is the dial count, and it matches the number of active code texts.
		int dials = safe.dufficulty_lvl;
		Assert.InRange(dials, 3, 5);
		Assert.Equal(dials, safe.text_codes.Count(t => t.transform.parent.gameObject.activeSelf));
		for (int d = 0; d < dials; d++)
		{
			// Button_click(1) moves on to the next dial.
			if (d > 0) safe.Button_click(1);
			Find_number(safe);
		}
		// After the last dial a progress image shows; 2.1 s later the safe is finished and shows
		// "Unlocked" in green.
		Assert.True(safe.image_progress.gameObject.activeInHierarchy);
		Engine.Run(2.1f, 0.1f);
		Assert.True(safe.isFinish);
		Assert.True(safe.text_unlock.gameObject.activeSelf);
		Assert.Equal("Unlocked", safe.text_unlock.text);
		Assert.Equal(Color.green, safe.text_codes[0].color);
		// The payout adds between 20 and 119 to the 100 baseline.
		Assert.InRange(PlayerPrefs.GetInt("player_money"), 120, 219);
		Assert.False(volume.gameObject.activeSelf);
		Engine.Run(2.1f, 0.1f);
		Assert.False(safe);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_arrows_switch_dials_each_dial_keeps_its_tilt_and_exit_leaves_unpaid()
	{
		var volume = Start_at(Type.b_safe_code);
		var safe = volume.load_object.GetComponent<Breaking_scroll_lock>();
		safe.SendMessage("Event_anim", 1);
		safe.SendMessage("Event_anim", 2);
		// A drag of -50 turns the first dial to 50 degrees about y with a tilt of 15, and it reads
		// 3. Since 50 / 14.4 ≈ 3.47, this fits one number per 14.4 degrees.
		Touch(TouchPhase.Moved, dy: -50);
		Assert.Equal("3", safe.text_codes[0].text);
		Assert.Equal(15, safe.scroll_locks[0].localEulerAngles.x, 2);
		Assert.Equal(50, safe.scroll_locks[0].localEulerAngles.y, 2);
		// The left arrow, image 0, is hidden on the first dial, and the right arrow, image 1, is
		// hidden on the last.
		Assert.False(safe.image_buttons[0].gameObject.activeSelf);
		for (int d = 1; d < safe.dufficulty_lvl; d++) safe.Button_click(1);
		Assert.False(safe.image_buttons[1].gameObject.activeSelf);
		safe.Button_click(-1);
		Assert.True(safe.image_buttons[1].gameObject.activeSelf);
		// One step back from the last dial gives index dufficulty_lvl - 2; with 4 dials that is
		// index 2.
		int cur = safe.dufficulty_lvl - 2;
		Assert.Equal(safe.text_codes[cur].transform.position.x, safe.cursor.position.x, 2);
		// The cursor moves at once, while the camera eases toward that dial's view over about 2 s.
		Engine.Run(2, 0.1f);
		Assert.True((safe.cam.position - safe.camera_pos[cur].position).sqrMagnitude < 0.02f);

		// Button_click(0) leaves the safe: it is destroyed within two frames, the action button
		// returns and the money stays at 100.
		safe.Button_click(0);
		Engine.Frames(2);
		Assert.False(safe);
		Assert.True(volume.button_action.gameObject.activeSelf);
		Assert.True(Game_ui.panels.playerControl.activeSelf);
		Assert.Equal(100, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	// the door's volume set the alarm off, the player at the alarm panel plugs the phone in and waits for the keypad
	static Hack_phone_code Hack_started(Ray_trigger_breaking_lock volume)
	{
		// Code entry lives in Hacking's phone-code part, whose advice panel shows first.
		var code = volume.load_object.GetComponent<Hacking>().class_hack_pone_code;
		Assert.True(code.panel_advice.activeSelf);
		// A drag from x 600 to x 300 plugs in the phone, which starts the USB and loading
		// animations.
		Touch(TouchPhase.Began, 600);
		Touch(TouchPhase.Moved, 300);
		Assert.True(code.anim_phone_usb.GetBool("Show_phone"));
		Assert.True(code.anim_phone_loading.gameObject.activeSelf);
		Engine.Run(3, 0.5f);
		// After 3 s the loading clip is forced to Empty so its ending runs; the keypad panel shows
		// two frames later.
		code.anim_phone_loading.Play("Empty");
		Engine.Frames(2);
		Assert.True(code.panel_Hacking.activeSelf);
		return code;
	}

	static void Enter(Hack_phone_code code, string digits)
	{
		// Each of the four slots is selected and stepped until its top history text matches the
		// digit, then button 0 submits. The digits string needs at least four characters.
		for (int i = 0; i < 4; i++)
		{
			code.id_switch_text = i;
			while (code.source_enter[i].text_history_number[0].text != digits[i].ToString()) code.Button_switsh_number(1);
		}
		code.Button_switsh_number(0);
		Engine.Frame(0.02f);
	}

	[Fact]
	public void The_right_phone_code_hacks_the_alarm_and_stops_it()
	{
		var volume = Start_at(Type.b_code, 1);
		var timer = volume.timer_signalling;
		// At thief level 1 the timer was started by the active message: it shows "Time: 0:" and
		// the alarm loops.
		Assert.True(timer.text_timer.gameObject.activeSelf);
		Assert.StartsWith("Time: 0:", timer.text_timer.text);
		Assert.True(volume.aSource.isPlaying && volume.aSource.loop);
		var code = Hack_started(volume);
		// When the keypad opens there are six tries, 280 s are added and the alarm switches to
		// clip 1.
		Assert.Equal("Tries: 6", code.text_try_count.text);
		Assert.Equal("+280", timer.text_add_time.text);
		Assert.Equal(volume.clips[1], volume.aSource.clip);
		float time = timer.time_count;
		// A wrong code costs a try and 6 to 13 s of alarm time, and adds a history row whose first
		// cell is yellow.
		Enter(code, "1230");
		Assert.Equal("Tries: 5", code.text_try_count.text);
		Assert.InRange(time - timer.time_count, 6, 13);
		Assert.True(code.source[0].image_history_fon[0].transform.parent.parent.gameObject.activeSelf);
		Assert.Equal(Color.yellow, code.source[0].image_history_fon[0].color);
		// The right code shows "Access granted" in green, hides and stops the timer and turns the
		// volume off. After 2.6 s it asks to unplug, and a drag right closes Hacking.
		Enter(code, "0123");
		Assert.Equal("Access granted", code.text_successful.text);
		Assert.Equal(Color.green, code.source_enter[3].text_history_number[0].color);
		Assert.False(timer.text_timer.gameObject.activeSelf);
		Assert.False(timer.isStartTimer);
		Assert.False(volume.gameObject.activeSelf);
		Engine.Run(2.6f, 0.1f);
		Assert.Equal("Unplug the cable", code.text_successful.text);
		Touch(TouchPhase.Began, 300);
		Touch(TouchPhase.Moved, 600);
		Engine.Frame(0.02f);
		Assert.False(code.scr_Hacking);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Six_wrong_codes_call_the_police_or_the_tutorial_retry_and_a_repeated_digit_costs_no_try()
	{
		foreach (bool tutorial in new[] { false, true })
		{
			// Each round starts a fresh city.
			var volume = Start_at(Type.b_code);
			volume.isTuttorial = tutorial;
			var code = Hack_started(volume);
			// Code 0012 repeats the digit 0 and costs no try.
			Enter(code, "0012");
			Assert.Equal("Tries: 6", code.text_try_count.text);
			// Six wrong codes use up every try: access is denied, the hack is unfinished and the
			// volume turns off. Outside the tutorial the cops are enabled; in the tutorial the
			// fail flag is set instead.
			for (int i = 0; i < 6; i++) Enter(code, "1230");
			Assert.Equal("Access denied", code.text_successful.text);
			Assert.False(code.scr_Hacking.isFinish);
			Assert.False(volume.gameObject.activeSelf);
			Assert.Equal(!tutorial, Mission_stealing.isEnable_cops);
			Assert.Equal(tutorial, volume.isTuttorial_fail);
			Assert.Empty(Engine.Errors);
		}
		// Clears the static flag that the non-tutorial round turned on.
		Mission_stealing.isEnable_cops = false;
	}

	[Fact]
	public void Leaving_before_the_cable_gives_the_button_back_and_the_alarm_running_out_closes_the_panel()
	{
		var volume = Start_at(Type.b_code);
		var hacking = volume.load_object.GetComponent<Hacking>();
		Engine.Frame(0.02f);
		// Leaving before the cable is plugged in destroys Hacking within two frames and brings the
		// action button back.
		hacking.Button_exit();
		Engine.Frames(2);
		Assert.False(hacking);
		Assert.True(volume.button_action.gameObject.activeSelf);
		// The alarm keeps counting: 26 s later it reads 0:00, the volume is off and the button is
		// hidden.
		Engine.Run(26, 0.5f);
		Assert.Equal("Time: 0:00", volume.timer_signalling.text_timer.text);
		Assert.False(volume.gameObject.activeSelf);
		Assert.False(volume.button_action.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
