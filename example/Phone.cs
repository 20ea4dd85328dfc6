using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The phone's apps that the city scene holds beyond its panels: the licence card, and the buildings app
	// listing the city's buildings for sale, which it adds to the map legend.
	public static class Phone
	{
		public static void Build(UI_element ui, GameUI game_ui)
		{
			Licences(ui, game_ui.panels.phone_driving_licencies);
			Buildings(game_ui.panels.phone_buildings, game_ui.scr_Map_manager, game_ui.panels.phone_map.transform.Find("Map_legend").gameObject);
		}

		// the licence card: the name on its front, the categories earned on its back
		static void Licences(UI_element ui, GameObject app)
		{
			ui.anim_Driving_Licence = Add<Animator>("Driving_Licence", app);
			var card = ui.anim_Driving_Licence.gameObject;
			ui.panel_Driving_Licence_front = Ui("Front", card).GetComponent<RectTransform>();
			ui.panel_Driving_Licence_back = Ui("Back", card).GetComponent<RectTransform>();
			ui.driving_licence_sources.my_licences = new[] { "A", "B", "C" }.Select(c => Text("Licence_" + c, ui.panel_Driving_Licence_back.gameObject, c)).ToArray();
		}

		// the buildings for sale in the city (their Pointer_Buy_room markers), each a row (icon, name, income, check when owned)
		// and a target on the map legend
		static void Buildings(GameObject app, Map_manager map, GameObject legend)
		{
			var sale = Object.FindObjectsOfType<Pointer_Buy_room>();
			var buildings = app.AddComponent<Progr_static_buildings>();
			int n = sale.Length;
			buildings.text_your_buildings = Text("text_your_buildings", app);
			buildings.pprefs_keys = sale.Select(b => b.pprefs_key).ToArray();
			buildings.get_money = sale.Select(b => b.costs[0] / 100).ToArray(); // a day's income: a hundredth of the price
			buildings.sprites = sale.Select(b => b.sprite_this_build).ToArray();
			buildings.colors = new[] { Color.gray, Color.white, Color.gray, Color.black, new Color(1, 1, 1, 0.3f), Color.white };
			buildings.checks = new GameObject[n];
			buildings.icons = new Image[n];
			buildings.image_bg = new Image[n];
			buildings.localization_manager = new Localization_manager[n];
			var not_bought = new Text[n];
			var targets = sale.Select(b => b.scr_Radar_target).ToArray();
			for (int i = 0; i < n; i++)
			{
				var row = Ui("Building_" + targets[i].name, app);
				buildings.image_bg[i] = row.AddComponent<Image>();
				buildings.icons[i] = Add<Image>("Icon", row);
				buildings.icons[i].sprite = buildings.sprites[i];
				buildings.checks[i] = Ui("Check", row);
				not_bought[i] = Text("text_not_bought", row);
				buildings.localization_manager[i] = new Localization_manager { translates = new[] { Module("Building_" + targets[i].name, Text("text_name", row)), Module("", Text("text_income", row)) } };
			}
			buildings.panel_choise = Ui("Panel_choise", app, false);
			buildings.image_icon_question = Add<Image>("image_icon_question", buildings.panel_choise);
			buildings.text_icon_question = Text("text_icon_question", buildings.panel_choise);
			buildings.localization_module = new[] { Module("Not_bought", not_bought), Module("Show_on_minimap", Text("text_question", buildings.panel_choise)) };

			buildings.scr_Map_manager = map;
			int first = map.ratar_targets.Length;
			buildings.id_in_map = Enumerable.Range(first, n).ToArray();
			map.ratar_targets = map.ratar_targets.Concat(targets).ToArray();
			map.toggles = map.toggles.Concat(targets.Select((t, i) => Add<Toggle>("toggles" + (first + i), legend))).ToArray();
			map.icons = map.icons.Concat(targets.Select((t, i) => Add<Image>("icons" + (first + i), legend))).ToArray();
		}
	}
}
