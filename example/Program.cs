/*
 * Starts the game, runs a few frames, and prints the menu's texts and PlayerPrefs. It then presses
 * the menu and options buttons and leaves the menu. Next it runs 120 engine steps, printing each
 * change of talk or message. A final report covers money, clock, needs, aims and the number of
 * logged errors, and Main ends by returning 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	// Starts the game as the Unity player would and plays the main menu as a user does.
	public static class Program
	{
		public static int Main()
		{
			// Scenes.Start resets the engine and loads build index 0, so the frames after it run
			// the menu.
			Scenes.Start();
			Engine.Frames(3);
			var menu = Camera.main.GetComponent<Main_Menu>();
			Show("First start");
			Console.WriteLine("PlayerPrefs: money " + PlayerPrefs.GetInt("player_money") + ", hour " + PlayerPrefs.GetFloat("time_world_h")
				+ ", sound " + PlayerPrefs.GetInt("option_sound") + ", traffic " + PlayerPrefs.GetInt("option_traf_dencity")
				+ ", hunger " + PlayerPrefs.GetFloat("amount_hungry").ToString("F2") + ", First_start " + PlayerPrefs.GetInt("First_start"));

			menu.Button_enter(0);
			Engine.Frames(2);
			Show("Start pressed");

			menu.Button_enter(1);
			Engine.Frames(2);
			var options = UnityEngine.Object.FindObjectOfType<Options>();
			Show("Options pressed");
			options.Button_Sounds();
			options.Button_language();
			options.slider_traffic_dencity.value = 1;
			options.Button_Trafic_dencity();
			Engine.Frames(2);
			Show("Sound off, language switched, traffic at most");
			Console.WriteLine("PlayerPrefs: sound " + PlayerPrefs.GetInt("option_sound") + ", language " + PlayerPrefs.GetInt("language") + ", traffic " + PlayerPrefs.GetInt("option_traf_dencity"));

			menu.Button_enter(0);
			menu.Button_enter(0);
			Engine.Frames(2);
			Console.WriteLine("Start animation playing: " + menu.anim_start.enabled);
			menu.Button_enter(-1);
			Engine.Frames(3);
			Console.WriteLine("Build index now: " + Application.loadedLevel);

			var ui = Camera.main.GetComponent<UI_element>();
			string seen = ""; // a new game starts in the story's Mission_0: the friend's talk, then what to do
			for (int minute = 0; minute < 120; minute++)
			{
				Engine.Run(1);
				// A line is printed only when the shown talk or message differs from the last one
				// printed, so a text that stays up for many steps prints once.
				string shown = ui.text_talking.gameObject.activeInHierarchy ? "  Talk: " + ui.text_talking.text : "  Message: " + ui.text_message.text;
				if (shown != seen) Console.WriteLine(seen = shown);
				// The congratulation's description is printed and the panel dismissed only once
				// both the panel and its OK button are active.
				if (ui.panel_congratulation.gameObject.activeSelf && ui.button_congratulation_ok.gameObject.activeSelf)
				{
					Console.WriteLine("  Congratulation: " + ui.driving_licence_sources.text_cong_des.text);
					ui.Button_ok_cong();
				}
			}
			var objectives = Camera.main.GetComponent<GameUI>().scr_Objectives_manager;
			Console.WriteLine("== The city after two game hours");
			Console.WriteLine("  Money: " + ui.text_player_money.text + "  Clock: " + ui.text_time_world.text);
			Console.WriteLine("  Needs: hunger " + objectives.needs.image_hungry.fillAmount.ToString("F2") + ", energy " + objectives.needs.image_energy.fillAmount.ToString("F2") + ", mood " + objectives.needs.image_mood.fillAmount.ToString("F2"));
			foreach (var aim in objectives.aim_sources)
				if (aim.image_aims.enabled) Console.WriteLine("  Aim: " + aim.aim_description.text);
			Console.WriteLine("  Dream: " + objectives.dream_manager.text_description.text);
			Console.WriteLine("Errors logged: " + Engine.Errors.Count);
			return 0;
		}

		static void Show(string when)
		{
			Console.WriteLine("== " + when);
			// Every Text in the scene is printed by name, in whatever order FindObjectsOfType
			// returns them.
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
				Console.WriteLine("  " + t.name + ": " + t.text);
			foreach (var p in new[] { "Panel_icons", "Panel_options", "Panel_image_sound" })
			{
				// Panel_image_sound is a child of Panel_options rather than of Canvas, so the
				// direct lookup returns null and the second path finds it.
				var go = GameObject.Find("Canvas").transform.Find(p) ?? GameObject.Find("Canvas").transform.Find("Panel_options/" + p);
				Console.WriteLine("  " + p + " active: " + go.gameObject.activeInHierarchy);
			}
		}
	}
}
