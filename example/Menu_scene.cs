/*
 * Builds build index 0: a localization object, a canvas with an icon panel and an options panel, a
 * disabled start animator, and the main camera, whose Main_Menu is given references to all of
 * them. Nothing is looked up later; each reference the menu components use is assigned field by
 * field here.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// Build index 0: the main menu as its scene holds it.
	public static class Menu_scene
	{
		public static void Build()
		{
			Obj("Localization").AddComponent<Localization>();

			var canvas = Ui("Canvas", null);
			canvas.AddComponent<Canvas>();
			var panel_icons = Ui("Panel_icons", canvas, false);
			var text_start = Text("Text_start", panel_icons);
			var text_options = Text("Text_options", panel_icons);
			// The icons panel localizes only the Start text, while Main_Menu below gets both the
			// Start and Options texts.
			panel_icons.AddComponent<Text_localizator>().localization_modules = new[] { Module("Start", text_start) };

			var panel_options = Ui("Panel_options", canvas, false);
			var options = panel_options.AddComponent<Options>();
			options.image_sound = Add<Image>("Image_sound", panel_options);
			options.panel_image_sound = Ui("Panel_image_sound", panel_options);
			options.text_id_language = Text("Text_language_name", panel_options);
			options.slider_traffic_dencity = Add<Slider>("Slider_traffic", panel_options);
			options.localization_modules = new[]
			{
				Module("Language_name"),
				Module("Sound", Text("Text_sound", panel_options)),
				Module("Traffic", Text("Text_traffic", panel_options)),
				Module("Language", Text("Text_language", panel_options)),
			};

			var anim_start = Add<Animator>("Start_animation", canvas);
			// Left disabled; Program prints anim_start.enabled after pressing start to see whether
			// the menu turned it on.
			anim_start.enabled = false;

			// The MainCamera tag lets Camera.main find this object, which is how Program reaches
			// Main_Menu.
			var camera = Obj("Main Camera", null, "MainCamera");
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();
			var menu = camera.AddComponent<Main_Menu>();
			menu.anim_start = anim_start;
			menu.panel_icons = panel_icons;
			menu.panel_options = panel_options;
			menu.localization_modules = new[] { Module("Start", text_start), Module("Options", text_options) };
		}
	}
}
