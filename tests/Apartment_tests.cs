/*
 * Plays the apartment furnishing flow end to end in the city scene. Each test seeds PlayerPrefs
 * through City, walks through the home warp, and drives Room_customizer with its button events and
 * simulated taps and drags. The asserts read the money, the saved furn_lar and furn_lit strings
 * and counts, and the rounded local positions of the Room_furniture clones. Catalogue entries 0, 1
 * and 2 are the bed (800), the table (300) and the vase (50). A newly bought item appears at the
 * room's centre until it is dragged.
 */
using System.Linq;
using Host;
using UnityEngine;

public class Apartment_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static Collider Player => Ui.player.GetComponent<Collider>();

	/// <summary>
	/// Save entries are "key=value" strings. The large and little counts come from how many keys
	/// start with furn_lar and furn_lit, so the furnished set gives 2 of each.
	/// </summary>
	static void City(int money, params string[] save) => Scenes.Start_city(() =>
	{
		PlayerPrefs.SetInt("player_money", money);
		PlayerPrefs.SetInt("Story_mission", 2);
		foreach (string entry in save) PlayerPrefs.SetString(entry.Split('=')[0], entry.Split('=')[1]);
		PlayerPrefs.SetInt("furniture_count_large", save.Count(e => e.StartsWith("furn_lar")));
		PlayerPrefs.SetInt("furniture_count_little", save.Count(e => e.StartsWith("furn_lit")));
	});

	/// <summary>
	/// Sends the player's collider an exit and then an enter on the Warp_Home trigger, then runs
	/// 0.4 s so that Ui.temp_room holds the room.
	/// </summary>
	static Room_customizer Walk_in()
	{
		var home = Ui.warps.First(w => w.name == "Warp_Home");
		home.SendMessage("OnTriggerExit", Player);
		home.SendMessage("OnTriggerEnter", Player);
		Engine.Run(0.4f);
		return Ui.temp_room.GetComponent<Room_customizer>();
	}

	/// <summary>
	/// After leaving, the room's furniture and its edit UI are destroyed, as the second test
	/// checks.
	/// </summary>
	static void Walk_out(Room_customizer room)
	{
		var exit = room.transform.Find("WarpPoint");
		exit.SendMessage("OnTriggerExit", Player);
		exit.SendMessage("OnTriggerEnter", Player);
		Engine.Run(0.4f);
	}

	// the edit mode and the bedroom's tab
	static void Edit(Room_customizer room)
	{
		room.EditMode();
		room.rooms[0].Button_event(1);
		Engine.Frames(3);
	}

	static Room_customizer_UI[] Catalogue(Room_customizer room) => room.rooms[0].panel_object.GetComponentsInChildren<Room_customizer_UI>();

	/// <summary>
	/// Single throws unless exactly one clone has that name, so the test with two beds finds the
	/// new one by excluding the old one.
	/// </summary>
	static Room_furniture Item(string name) => Object.FindObjectsOfType<Room_furniture>().Single(f => f.name == name + "(Clone)");

	/// <summary>
	/// Clicking a catalogue entry spawns its clone, found by the name in Apartment.catalogue.
	/// </summary>
	static Room_furniture Buy(Room_customizer room, int entry)
	{
		Catalogue(room)[entry].Event_click();
		Engine.Frames(2);
		return Item(Apartment.catalogue[entry].name);
	}

	// a finger on the move button drags the item x, z metres over the floor (the top view moves it a metre for about 15.6 px across, 18 px up)
	static void Drag(Room_customizer room, Room_furniture item, float x, float z)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
		// Event 0 grabs the item at its screen point, and event 1 lets go after the pointer has
		// moved. For example, Drag(3, 1) shifts the pointer about 46.9 px right and 18.0 px up.
		room.Buton_events(0);
		Input.mousePosition += new Vector3(x * 15.63f, z * 18.04f);
		Engine.Frames(2);
		room.Buton_events(1);
		Engine.Run(1, 0.1f);
	}

	// a finger down on the room (the panel behind the buttons) and up again over the point
	static void Tap(Room_customizer room, Vector3 point)
	{
		room.Buton_events(-1);
		Input.mousePosition = Camera.main.WorldToScreenPoint(point);
		// The mouse goes down for one frame and up again, so the room sees a whole click at that
		// point.
		Input.SetMouseButton(0, true);
		Engine.Frames(1);
		Input.SetMouseButton(0, false);
		Engine.Frames(2);
	}

	// where the item stands in the room, to a tenth
	static Vector3 Local(Room_furniture item)
	{
		// For example, an offset of 0.79 becomes 7.9, rounds to 8 and returns 0.8, so float drift
		// doesn't break equality with the Vector3 literals.
		Vector3 v = (item.transform.position - Ui.temp_room.transform.position) * 10;
		return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) / 10;
	}

	[Fact]
	public void Furnishing_buys_an_item_where_it_is_dragged_and_saves_it()
	{
		City(1000);
		var room = Walk_in();
		room.EditMode();
		// Edit mode moves the camera to pos_camera, switches PlayerCamera off and hides the game
		// controls.
		Assert.Equal(room.pos_camera.position, Camera.main.transform.position);
		Assert.False(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.True(Camera.main.GetComponent<GameUI>().isHide_Controls);
		Assert.True(room.panel_editmode.gameObject.activeInHierarchy);
		// The money label's grandparent matches the edit panel's, so it sits in the edit UI.
		Assert.Equal(Ui.text_player_money.transform.parent.parent, room.panel_editmode.parent.parent);
		Assert.Equal("Bedroom", room.rooms[0].text_name_room.text);

		room.rooms[0].Button_event(1);
		Engine.Frames(3);
		Assert.True(room.rooms[0].panel_object.activeInHierarchy);
		Assert.True(room.rooms[0].flor.activeSelf);
		Assert.Equal("800$", Catalogue(room)[0].text_cost.text);
		var bed = Buy(room, 0);
		Catalogue(room)[2].Event_click(); // a tap on the vase while the bed is held is let go
		Engine.Frames(2);
		// While held, the item wears the room's tar_mat, and buttons_action[4] stays hidden for an
		// item not yet bought.
		Assert.Same(room.tar_mat, bed.meshRenderer.material);
		Assert.True(room.panel_butttons.gameObject.activeSelf);
		Assert.False(room.buttons_action[4].gameObject.activeSelf);

		Drag(room, bed, 3, 1);
		room.Buton_events(2);
		room.Buton_events(3);
		// 1000 less the bed's 800 leaves 200, and the save string begins with the drag's x 3 and z
		// 1.
		Assert.Equal(200, PlayerPrefs.GetInt("player_money"));
		Assert.Equal("0404", PlayerPrefs.GetString("id_complete_aim"));
		Assert.Equal(1, PlayerPrefs.GetInt("furniture_count_large"));
		Assert.Equal("3/1/0/Bed/800/Bed", PlayerPrefs.GetString("furn_lar0"));
		Assert.Equal(new Vector3(3, 0, 1), Local(bed));
		Assert.Equal("Bed", bed.meshRenderer.material.name);
		Assert.False(room.panel_butttons.gameObject.activeSelf);

		// A second bed costs 800 with only 200 left, so the click is refused with a message and
		// spawns nothing.
		Catalogue(room)[0].Event_click();
		Engine.Frames(2);
		Assert.Equal("Not enough money", Ui.text_player_money_add.text);
		Assert.Single(Object.FindObjectsOfType<Room_furniture>());

		// A second EditMode call leaves edit mode and gives back the camera and controls.
		room.EditMode();
		Engine.Frames(2);
		Assert.True(Camera.main.GetComponent<PlayerCamera>().enabled);
		Assert.False(Camera.main.GetComponent<GameUI>().isHide_Controls);
		Assert.False(room.panel_editmode.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Small_items_move_with_their_table_and_everything_reloads_where_it_stood()
	{
		City(2000);
		var room = Walk_in();
		Edit(room);
		var table = Buy(room, 1);
		room.Buton_events(3);
		var vase = Buy(room, 2);
		room.Buton_events(3);
		// The vase, bought at the centre where the table stands, is parented to the table 0.8 m
		// up.
		Assert.Same(table.transform, vase.transform.parent);
		Assert.Equal(new Vector3(0, 0.8f, 0), Local(vase));

		// Tapping a point on the table top selects the table, and buttons_action[4] shows because
		// the table is already bought.
		Tap(room, table.transform.position + new Vector3(0, 0.8f, 0.7f));
		Assert.True(room.buttons_action[4].gameObject.activeSelf);
		Drag(room, table, -2, 1);
		room.Buton_events(3);
		// Dragging the table by -2, 1 carries the vase to (-2, 0.8, 1), and the vase's save string
		// is rewritten with the new x and z.
		Assert.Equal(new Vector3(-2, 0.8f, 1), Local(vase));
		Assert.Equal("-2/1/3/Vase/50/Vase", PlayerPrefs.GetString("furn_lit0"));
		var bed = Buy(room, 0);
		Drag(room, bed, 3, 0);
		room.Buton_events(3);
		// 2000 - 300 - 50 - 800 = 850.
		Assert.Equal(850, PlayerPrefs.GetInt("player_money"));
		room.EditMode();

		var edit_ui = room.panel_editmode.parent;
		// Walking back in rebuilds everything from the saved strings, with the vase again parented
		// to the table.
		Walk_out(room);
		Assert.Empty(Object.FindObjectsOfType<Room_furniture>());
		Assert.False(edit_ui);
		room = Walk_in();
		Assert.Equal(new Vector3(3, 0, 0), Local(Item("Bed")));
		Assert.Equal(270, Mathf.Round(Item("Bed").transform.eulerAngles.y));
		Assert.Equal(new Vector3(-2, 0, 1), Local(Item("Table")));
		Assert.Equal(new Vector3(-2, 0.8f, 1), Local(Item("Vase")));
		Assert.Same(Item("Table").transform, Item("Vase").transform.parent);
		Assert.Equal("Table", Item("Table").meshRenderer.material.name);
		Assert.Equal(850, PlayerPrefs.GetInt("player_money"));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Two large items (the bed, and the table at -2, 1) and two small ones: a vase on that table
	/// and a vase alone at x 0, z 3.
	/// </summary>
	static readonly string[] furnished = { "furn_lar0=3/0/3/Bed/800/Bed", "furn_lar1=-2/1/3/Table/300/Table", "furn_lit0=-2/1/3/Vase/50/Vase", "furn_lit1=0/3/0/Vase/50/Vase" };

	[Fact]
	public void Selling_gives_back_a_fifth_and_what_stays_reloads_in_place()
	{
		City(100, furnished);
		var room = Walk_in();
		Edit(room);
		// The tap at z 3 picks the lone vase. Selling it with event 5 gives back a fifth of 50, so
		// 100 becomes 110, and the other vase stays furn_lit0.
		Tap(room, Ui.temp_room.transform.position + new Vector3(0, 0.2f, 3));
		Assert.True(room.buttons_action[4].gameObject.activeSelf);
		room.Buton_events(5);
		Engine.Frames(1);
		Assert.Equal(110, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("furniture_count_little"));
		Assert.Equal("-2/1/3/Vase/50/Vase", PlayerPrefs.GetString("furn_lit0"));
		room.EditMode();
		Walk_out(room);
		room = Walk_in();
		Assert.Equal(new Vector3(-2, 0.8f, 1), Local(Item("Vase")));
		Assert.Equal(270, Mathf.Round(Item("Vase").transform.eulerAngles.y));
		// The reloaded vase lists the table it stands on in set_objects.
		Assert.Same(Item("Table"), Item("Vase").set_objects.Single());

		// the table goes with the vase on it
		Edit(room);
		Tap(room, Item("Table").transform.position + new Vector3(0, 0.8f, 0.7f));
		room.Buton_events(5);
		Engine.Frames(1);
		// Selling the table sells its vase too: a fifth of 300 + 50 is 70, so 110 becomes 180, and
		// only the bed is left as furn_lar0.
		Assert.Equal(180, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("furniture_count_large"));
		Assert.Equal(0, PlayerPrefs.GetInt("furniture_count_little"));
		Assert.Equal("3/0/3/Bed/800/Bed", PlayerPrefs.GetString("furn_lar0"));
		Assert.Equal(new[] { "Bed(Clone)" }, Object.FindObjectsOfType<Room_furniture>().Select(f => f.name));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Cancel_and_leaving_edit_mode_put_a_bought_item_back_and_drop_a_new_one()
	{
		City(1000, furnished[0]);
		var room = Walk_in();
		var bed = Item("Bed");
		Edit(room);
		// Cancelling with event 4 after a drag puts the saved bed back at (3, 0, 0) with its own
		// material.
		Tap(room, bed.transform.position);
		Drag(room, bed, -3, 0);
		room.Buton_events(4);
		Assert.Equal(new Vector3(3, 0, 0), Local(bed));
		Assert.Equal("Bed", bed.meshRenderer.material.name);
		Assert.False(room.panel_butttons.gameObject.activeSelf);

		Tap(room, bed.transform.position);
		Drag(room, bed, -3, 0);
		// Leaving edit mode in the middle of a drag also puts the bed back rather than dropping it
		// where it was dragged.
		room.EditMode();
		Engine.Frames(1);
		Assert.True(bed);
		Assert.Equal(new Vector3(3, 0, 0), Local(bed));
		Assert.Equal("Bed", bed.meshRenderer.material.name);

		Edit(room);
		var table = Buy(room, 1);
		// An unbought item is destroyed on cancel or on leaving edit mode, and the money and count
		// stay unchanged.
		room.Buton_events(4);
		Engine.Frames(1);
		Assert.False(table);
		table = Buy(room, 1);
		room.EditMode();
		Engine.Frames(1);
		Assert.False(table);
		Assert.Equal(1000, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(1, PlayerPrefs.GetInt("furniture_count_large"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Leaving_edit_mode_while_the_camera_flies_to_a_room_stops_the_flight()
	{
		City(1000);
		var room = Walk_in();
		// Edit mode is switched off and on again while the camera is on its way to the bedroom
		// tab; after three frames the camera must rest at pos_camera.
		room.EditMode();
		room.rooms[0].Button_event(1);
		room.EditMode();
		room.EditMode();
		Engine.Frames(3);
		Assert.Equal(room.pos_camera.position, Camera.main.transform.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void An_item_is_not_set_over_other_furniture_into_a_wall_or_on_what_is_not_a_table()
	{
		City(2000, furnished[0]);
		var room = Walk_in();
		var old_bed = Item("Bed");
		Edit(room);
		Catalogue(room)[0].Event_click();
		Engine.Frames(2);
		var bed = Object.FindObjectsOfType<Room_furniture>().Single(f => f != old_bed);
		// Dragged 2 m onto the old bed, the new bed lights the old bed's ray_box_mesh and fades
		// the apply image to alpha 0.05.
		Drag(room, bed, 2, 0);
		Assert.True(old_bed.ray_box_mesh.enabled);
		Assert.Equal(0.05f, room.image_apply.color.a, 2);
		// Then it moves 6 m back to x -4, into the wall. The first limit marker shows, and apply
		// changes neither the money nor the buttons.
		Drag(room, bed, -6, 0);
		Assert.False(old_bed.ray_box_mesh.enabled);
		Assert.True(room.limites.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);
		room.Buton_events(3);
		Assert.Equal(2000, PlayerPrefs.GetInt("player_money"));
		Assert.True(room.panel_butttons.gameObject.activeSelf);
		room.Buton_events(4);

		var vase = Buy(room, 2);
		// At (3, 0) the vase would stand on the bed, which isn't a table, so apply is refused.
		// Moved 2 m along z onto the floor, it is placed for 50.
		Drag(room, vase, 3, 0);
		room.Buton_events(3);
		Assert.Equal(2000, PlayerPrefs.GetInt("player_money"));
		Drag(room, vase, 0, 2);
		room.Buton_events(3);
		Assert.Equal(1950, PlayerPrefs.GetInt("player_money"));
		Assert.Equal(new Vector3(3, 0, 2), Local(vase));
		Assert.Empty(old_bed.set_objects);
		Assert.Equal(1, PlayerPrefs.GetInt("furniture_count_large"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_editor_tool_builds_the_grid_the_gizmo_draws()
	{
		City(0);
		var room = Walk_in();
		// Generating twice still leaves one Gizmo_map_cells, so a rebuild replaces the grid. Its
		// 18 lines are drawn in gizmo_color.
		room.SendMessage("Generate_grid");
		room.SendMessage("Generate_grid");
		Assert.Single(room.GetComponentsInChildren<Gizmo_map_cells>());
		Gizmos.drawn.Clear();
		room.cell_parent.SendMessage("OnDrawGizmos");
		Assert.Equal(18, Gizmos.drawn.Count);
		Assert.Equal("Line " + new Vector3(-5, 0, -4) + " " + new Vector3(-5, 0, 4), Gizmos.drawn[0]);
		Assert.Equal("Line " + new Vector3(-5, 0, 3) + " " + new Vector3(5, 0, 3), Gizmos.drawn[17]);
		Assert.Equal(room.gizmo_color, Gizmos.color);
	}
}
