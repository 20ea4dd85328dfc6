/*
 * Registers builders for the three thief minigame prefabs under their resource paths, and builds
 * lock volumes into a running burglary. Each minigame builder makes a root with the minigame
 * component, child objects laid out in rows, HUD widgets, localization modules and audio sources,
 * and assigns them to the component's fields by index. Sounds is shared by all three, and the
 * order of its names is the order in which the components receive their sources.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The thief's minigames as their prefabs hold them (Prefabs/Rooms/Lock, Lock_safe_code, Lock_code),
	// and a lock volume (Ray_trigger_breaking_lock) as a burglary holds it, which loads them.
	public static class Minigames
	{
		/// <summary>
		/// Pairs each prefab path with the static builder below that makes its root object.
		/// </summary>
		public static void Register()
		{
			Resources.Register("Prefabs/Rooms/Lock", Lock);
			Resources.Register("Prefabs/Rooms/Lock_safe_code", Safe);
			Resources.Register("Prefabs/Rooms/Lock_code", Hack);
		}

		/// <summary>A lock volume of a burglary: a door lock (with its door), a safe, or an alarm panel (with its timer on the HUD).</summary>
		public static Ray_trigger_breaking_lock Lock_volume(Ray_trigger_breaking_lock.Breack_type type, Vector3 position)
		{
			// The HUD is reached two parents up from the money text, so Camera.main must exist and
			// carry UI_element before this is called.
			var hud = Camera.main.GetComponent<UI_element>().text_player_money.transform.parent.parent.gameObject;
			// Assigned inside the Engine.Build callback and returned afterwards; the result is
			// whatever the callback stored.
			Ray_trigger_breaking_lock volume = null;
			Engine.Build(() =>
			{
				var go = Obj("Lock_volume_" + type);
				go.transform.position = position;
				go.transform.localScale = new Vector3(2, 2, 2);
				volume = go.AddComponent<Ray_trigger_breaking_lock>();
				volume.break_type = type;
				// Layer mask 1 selects only layer 0, Unity's Default layer.
				volume.mask = 1;
				volume.refresh_time = 0.2f;
				volume.meshRenderer = go.AddComponent<MeshRenderer>();
				// Each volume adds its own action button to the HUD and starts it inactive.
				volume.button_action = Add<Button>("Button_action_stealing", hud);
				volume.button_action.gameObject.SetActive(false);
				// Only a door lock gets a door, placed 1.5 units along z from the volume, with a
				// kinematic rigidbody so physics does not move it.
				if (type == Ray_trigger_breaking_lock.Breack_type.b_lock)
				{
					var door = Obj("Door");
					door.transform.position = position + new Vector3(0, 0, 1.5f);
					volume.rigidbody_door = door.AddComponent<Rigidbody>();
					volume.rigidbody_door.isKinematic = true;
				}
				if (type == Ray_trigger_breaking_lock.Breack_type.b_code)
				{
					// The timer object is taken from the volume as it is and filled in place, so
					// that field has to be non-null already.
					var timer = volume.timer_signalling;
					timer.text_timer = Text("text_alarm_timer", hud);
					timer.text_timer.gameObject.AddComponent<Animator>();
					timer.text_timer.gameObject.SetActive(false);
					// The added-time text sits under its own UI child of the timer text, so
					// deactivating the timer text hides it too.
					timer.text_add_time = Text("text_add_time", Ui("Add_time", timer.text_timer.gameObject));
					timer.anim_add_time = timer.text_add_time.gameObject.AddComponent<Animator>();
					timer.key_localize_text_timer = "Time";
					volume.signalling_material = new Material { name = "alarm_lamp" };
					volume.aSource = go.AddComponent<AudioSource>();
					// Clip 0 is the alarm, clip 1 the time-added sound.
					volume.clips = new[] { Resources.Load<AudioClip>("Sounds/alarm"), Resources.Load<AudioClip>("Sounds/alarm_time_added") };
				}
			});
			return volume;
		}

		/// <summary>
		/// Creates one child per name, called Audio_ plus the name, each with its own AudioSource,
		/// returned in argument order so callers pick sources by position.
		/// </summary>
		static AudioSource[] Sounds(GameObject parent, params string[] names)
		{
			var sources = new AudioSource[names.Length];
			for (int i = 0; i < names.Length; i++) sources[i] = Obj("Audio_" + names[i], parent).AddComponent<AudioSource>();
			return sources;
		}

		// lock picking: six pins on springs, the pick, the HUD panel with the message
		static GameObject Lock()
		{
			var root = Obj("Lock");
			root.AddComponent<Animator>();
			var lck = root.AddComponent<Breaking_lock>();
			lck.locks = new Locks[6];
			for (int i = 0; i < lck.locks.Length; i++)
			{
				var holder = Obj("Pin_holder_" + i, root);
				// Holders sit 1.2 apart along x: pins 0 to 5 at x = 0, 1.2, and so on up to 6.0.
				holder.transform.localPosition = new Vector3(i * 1.2f, 0, 0);
				var pin = Obj("Pin", holder).AddComponent<SkinnedMeshRenderer>();
				pin.material = new Material { name = "pin_" + i };
				lck.locks[i] = new Locks { skin_lock = pin, spring = Obj("Spring", holder).transform };
			}
			lck.anim_unlock_key = Obj("Unlock_key", root).AddComponent<Animator>();
			var panel = Ui("Panel_UI_breaking_lock", root, false);
			lck.panel_UI_breking_lock = panel.transform;
			lck.text_message = Text("text_message", panel);
			lck.localization_module = Module("Lock_hint", Text("text_hint", panel));
			lck.localization_modules = new[] { Module("Lock_open"), Module("Lock_near"), Module("Lock_miss") };
			lck.tuttorial_canvas = Ui("Tuttorial_canvas", panel, false);
			// Five sources in this order: pin set, pin drop, pin found, open, ambient.
			lck.aSources = Sounds(root, "pin_set", "pin_drop", "pin_found", "open", "ambient");
			return root;
		}

		// the safe: five dials (leaning on the safe's sloped front) under the camera, the numbers, arrows and progress on the HUD
		static GameObject Safe()
		{
			var root = Obj("Lock_safe_code");
			root.AddComponent<Animator>();
			var safe = root.AddComponent<Breaking_scroll_lock>();
			safe.cam = Obj("Safe_camera", root).transform;
			var panel = Ui("UI_panel", root, false);
			safe.UI_panel = panel.transform;
			var codes = Ui("Codes", panel);
			safe.scroll_locks = new Transform[5];
			safe.camera_pos = new Transform[5];
			safe.text_codes = new Text[5];
			safe.anim_text_numbers = new Animator[5];
			for (int i = 0; i < 5; i++)
			{
				var holder = Obj("Dial_holder_" + i, root);
				// x = i * 0.3 - 0.6 gives -0.6, -0.3, 0, 0.3 and 0.6, centring the five dials on
				// the root at height 1; each camera position below uses the same x, one unit in
				// front at z = -1.
				holder.transform.localPosition = new Vector3(i * 0.3f - 0.6f, 1, 0);
				safe.scroll_locks[i] = Obj("Dial", holder).transform;
				safe.scroll_locks[i].localEulerAngles = new Vector3(15, 0, 0);
				safe.camera_pos[i] = Obj("Camera_pos_" + i, root).transform;
				safe.camera_pos[i].localPosition = new Vector3(i * 0.3f - 0.6f, 1, -1);
				var box = Ui("Code_" + i, codes);
				// HUD boxes step 100 from -200 to 200, one per dial, each text starting at "0".
				box.transform.localPosition = new Vector3(i * 100 - 200, 0, 0);
				safe.text_codes[i] = Text("text_code", box, "0");
				safe.anim_text_numbers[i] = safe.text_codes[i].gameObject.AddComponent<Animator>();
			}
			safe.cam.position = safe.camera_pos[0].position;
			safe.cursor = Ui("Cursor", codes).transform;
			safe.image_buttons = new[] { Add<Image>("Button_left", panel), Add<Image>("Button_right", panel) };
			safe.image_buttons[0].gameObject.SetActive(false);
			safe.button_exit = Ui("Button_exit", panel);
			safe.anim_sound = Obj("Sound_mix", root).AddComponent<Animator>();
			safe.anim_phone = Add<Animator>("Phone", panel);
			safe.anim_phone.gameObject.SetActive(false);
			safe.image_progress = Add<Image>("image_progress", Ui("Progress", panel, false));
			safe.image_success = Add<Image>("image_success", panel);
			safe.image_switches = new[] { Add<Image>("image_switch_0", panel), Add<Image>("image_switch_1", panel), Add<Image>("image_switch_2", panel) };
			safe.text_unlock = Text("text_unlock", panel);
			safe.text_unlock.gameObject.SetActive(false);
			safe.localization_module = Module("Safe_unlock", safe.text_unlock);
			safe.aSources = Sounds(root, "click_0", "click_1", "click_2", "click_3", "click_right");
			return root;
		}

		// the alarm panel hacked with a phone: the cable, the loading, the keypad of four digits, the history of six tries
		static GameObject Hack()
		{
			// The root is a UI object with no parent, and everything of the hack hangs under it.
			var root = Ui("Lock_code", null);
			// The code part is taken from Hacking as it is and filled in place, so it has to exist
			// once Hacking is added.
			var code = root.AddComponent<Hacking>().class_hack_pone_code;
			code.panel_advice = Ui("Panel_advice", root);
			code.anim_phone_usb = Add<Animator>("Phone_usb", root);
			code.anim_phone_loading = Add<Animator>("Phone_loading", root);
			code.anim_phone_loading.gameObject.SetActive(false);
			code.tuttorial_hand_start = Add<Animator>("Tuttorial_hand", root);
			code.panel_Hacking = Ui("Panel_hacking", root, false);
			code.text_enter_code = Text("text_enter_code", Ui("Enter_code", code.panel_Hacking));
			// Four entry digits sit under the Enter_code object; each one's image array holds
			// background, up arrow and down arrow, plus one number text.
			code.source_enter = new Hack_phone_code_source[4];
			for (int i = 0; i < 4; i++)
			{
				var digit = Ui("Digit_" + i, code.text_enter_code.transform.parent.gameObject);
				code.source_enter[i] = new Hack_phone_code_source
				{
					name = "Digit_" + i,
					image_history_fon = new[] { Add<Image>("Fon", digit), Add<Image>("Arrow_up", digit), Add<Image>("Arrow_down", digit) },
					text_history_number = new[] { Text("Number", digit) },
				};
			}
			var history = Ui("History", code.panel_Hacking);
			// Six history rows of four cells each; row k's images and texts are indexed by digit
			// position 0 to 3.
			code.source = new Hack_phone_code_source[6];
			for (int k = 0; k < 6; k++)
			{
				var row = Ui("Try_" + k, history, false);
				var source = new Hack_phone_code_source { name = "Try_" + k, image_history_fon = new Image[4], text_history_number = new Text[4] };
				for (int i = 0; i < 4; i++)
				{
					var cell = Ui("Cell_" + i, row);
					source.image_history_fon[i] = Add<Image>("Fon", cell);
					source.text_history_number[i] = Text("Number", cell);
				}
				code.source[k] = source;
			}
			code.text_dublicate = Text("text_dublicate", code.panel_Hacking);
			code.text_try_count = Text("text_try_count", Ui("Try_count", root));
			code.anim_text_try_count = code.text_try_count.gameObject.AddComponent<Animator>();
			code.text_successful = Text("text_successful", root);
			code.text_successful.gameObject.SetActive(false);
			code.obj_button_exit = Ui("Button_exit", root);
			code.localization_modules = new[] { Module("Hack_success"), Module("Hack_fail"), Module("Hack_unplug"), Module("Hack_tries") };
			code.colors = new[] { Color.red, Color.yellow, Color.white, new Color(0.2f, 0.6f, 0.2f, 1), Color.green };
			// Sources are split by position: 0 result, 1 usb, 2 click, 3 hack, 4 ambient, matching
			// the names passed.
			var sounds = Sounds(root, "result", "usb", "click", "hack", "ambient");
			code.aSource = sounds[0];
			code.aSource_usb = sounds[1];
			code.aSource_click = sounds[2];
			code.aSource_hack = sounds[3];
			code.aSource_ambient = sounds[4];
			// Clip 0 is the failure sound, clip 1 the success sound.
			code.aClips = new[] { Resources.Load<AudioClip>("Sounds/hack_fail"), Resources.Load<AudioClip>("Sounds/hack_success") };
			return root;
		}
	}
}
