using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The pizzeria: what its room holds (Pizzeria with the waiter and the meals, the visitors, the markers of the meal
	// and of the job, the menu), the points by its street warp, the box on the scooter, the delivery mission prefab
	// Prefabs/Missions/Pizza_mission and what the camera's pool hands the delivery.
	public static class Pizza_job
	{
		static readonly string[] meals = { "Pizza", "Burger", "Salad", "Pasta", "Coffee", "Dessert" };
		// hunger, energy, price of each meal
		static readonly int[][] meal_values = { new[] { 40, 10, 15 }, new[] { 35, 10, 12 }, new[] { 20, 5, 8 }, new[] { 30, 10, 12 }, new[] { 5, 30, 4 }, new[] { 15, 15, 6 } };
		static readonly Vector3[] delivery_points = { new Vector3(90, 0, 60), new Vector3(-70, 0, 80), new Vector3(20, 0, -100) };
		public static readonly Vector3 fail_point = new Vector3(34, 0, 2);

		/// <summary>By the pizzeria's street warp (its circle is child 0): 1 where the scooter waits for the job, 2 and 3 the meal's
		/// camera flight; the pizza box at the scooter's back (its child 0, the stock in it); the mission prefab.</summary>
		public static void Build(Radar_target warp, GameObject scooter)
		{
			Buildings.Point(warp.gameObject, "Scooter_start", new Vector3(3, 0, -4), 90);
			Buildings.Point(warp.gameObject, "Camera_meal_0", new Vector3(0, 15, -20), 0, 30);
			Buildings.Point(warp.gameObject, "Camera_meal_1", new Vector3(15, 30, -40), -20, 35);
			var box = Obj("Pizza_box", scooter);
			box.transform.SetSiblingIndex(0);
			box.transform.localPosition = new Vector3(0, 0.9f, -0.8f);
			var stock = Obj("Stock", box, "Stock");
			stock.layer = Builder_job.layer_pick;
			stock.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.4f, 0.5f);
			var scr_stock = stock.AddComponent<Obj_stock>();
			scr_stock.type = Type_pick_Obj.Pizza;
			scr_stock.Stock_obj = new[] { Obj("Pizza_in_box", stock).transform };
			scr_stock.Stock_obj[0].gameObject.SetActive(false);
			scr_stock.plant_place = Obj("Plant_place", stock);
			scr_stock.plant_place.SetActive(false);
			Resources.Register("Prefabs/Missions/Pizza_mission", Mission);
		}

		/// <summary>The camera's pool entries: the pizza box the player carries, the client who takes it.</summary>
		public static main_pool Pizzas()
		{
			Resources.Register("Prefabs/Missions/Pizza", () => Builder_job.Portable("Pizza", Type_pick_Obj.Pizza));
			return new main_pool { inspector_name = "Pizza", names = new[] { "Pizza" }, prefab = Resources.Load<GameObject>("Prefabs/Missions/Pizza"), count_in_pool = 2 };
		}

		public static main_pool Clients()
		{
			Resources.Register("Prefabs/Humans/Male_client_1", () =>
			{
				var client = Obj("Male_client_1");
				client.AddComponent<Animator>();
				client.AddComponent<NavMeshAgent>();
				client.AddComponent<AICharacterControl>();
				client.AddComponent<Rigidbody>();
				return client;
			});
			return new main_pool { inspector_name = "Client", names = new[] { "Male_client_1" }, prefab = Resources.Load<GameObject>("Prefabs/Humans/Male_client_1"), count_in_pool = 1 };
		}

		/// <summary>The room: the markers (0 the table, 1 the job at the counter, 2 the way out), the waiter with the tray of meals,
		/// the table's camera, the visitors, the menu that Start moves onto the HUD.</summary>
		public static GameObject Room()
		{
			var room = Buildings.Room("Pizzeria");
			var pizzeria = room.AddComponent<Pizzeria>();
			pizzeria.time_multiplier = 2;
			pizzeria.pointers = new[]
			{
				Buildings.Marker("Marker_eating", room, new Vector3(-3, 0, 2), "Player", room, "Take_Message", "eating").transform,
				Buildings.Marker("Marker_working", room, new Vector3(4, 0, 4), "Player", room, "Take_Message", "working").transform,
				room.transform.Find("WarpPoint"),
			};
			pizzeria.anim_officiant = Buildings.Visitor("Waiter", room, new Vector3(-3, 0, 5));
			pizzeria.anim_officiant.GetComponent<IK_Manager_AI>().pick_Up_Point = Obj("Pick_up_point", pizzeria.anim_officiant.gameObject);
			pizzeria.camera_eat = Buildings.Point(room, "Camera_eat", new Vector3(-3, 1.6f, 0.5f), 0, 15);
			pizzeria.camera_eat.gameObject.AddComponent<AudioListener>().enabled = false;
			pizzeria.pos_player_after_eating = Buildings.Point(room, "Player_after_eating", new Vector3(-1, 0, 0), 180);
			pizzeria.pos_food_after_eating = Buildings.Point(room, "Food_after_eating", new Vector3(-3, 0.8f, 3), 0);
			pizzeria.pizza_point = Buildings.Point(room, "Pizza_point", new Vector3(4, 1, 6), 0);
			pizzeria.camera_manager.cameras = new[] { new Cameras { Name = "Eating", transforms = new Transform[2], speed_camera = 2, close_dist = 1 } };
			pizzeria.anim_visitors = Enumerable.Range(0, 9).Select(i => Buildings.Visitor("Visitor_" + i, room, new Vector3(2 * i - 8, 0, 8), false)).ToArray();
			pizzeria.anim_worker = Buildings.Visitor("Worker", room, new Vector3(5, 0, 7), false);

			var menu = Ui("Menu", room, false);
			var words = pizzeria.pizzeria_words;
			words.text_food = Text("text_food", Ui("Header", menu));
			var confirm = Ui("Panel_are_you_shure", menu, false);
			words.text_are_you_shure = Text("text_are_you_shure", confirm);
			words.text_yes = Text("text_yes", Ui("Button_yes", confirm));
			words.text_no = Text("text_no", Ui("Button_no", confirm));
			Fill(pizzeria.pizzeria_meals_UI_change, Ui("Meal_chosen", menu));
			var list = Ui("Meals", menu);
			pizzeria.anim_button_buy = Add<Animator>("Button_buy", list);
			pizzeria.anim_button_buy.gameObject.SetActive(false);
			pizzeria.localization_modules = new[] { Module("Menu", words.text_food), Module("Are_you_sure", words.text_are_you_shure), Module("Yes", words.text_yes), Module("No", words.text_no) };

			var tray = Obj("Tray", room);
			tray.transform.localPosition = new Vector3(-3, 0.8f, 5.5f);
			Obj("IK_GOAL_LH", tray);
			Obj("IK_GOAL_RH", tray);
			pizzeria.pizzeria_meals = new Pizzeria.Pizzeria_meal[meals.Length];
			for (int i = 0; i < meals.Length; i++)
			{
				var row = Ui("Meal_" + i, list);
				var meal = Obj(meals[i], tray);
				meal.SetActive(false);
				pizzeria.pizzeria_meals[i] = new Pizzeria.Pizzeria_meal
				{
					name = meals[i], hungry = meal_values[i][0], energy = meal_values[i][1], cost = meal_values[i][2], meal = meal,
					sprite_meal = Resources.Load<Sprite>("Sprites/meal_" + meals[i]), key_localization = "Meal_" + meals[i],
					UI_sources = new Pizzeria_meal_UI { image_meal = Add<Image>("image_meal", row), text_name = Text("text_name", row), text_energy = Text("text_energy", row), text_cost = Text("text_cost", Ui("Price", row)) },
				};
			}
			return room;
		}

		/// <summary>The delivery: the places (child i: 0 the scooter's stop, 1 the client's door, 2 where the client stands),
		/// the timer panel, the fail point and what the boss says at each step.</summary>
		static GameObject Mission()
		{
			var root = Obj("Pizza_mission");
			var pizza = root.AddComponent<Pizza>();
			pizza.pizza_points = new Pizza.Pizza_point[delivery_points.Length];
			for (int i = 0; i < delivery_points.Length; i++)
			{
				var place = Obj("Place_" + i, root);
				place.transform.position = delivery_points[i];
				var stop = Buildings.Marker("Point_scooter", place, Vector3.zero, "Player", root, "Take_Messages", "Scooter_end").gameObject;
				City_scene.Radar(stop, 4);
				stop.SetActive(false);
				var deal = Buildings.Marker("Point_deal", place, new Vector3(3, 0, 2), "Player", root, "Take_Messages", "Player_end").gameObject;
				City_scene.Radar(deal, 4).isAddInStart = false;
				deal.SetActive(false);
				pizza.pizza_points[i] = new Pizza.Pizza_point { point_scooter = stop, point_deal = deal, human_pos = Buildings.Point(place, "Client_pos", new Vector3(4, 0, 3), 200) };
			}
			pizza.fail_point = Obj("Fail_point", root).transform;
			pizza.fail_point.position = fail_point;
			var panel = Ui("Panel_timer", root, false);
			panel.AddComponent<Animator>();
			pizza.image_progres = Add<Image>("image_progres", Ui("Bar", panel));
			pizza.text_time = Text("text_time", panel);
			pizza.message_manager.key_localize_message_text = Enumerable.Range(0, 7).Select(i => "Pizza_message_" + i).ToArray();
			pizza.message_manager.message_sources = Enumerable.Range(0, 7).Select(i => new Mission_Message.Message_source()).ToArray();
			return root;
		}
	}
}
