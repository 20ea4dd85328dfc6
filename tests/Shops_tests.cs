/*
 * shop tests, each starting the city through City with a money amount and story mission 2: the
 * clothes shop's panels, previews, purchases and exit, the house shop with its delivery truck and
 * the box carried into the circle, the garage swapping owned vehicles, the showroom turntable and
 * camera distance, and the phone bank's money packs. Enter puts the player on a trigger and calls
 * its OnTriggerEnter directly, so no physics contact is needed. purchases are checked through the
 * PlayerPrefs keys they write
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;

public class Shops_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameObject Player => Ui.player;
	/// <summary>
	/// T here is the method's own type parameter, not a type alias; returns the first active object
	/// of that type in the loaded scene
	/// </summary>
	static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	/// <summary>
	/// the optional save runs after money and story are set, so the keys it writes are in place
	/// when the city starts
	/// </summary>
	static void City(int money, Action save = null) => Scenes.Start_city(() => { PlayerPrefs.SetInt("player_money", money); PlayerPrefs.SetInt("Story_mission", 2); save?.Invoke(); });

	static void Enter(Component trigger)
	{
		Player.transform.position = trigger.transform.position;
		// the trigger gets the player's collider directly; two frames let the shop open its panel
		// and move the camera
		trigger.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
		Engine.Frames(2);
	}

	static Dress_Shop Dress_shop_entered(int money, Action save = null)
	{
		City(money, save);
		var dress = Find<Dress_Shop>();
		Enter(dress.pointer_dress.transform);
		return dress;
	}

	[Fact]
	public void A_shirt_bought_in_the_clothes_shop_is_worn_and_the_player_leaves_by_the_door()
	{
		var dress = Dress_shop_entered(1000);
		var body = Player.GetComponent<Player_body>();
		// entering shows the mirror, hides the door pointer, moves the camera to pos_camera,
		// reparents the panel beside the money text and hides the controls
		Assert.True(dress.mirror.activeSelf);
		Assert.False(dress.pointer_dress.activeSelf);
		Assert.Equal(dress.pos_camera.position, Camera.main.transform.position);
		Assert.Equal(Ui.text_player_money.transform.parent, dress.panel_Dress.transform.parent);
		Assert.True(dress.panel_Dress.activeInHierarchy);
		Assert.False(Camera.main.GetComponent<GameUI>().panels.playerControl.activeSelf);
		Assert.Equal("Shirts", dress.text_shop_type[0].text);

		// panel 1 is the shirts list, titled by text_shop_type[0]; its third item costs 200
		dress.Button_Switch_panel(1);
		Assert.True(dress.panels_shop_type[1].activeSelf);
		Assert.Equal("200$", dress.shops[0].shop_sources[2].text_cost.text);
		// choosing an item previews it at once on the body's second material
		dress.Button_Switch_clothe(2);
		Assert.Equal("male_2", body.mesh.materials[1].name);
		Assert.Equal("Buy", dress.buy_text.text);
		// buying: 1000 - 200 leaves 800, shirt2 is marked owned, id_body1 records item 2 and
		// id_complete_aim is written, then the first panel comes back
		dress.Button_buy();
		Assert.Equal(800, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("shirt2"));
		Assert.Equal(2, PlayerPrefs.GetInt("id_body1"));
		Assert.Equal("0400", PlayerPrefs.GetString("id_complete_aim"));
		Assert.True(dress.panels_shop_type[0].activeSelf);

		// -1 closes the shop a frame later: the panel returns under the shop, controls and input
		// return and the player stands at pos_player_buy, still in the shirt
		dress.Button_Switch_panel(-1);
		Engine.Frame(0.02f);
		Assert.False(dress.panel_Dress.activeSelf);
		Assert.Equal(dress.transform, dress.panel_Dress.transform.parent);
		Assert.True(Camera.main.GetComponent<GameUI>().panels.playerControl.activeSelf);
		Assert.True(Player.GetComponent<ThirdPersonUserControl>().isCanInput);
		Assert.Equal(dress.pos_player_buy.position, Player.transform.position);
		Assert.Equal("male_2", body.mesh.materials[1].name);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Clothes_owned_are_worn_free_previews_are_undone_and_too_little_money_is_told()
	{
		// the save gives the player pants item 1 and a worn Hat_1, which is spawned under the head
		// at start
		var dress = Dress_shop_entered(60, () => { PlayerPrefs.SetInt("pant1", 1); PlayerPrefs.SetString("id_header", "Hat_1"); });
		var body = Player.GetComponent<Player_body>();
		Assert.Equal("Hat_1(Clone)", body.temp_cap.name);
		Assert.Equal(body.pos_Head, body.temp_cap.transform.parent);

		dress.Button_Switch_panel(2);
		// an owned item hides its price and its button reads Wear; wearing it costs nothing and
		// sets id_body2 to 1
		Assert.False(dress.shops[1].shop_sources[1].text_cost.gameObject.activeSelf);
		Assert.Equal("250$", dress.shops[1].shop_sources[2].text_cost.text);
		dress.Button_Switch_clothe(1);
		Assert.Equal("Wear", dress.buy_text.text);
		dress.Button_buy();
		Assert.Equal(60, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("id_body2"));

		// panel 4 is caps; a preview needs a frame to swap the cap object
		dress.Button_Switch_panel(4);
		dress.Button_Switch_clothe(1);
		Engine.Frame(0.02f);
		Assert.Equal("Cap_1(Clone)", body.temp_cap.name);
		// cap 1 costs more than the 60 left: nothing is paid or owned and the money text says so
		dress.Button_buy();
		Assert.Equal(60, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(0, PlayerPrefs.GetInt("cap1"));
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		// cap 0 costs 50: 60 - 50 leaves 10 and the header becomes Cap_0
		dress.Button_Switch_clothe(0);
		dress.Button_buy();
		Assert.Equal(10, PlayerPrefs.GetInt("player_money"));
		Assert.Equal("Cap_0", PlayerPrefs.GetString("id_header"));

		// a shirt previewed but not bought is undone on leaving, while the bought cap stays
		dress.Button_Switch_panel(1);
		dress.Button_Switch_clothe(3);
		dress.Button_Switch_panel(-1);
		Engine.Frame(0.02f);
		Assert.Equal("male_0", body.mesh.materials[1].name);
		Assert.Equal("Cap_0(Clone)", body.temp_cap.name);
		// the door pointer stays hidden until the player is 2 m from it
		dress.Button_Switch_panel(-1);
		Assert.False(dress.pointer_dress.activeSelf);
		Player.transform.position = dress.pointer_dress.transform.position + Vector3.forward * 2;
		Engine.Frame(0.02f);
		Assert.True(dress.pointer_dress.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_house_item_bought_comes_by_truck_and_the_box_carried_in_shows_it()
	{
		City(1000);
		var house = Find<house>();
		var shop = Camera.main.GetComponent<shop>();
		// entering the house's trigger opens the shop with one row per product, row 1 matching
		// product[1]
		Enter(house);
		Assert.True(shop.panel_shop.activeSelf);
		var rows = shop.content_products.GetComponentsInChildren<product>();
		Assert.Equal(new[] { "Sofa", "TV", "Bed" }, rows.Select(r => r.text_name.text));
		Assert.Equal("$ 800", rows[1].text_price.text);

		// row 1, the TV: 1000 - 800 leaves 200 and House_1 marks it owned
		rows[1].buy();
		Engine.Frame(0.02f);
		Assert.Equal(200, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("House_1"));
		// the shop closes, the truck appears and the camera leaves the player for point_spawn_box
		Assert.False(shop.panel_shop.activeSelf);
		Assert.True(house.car_delivery.gameObject.activeSelf);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.Equal(house.point_spawn_box.position, Camera.main.transform.position);
		Assert.False(house.hangar.gameObject.activeSelf);
		// the box (hangar) appears by 3.6 s; by 7.2 s the truck is gone and the player camera is
		// back
		Engine.Run(3.6f, 0.1f);
		Assert.True(house.hangar.gameObject.activeSelf);
		Engine.Run(3.6f, 0.1f);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(house.car_delivery.gameObject.activeSelf);

		Vector3 box_spawn = house.hangar.position;
		Assert.False(house.product[1].house_product.activeSelf);
		// the box put 0.5 m from the circle's centre counts as carried in: within two frames the
		// TV shows, circle and box hide and the box goes back to its spawn point
		house.hangar.position = house.Enter_Circle.position + Vector3.right * 0.5f;
		Engine.Frames(2);
		Assert.True(house.product[1].house_product.activeSelf);
		Assert.False(house.product[0].house_product.activeSelf);
		Assert.False(house.Enter_Circle.gameObject.activeSelf);
		Assert.False(house.hangar.gameObject.activeSelf);
		Assert.Equal(box_spawn, house.hangar.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void House_items_owned_show_at_start_too_little_money_buys_nothing_and_leaving_closes_the_shop()
	{
		// House_2 owned from the save shows the bed, index 2, at start
		City(700, () => PlayerPrefs.SetInt("House_2", 1));
		var house = Find<house>();
		var shop = Camera.main.GetComponent<shop>();
		Assert.Equal(new[] { false, false, true }, house.product.Select(p => p.house_product.activeSelf));
		Enter(house);
		var rows = shop.content_products.GetComponentsInChildren<product>();
		// 700 is below the TV's 800, so nothing is paid or delivered
		rows[1].buy();
		Engine.Frame(0.02f);
		Assert.Equal(700, PlayerPrefs.GetInt("player_money"));
		Assert.False(house.car_delivery.gameObject.activeSelf);
		// leaving the trigger closes the shop; entering again lists the three products once, not
		// twice
		house.SendMessage("OnTriggerExit", Player.GetComponent<Collider>());
		Engine.Frame(0.02f);
		Assert.False(shop.panel_shop.activeSelf);
		Enter(house);
		Assert.Equal(3, shop.content_products.childCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_garage_spawns_the_owned_car_and_next_car_swaps_in_the_next_owned_vehicle()
	{
		// all three vehicles owned: slot 1 of player_vehicles holds a spawned Sedan at the garage
		// point with the first day-time material
		City(0, () => { PlayerPrefs.SetInt("buy_car_0", 1); PlayerPrefs.SetInt("buy_car_1", 1); PlayerPrefs.SetInt("buy_car_2", 1); });
		var garage = Find<garage>();
		Assert.Equal("Sedan(Clone)", Ui.player_vehicles[1].name);
		Assert.Null(GameObject.Find("Car"));
		Assert.Equal(garage.point_spawn_cars.transform.position, Ui.player_vehicles[1].transform.position);
		Assert.Same(Ui.player_vehicles[1].GetComponent<CarComponents>().material_car, Ui.materials_day_time[0]);

		// entering opens the door and shows Next car; after 3 s the stop collider is off
		Enter(garage);
		Assert.True(garage.anim_garage.GetCurrentAnimatorStateInfo(0).IsName("open_door"));
		Assert.True(garage.button_next_car.activeSelf);
		Assert.Equal("Next car", garage.button_next_car.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Engine.Run(3, 0.1f);
		Assert.False(garage.collider_stop.activeSelf);

		// Next car closes the door and raises the stop collider; 3.6 s later the Sedan is
		// destroyed, a Pickup stands in slot 1 and the door opens again
		garage.button_next_car.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Engine.Frame(0.02f);
		Assert.True(garage.anim_garage.GetCurrentAnimatorStateInfo(0).IsName("close_door"));
		Assert.True(garage.collider_stop.activeSelf);
		Assert.False(garage.button_next_car.activeSelf);
		Engine.Run(3.6f, 0.1f);
		var pickup = Ui.player_vehicles[1];
		Assert.Equal("Pickup(Clone)", pickup.name);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<CarComponents>(), c => c.name == "Sedan(Clone)");
		Assert.True(garage.anim_garage.GetCurrentAnimatorStateInfo(0).IsName("open_door"));
		Engine.Run(3, 0.1f);
		Assert.True(garage.button_next_car.activeSelf);

		// a second press brings the Scooter into slot 0 and deactivates the Pickup, so the order
		// runs Sedan, Pickup, Scooter
		garage.button_next_car.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Engine.Run(3.7f, 0.1f);
		Assert.Equal("Scooter(Clone)", Ui.player_vehicles[0].name);
		Assert.False(pickup.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_showroom_turntable_turns_fast_with_a_swipe_then_slowly_and_the_camera_keeps_its_distance()
	{
		City(0);
		var angar = Find<AngarCamera>();
		Transform platform = angar.platform.transform;
		Engine.Frame(0.02f);
		// the starting distance is sqrt(0.4² + 8²) ≈ 8.01; one scroll step back makes it sqrt(0.4²
		// + 13²) ≈ 13.01, the 0.4 part unchanged
		Assert.Equal(Mathf.Sqrt(0.16f + 64), Vector3.Distance(angar.transform.position, platform.position), 2);
		Input.SetAxis("Mouse ScrollWheel", -1);
		Engine.Frame(0.02f);
		Input.SetAxis("Mouse ScrollWheel", 0);
		Assert.Equal(Mathf.Sqrt(0.16f + 169), Vector3.Distance(angar.transform.position, platform.position), 2);

		float before = platform.eulerAngles.y;
		// left alone the platform turns about 10 degrees a second
		Engine.Run(1);
		Assert.Equal(10, Mathf.DeltaAngle(before, platform.eulerAngles.y), 1);
		before = platform.eulerAngles.y;
		// a 20 pixel swipe to the left turns it about 15.8 degrees in a single 0.02 s frame
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-20, 0) });
		Engine.Frame(0.02f);
		Input.SetTouches();
		Assert.Equal(15.8f, Mathf.DeltaAngle(before, platform.eulerAngles.y), 1);
		// two seconds later the spin is slow again: under 0.5 degrees a frame, where 10 degrees a
		// second gives 0.2
		Engine.Run(2);
		before = platform.eulerAngles.y;
		Engine.Frame(0.02f);
		Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(before, platform.eulerAngles.y)), 0, 0.5f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Money_packs_are_unpaid_by_the_store_and_a_paid_one_adds_its_money()
	{
		City(100);
		var game_ui = Camera.main.GetComponent<GameUI>();
		var billing = game_ui.panels.phone_bank.GetComponent<Billing>();
		// the big map opens first, then the bank panel, so Billing's texts are set up
		game_ui.Button_ShowBigMap();
		Engine.Frame(0.02f);
		game_ui.panels.phone_bank.SetActive(true);
		Engine.Frame(0.02f);
		Assert.Equal("Buy money", Ui.localization_modules_billing[0].text_target[0].text);
		// Console output is captured to read the store's failure lines and is put back in finally
		// even if a click throws
		var log = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			// the four pack buttons, Button_money_0 to 3, each end in "Purchase failed" and leave
			// the 100 untouched
			for (int i = 0; i < 4; i++) game_ui.panels.phone_bank.transform.Find("Button_money_" + i).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}
		finally { Console.SetOut(stdout); }
		Assert.Equal(100, PlayerPrefs.GetInt("player_money"));
		Assert.Contains("Purchase failed: Not paid: money_1000k", log.ToString());
		Assert.Equal(4, log.ToString().Split("Purchase failed").Length - 1);

		int money = 100;
		// a success reported by the store adds the pack's amount: 100 + 10000 = 10100, then 60100,
		// 460100 and 1460100
		foreach (var (sku, add) in new[] { (Billing.SKU_money_10k, 10000), (Billing.SKU_money_50k, 50000), (Billing.SKU_money_400k, 400000), (Billing.SKU_money_1000k, 1000000) })
		{
			OnePF.OpenIAB.Test_purchase_succeeded(sku);
			money += add;
			Assert.Equal(money, PlayerPrefs.GetInt("player_money"));
		}
		// after scene 0 loads, a reported success no longer changes the money
		Engine.LoadScene(0);
		OnePF.OpenIAB.Test_purchase_succeeded(Billing.SKU_money_10k);
		Assert.Equal(money, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}
}
