/*
 * Drives the main menu scene through the Host engine loop: each test starts the scenes, steps
 * frames, presses menu or options buttons, then reads back PlayerPrefs and UI text. Start_menu and
 * Text are shared helpers. The tests share one static world and one set of PlayerPrefs, so they
 * run serially and each one begins with Scenes.Start. Together they cover first-start defaults,
 * kept saved values, panel switching, level loading and switching the language.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;

// the engine stand-in is one static world: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Menu_tests
{
	/// <summary>
	/// Runs two frames before returning, so the menu's startup code has already run when the
	/// Main_Menu component on the main camera is handed back.
	/// </summary>
	static Main_Menu Start_menu()
	{
		Scenes.Start();
		Engine.Frames(2);
		return Camera.main.GetComponent<Main_Menu>();
	}

	/// <summary>
	/// Returns the first Text whose object has this name; First throws if there is none, which
	/// fails the test.
	/// </summary>
	static Text Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name);

	[Fact]
	public void First_start_writes_the_defaults_and_the_buttons_switch_panels()
	{
		var menu = Start_menu();
		// On a first start the menu writes its default keys; the mood value is only checked
		// against a range.
		Assert.Equal(1, PlayerPrefs.GetInt("First_start"));
		Assert.Equal(987987987, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(13, PlayerPrefs.GetInt("option_traf_dencity"));
		Assert.Equal(1, PlayerPrefs.GetInt("pant0"));
		Assert.InRange(PlayerPrefs.GetFloat("amount_mood"), 0.5f, 0.82f);
		Assert.Equal(1, PlayerPrefs.GetInt("map_status_0"));

		// Button 0 opens the icons panel and stops the start animation, and button 1 swaps to
		// options. Pressing 0 twice opens the icons and then closes them, which re-enables the
		// start animation.
		menu.Button_enter(0);
		Assert.True(menu.panel_icons.activeSelf);
		Assert.False(menu.anim_start.enabled);
		menu.Button_enter(1);
		Assert.True(menu.panel_options.activeSelf);
		Assert.False(menu.panel_icons.activeSelf);
		menu.Button_enter(0);
		menu.Button_enter(0);
		Assert.True(menu.anim_start.enabled);

		// Button -1 starts loading level 1; after one frame the menu object is gone.
		menu.Button_enter(-1);
		Engine.Frame(0.02f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(Object.FindObjectOfType<Main_Menu>());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_later_start_keeps_saved_values_and_shows_the_saved_language()
	{
		Scenes.Start();
		// First_start is set before scene 0 loads, so the defaults are skipped: money stays 50 and
		// option_sound is never written.
		PlayerPrefs.SetInt("First_start", 1);
		PlayerPrefs.SetInt("player_money", 50);
		PlayerPrefs.SetInt("language", 1);
		Engine.LoadScene(0);
		var menu = Camera.main.GetComponent<Main_Menu>();
		Engine.Frames(2);
		Assert.Equal(50, PlayerPrefs.GetInt("player_money"));
		Assert.False(PlayerPrefs.HasKey("option_sound"));
		menu.Button_enter(0);
		// Language 1 selects the Russian table, so both the manager and the menu's options label
		// return Russian values.
		Assert.Equal("Пропустить", SmartLocalization.LanguageManager.Instance.GetTextValue("Skip"));
		Assert.Equal("Настройки", Text("Text_options").text);
	}

	[Fact]
	public void Options_follow_and_flip_sound_language_and_traffic()
	{
		var menu = Start_menu();
		// Both values are saved before the options panel opens, so it reads them on its first
		// frame: sound 0 dims the icon to alpha 0.3 and shows its panel, and traffic 40 fills the
		// slider.
		PlayerPrefs.SetInt("option_sound", 0);
		PlayerPrefs.SetInt("option_traf_dencity", 40);
		menu.Button_enter(1);
		Engine.Frame(0.02f);
		var options = menu.panel_options.GetComponent<Options>();
		Assert.Equal(0.3f, options.image_sound.color.a, 3);
		Assert.True(options.panel_image_sound.activeSelf);
		Assert.Equal(1f, options.slider_traffic_dencity.value, 3);
		Assert.Equal("English", options.text_id_language.text);

		options.Button_Sounds();
		Assert.Equal(1, PlayerPrefs.GetInt("option_sound"));
		Assert.Equal(1f, options.image_sound.color.a, 3);
		Assert.False(options.panel_image_sound.activeSelf);

		// The language button toggles between 0 and 1 and relabels both the scene texts and the
		// menu's localization modules.
		options.Button_language();
		Assert.Equal(1, PlayerPrefs.GetInt("language"));
		Assert.Equal("Русский", options.text_id_language.text);
		Assert.Equal("Звук", Text("Text_sound").text);
		Assert.Equal("Настройки", menu.localization_modules[1].text_target[0].text);
		options.Button_language();
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.Equal("Options", menu.localization_modules[1].text_target[0].text);

		// A slider at half is stored as 22.
		options.slider_traffic_dencity.value = 0.5f;
		options.Button_Trafic_dencity();
		Assert.Equal(22, PlayerPrefs.GetInt("option_traf_dencity"));
	}

	[Fact]
	public void Language_is_picked_at_awake_switched_and_saved()
	{
		Scenes.Start();
		PlayerPrefs.SetInt("language", 1);
		// No frame runs after the load, so the Russian value shows that the saved language is
		// applied during Awake.
		Engine.LoadScene(0);
		Assert.Equal("Держите", SmartLocalization.LanguageManager.Instance.GetTextValue("Hold"));
		var localization = Object.FindObjectOfType<Localization>();
		localization.change_lang(0);
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.Equal("Hold", SmartLocalization.LanguageManager.Instance.GetTextValue("Hold"));

		// A module whose key is missing from the table leaves its target text null or empty.
		var unknown = new Localization_module { key_localization = "No_such_key", text_target = new[] { new GameObject("t").AddComponent<Text>() } };
		unknown.Initialization();
		Assert.True(string.IsNullOrEmpty(unknown.text_target[0].text));
	}
}
