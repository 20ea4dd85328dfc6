/*
 * Builds the city's shops: the clothes shop with its item rows, and the house item shop on the
 * camera with a house, its products and its delivery objects. It also builds the garage with its
 * car prefabs and showroom, and four money buttons in the phone's bank app. Most data sits in
 * parallel arrays of names, costs and prices, whose entries at one index describe one item. Prefab
 * builders for caps and hats, the product row and the cars are registered by path here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The shops as the city scene holds them: the clothes shop, the house item shop (on the camera) with a house
	// and its delivery, the garage with its showroom, the money packs in the phone's bank app.
	public static class Shops
	{
		/// <summary>
		/// The same names serve as the garage's list and as the prefab paths registered in Garage,
		/// so a name added here gets both.
		/// </summary>
		public static readonly string[] cars = { "Sedan", "Pickup", "Scooter" };

		public static void Build(GameObject camera, GameObject hud, GameObject phone_bank)
		{
			var ui = camera.GetComponent<UI_element>();
			// the cars' material the clock tints; the garage swaps in its car's
			ui.materials_day_time = new[] { ui.player_vehicles[1].GetComponent<CarComponents>().material_car };
			Dress_shop(new Vector3(25, 0, -15));
			House_shop(camera, hud, new Vector3(-40, 0, -30));
			Garage(hud, new Vector3(-30, 0, -50));
			var billing = phone_bank.AddComponent<Billing>();
			ui.localization_modules_billing = new[] { Module("Buy_money", Text("text_buy_money", phone_bank)) };
			for (int i = 0; i < 4; i++)
			{
				// The copy gives each listener its own pack; a C# for-loop variable is shared by
				// all its lambdas and would read 4 after the loop.
				int pack = i;
				Add<Button>("Button_money_" + i, phone_bank).onClick.AddListener(() => billing.buy_button(pack));
			}
		}

		public static void Dress_shop(Vector3 position)
		{
			var go = Obj("Dress_Shop");
			go.transform.position = position;
			var dress = go.AddComponent<Dress_Shop>();
			var pointer = Obj("Pointer_dress", go).AddComponent<Pointer>();
			pointer.transform.localPosition = new Vector3(0, 0, 3);
			pointer.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			pointer.reaction_tags = new[] { "Player" };
			pointer.object_taker = go;
			pointer.name_taker = "Take_Message";
			pointer.mode = types_message.m_string;
			pointer.text_message = "dress";
			dress.pointer_dress = pointer.gameObject;
			dress.mirror = Obj("Mirror", go);
			dress.mirror.SetActive(false);
			dress.pos_player = Obj("Pos_player", go).transform;
			dress.pos_camera = Obj("Pos_camera", go).transform;
			dress.pos_camera.localPosition = new Vector3(0, 1.6f, 2.5f);
			dress.pos_camera.rotation = Quaternion.Euler(10, 180, 0);
			dress.pos_player_buy = Obj("Pos_player_buy", go).transform;
			dress.pos_player_buy.localPosition = new Vector3(0, 0, 4.5f);

			// 0 the shop's menu, 1 shirts (their rows in a content), 2 pants, 3 shoes (none on sale), 4 caps, 5 hats
			dress.panel_Dress = Ui("Panel_Dress", go, false);
			// types has six entries, while names and costs have five: shop a takes types[a + 1]
			// and panel a + 1, skipping Main, so the Shoes entry (a = 2) yields an empty shop.
			string[] types = { "Main", "Shirts", "Pants", "Shoes", "Caps", "Hats" };
			string[][] names = { new[] { "T-shirt", "Polo", "Shirt", "Hoodie" }, new[] { "Jeans", "Shorts", "Suit trousers" }, new string[0], new[] { "Cap", "Sport cap" }, new[] { "Panama", "Fedora" } };
			int[][] costs = { new[] { 100, 150, 200, 300 }, new[] { 120, 180, 250 }, new int[0], new[] { 50, 80 }, new[] { 90, 140 } };
			// The third argument is true only for index 0, the Main panel.
			dress.panels_shop_type = types.Select((t, i) => Ui("Panel_" + t, dress.panel_Dress, i == 0)).ToArray();
			dress.shops = new Dress_Shop.Drees_shop_types[names.Length];
			for (int a = 0; a < names.Length; a++)
			{
				var rows = a == 0 ? Ui("Content", dress.panels_shop_type[1]) : dress.panels_shop_type[a + 1];
				dress.shops[a] = new Dress_Shop.Drees_shop_types
				{
					name_shop = types[a + 1],
					shop_sources = names[a].Select((n, i) =>
					{
						var row = Ui("Item_" + i, rows);
						// costs[a] must have as many entries as names[a]; for example a = 1, i = 2
						// gives Suit trousers at 250.
						return new Dress_Shop.Drees_shop_source { name = n, cost = costs[a][i], text_name = Text("text_name", row), text_cost = Text("text_cost", row) };
					}).ToArray(),
				};
			}
			var menu = dress.panels_shop_type[0];
			// Four keys, with Shoes left out; each gets a text under the main panel named text_
			// plus the key.
			dress.names_shop_type_key_localization = new[] { "Shirts", "Pants", "Caps", "Hats" };
			dress.text_shop_type = dress.names_shop_type_key_localization.Select(k => Text("text_" + k, menu)).ToArray();
			dress.anim_button_buy = Add<Animator>("Button_buy", dress.panel_Dress);
			dress.anim_button_buy.gameObject.SetActive(false);
			dress.buy_icon = dress.anim_button_buy.gameObject.AddComponent<Image>();
			dress.buy_text = Text("text_buy", dress.anim_button_buy.gameObject);
			// Sprite 0 is buy, sprite 1 wear.
			dress.buy_sprites = new[] { Resources.Load<Sprite>("Sprites/buy"), Resources.Load<Sprite>("Sprites/wear") };
			dress.localization_modules = new[] { Module("Clothes", Text("text_title", dress.panel_Dress)), Module("Back", Text("text_back", dress.panel_Dress)),
				Module("Price", Text("text_price", dress.panel_Dress)), Module("Buy"), Module("Wear") };
			foreach (string header in new[] { "Cap_0", "Cap_1", "Hat_0", "Hat_1", "Hat_2", "Hat_3" })
				Resources.Register("Prefabs/Custimization/" + header, () => { var cap = Obj(header); Obj("Mesh", cap).AddComponent<MeshRenderer>(); return cap; });
		}

		public static void House_shop(GameObject camera, GameObject hud, Vector3 position)
		{
			// The shop component goes on the camera, and its panel goes on the HUD.
			var shop = camera.AddComponent<shop>();
			shop.panel_shop = Ui("Panel_shop", hud, false);
			shop.content_products = Ui("Content", shop.panel_shop).transform;
			// The row builder is registered just before the load, and the loaded object's product
			// component becomes the shop's template.
			Resources.Register("Prefabs/UI/Product", () => { var row = Ui("Product", null).AddComponent<product>(); Fill(row, row.gameObject); return row.gameObject; });
			shop.prefab_product = Resources.Load<GameObject>("Prefabs/UI/Product").GetComponent<product>();

			var go = Obj("House");
			go.transform.position = position;
			go.AddComponent<BoxCollider>().isTrigger = true;
			// The trigger spans 10 by 4 by 10 units, centred on the house.
			go.GetComponent<BoxCollider>().size = new Vector3(10, 4, 10);
			var house = go.AddComponent<house>();
			house.hangar = Obj("Box", go).transform;
			house.hangar.localPosition = new Vector3(7, 0, 0);
			house.hangar.gameObject.SetActive(false);
			house.Enter_Circle = Obj("Enter_Circle", go).transform;
			house.Enter_Circle.gameObject.SetActive(false);
			house.car_delivery = Obj("Delivery_truck", go).transform;
			house.car_delivery.localPosition = new Vector3(9, 0, 2);
			house.car_delivery.gameObject.SetActive(false);
			house.point_spawn_box = Obj("Camera_delivery", go).transform;
			house.point_spawn_box.localPosition = new Vector3(7, 3, -6);
			house.point_spawn_box.rotation = Quaternion.Euler(25, 0, 0);
			string[] names = { "Sofa", "TV", "Bed" };
			int[] prices = { 500, 800, 1200 };
			// Names, prices and icons line up by index: TV costs 800 and loads Sprites/product_TV.
			house.product = names.Select((n, i) => new product_info
			{
				name_product = n, price_proguct = prices[i], icon_product = Resources.Load<Sprite>("Sprites/product_" + n),
				house_product = Obj(n, go),
			}).ToArray();
			// Products sit at x = -3 and z = -3, 0 and 3 inside the house.
			for (int i = 0; i < names.Length; i++) house.product[i].house_product.transform.localPosition = new Vector3(-3, 0, 3 * i - 3);
		}

		public static void Garage(GameObject hud, Vector3 position)
		{
			var go = Obj("Garage");
			go.transform.position = position;
			go.AddComponent<BoxCollider>().isTrigger = true;
			var garage = go.AddComponent<garage>();
			garage.button_next_car = Ui("button_next_car", hud, false);
			// Each click on the next-car button calls garage.select_car directly.
			garage.button_next_car.AddComponent<Button>().onClick.AddListener(garage.select_car);
			garage.localization_module = Module("Next_car", Text("text_next_car", garage.button_next_car));
			garage.point_spawn_cars = Obj("Point_spawn_cars", go);
			garage.point_spawn_cars.transform.localPosition = new Vector3(0, 0, 3);
			garage.name_all_cars = cars;
			foreach (string car in cars)
				Resources.Register("Prefabs/Vehicles/Player_cars/" + car, () => car == "Scooter" ? City_scene.Scooter(Vector3.zero) : City_scene.Car(car, Vector3.zero));
			garage.collider_stop = Obj("Collider_stop", go);
			garage.collider_stop.AddComponent<BoxCollider>();
			garage.anim_garage = Obj("Door", go).AddComponent<Animator>();
			garage.Enter_Circle = Obj("Enter_Circle", go);

			// the showroom: a turntable and the camera looking at it
			var platform = Obj("Platform", go);
			platform.transform.localPosition = new Vector3(6, 0, -8);
			var angar = Obj("Showroom_camera", go).AddComponent<AngarCamera>();
			// A 20 degree turn about x pitches the showroom camera downward.
			angar.transform.rotation = Quaternion.Euler(20, 0, 0);
			angar.platform = platform;
		}
	}
}
