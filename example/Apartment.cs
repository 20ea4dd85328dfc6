/*
 * Builds the player's Home room and the furniture it can hold. Register ties one builder to
 * Prefabs/Rooms/Home that passes Buildings.Home through Furnish, and one builder per catalogue row
 * under Prefabs/Room_customization/. Furnish fills a Room_customizer with a floor collider, four
 * hidden walls, camera points, a 10 by 8 grid, layer masks, sounds and the edit panel. It then
 * adds one bedroom whose catalogue entries come from the same rows. Furnish needs the room as
 * Buildings.Home makes it: a WarpPoint child with its Warp_Room, and the Sleep_home that Bed adds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The apartment's contents (the Home room behind the city's Warp_Home): the bedroom furnished by Room_customizer,
	// the edit panel with the room tab and the catalogue, and the furniture under Prefabs/Room_customization/.
	public static class Apartment
	{
		// layers the scene gives: furniture tops (13), small items (14), the floor (20), footprints and walls (21)
		const int layer_furniture = 13, layer_small = 14, layer_floor = 20, layer_footprint = 21;
		/// <summary>
		/// Each row feeds both a furniture prefab (name, type, collider size) and a bedroom
		/// catalogue entry (name, cost). The name is also the tail of the prefab path and of the
		/// material path.
		/// </summary>
		public static readonly (string name, Room_furniture.Type_apartment type, int cost, Vector3 size)[] catalogue =
		{
			("Bed", Room_furniture.Type_apartment.apartment, 800, new Vector3(2, 0.6f, 3)),
			("Table", Room_furniture.Type_apartment.apartment_set, 300, new Vector3(2, 0.8f, 1)),
			("Vase", Room_furniture.Type_apartment.Set_obj, 50, new Vector3(0.4f, 0.4f, 0.4f)),
		};

		public static void Register()
		{
			Resources.Register("Prefabs/Rooms/Home", () => Furnish(Buildings.Home()));
			// Since C# 5 each foreach pass has its own item, so every lambda builds its own row's
			// piece rather than the last row's.
			foreach (var item in catalogue) Resources.Register("Prefabs/Room_customization/" + item.name, () => Furniture(item.name, item.type, item.size));
		}

		public static GameObject Furnish(GameObject room)
		{
			var customizer = room.AddComponent<Room_customizer>();
			// Find returns null when the room has no WarpPoint child, and calling GetComponent on
			// that null then throws.
			customizer.scr_Warp_Room = room.transform.Find("WarpPoint").GetComponent<Warp_Room>();
			var floor = Obj("Place_flor", room);
			floor.layer = layer_floor;
			var floor_box = floor.AddComponent<BoxCollider>();
			// The 10 by 0.1 by 8 box centred at y -0.05 puts its top face at y 0, over x -5..5 and
			// z -4..4. The grid and the camera bounds below use the same area.
			floor_box.size = new Vector3(10, 0.1f, 8);
			floor_box.center = new Vector3(0, -0.05f, 0);
			customizer.limites = Obj("Limites", room);
			customizer.limites.SetActive(false);
			// Walls 0 and 1 (1 by 1 by 10 at x ±5.5) and walls 2 and 3 (12 by 1 by 1 at z ±4.5)
			// line the outside of the floor's edges. Their footprint layer puts them in the
			// large-furniture mask, and Limites starts inactive.
			for (int i = 0; i < 4; i++)
			{
				var wall = Obj("Wall_" + i, customizer.limites);
				wall.layer = layer_footprint;
				wall.transform.localPosition = i < 2 ? new Vector3(i == 0 ? -5.5f : 5.5f, 0.5f, 0) : new Vector3(0, 0.5f, i == 2 ? -4.5f : 4.5f);
				wall.AddComponent<BoxCollider>().size = i < 2 ? new Vector3(1, 1, 10) : new Vector3(12, 1, 1);
				wall.AddComponent<MeshRenderer>().enabled = false;
			}

			// the top view and the grid
			customizer.pos_camera = Obj("Pos_camera", room).transform;
			customizer.pos_camera.localPosition = new Vector3(0, 10.5f, -6);
			customizer.pos_camera.localRotation = Quaternion.Euler(60, 0, 0);
			customizer.camera_point_tr = Obj("Camera_point", room).transform;
			customizer.cam_min = Obj("Cam_min", room).transform;
			customizer.cam_min.localPosition = new Vector3(-5, 0, -4);
			customizer.cam_max = Obj("Cam_max", room).transform;
			customizer.cam_max.localPosition = new Vector3(5, 0, 4);
			// Ten by eight cells of 1 by 1, starting at offset (-5, 0, -4), end at x 5 and z 4,
			// matching cam_min and cam_max.
			customizer.cell_count = new Vector2(10, 8);
			customizer.cell_size = new Vector2(1, 1);
			customizer.offset = new Vector3(-5, 0, -4);
			// Masks are one bit per layer: floor and footprint give 1<<20 | 1<<21 = 3145728. The
			// small-item layer is left out of this mask, and the footprint layer is left out of
			// the set-object mask.
			customizer.layer_mask_big_appartments = 1 << layer_floor | 1 << layer_footprint;
			customizer.layer_mask_set_obj = 1 << layer_floor | 1 << layer_furniture;
			customizer.layer_mask_selection = 1 << layer_furniture | 1 << layer_small;
			customizer.tar_mat = Resources.Load<Material>("Materials/Furniture_preview");
			customizer.aSource = room.AddComponent<AudioSource>();
			// Index order is rotate, cancel, set.
			customizer.clips = new[] { Resources.Load<AudioClip>("Sounds/furniture_rotate"), Resources.Load<AudioClip>("Sounds/furniture_cancel"), Resources.Load<AudioClip>("Sounds/furniture_set") };

			// the edit panel: Start moves it into the HUD
			var edit_ui = Ui("Room_edit_UI", room, false);
			// Sleep_home comes from Buildings.Bed, so a room built without it makes this line
			// throw. The edit button is moved under the edit UI and keeps its local layout.
			room.GetComponent<Sleep_home>().button_edit.transform.SetParent(edit_ui.transform, false);
			var panel = Ui("Panel_editmode", edit_ui, false);
			customizer.panel_editmode = panel.transform;
			var buttons = Ui("Panel_buttons", panel, false);
			customizer.panel_butttons = buttons.transform;
			customizer.buttons_action = new Transform[5];
			string[] actions = { "Button_move", "Button_rotate", "Button_apply", "Button_cancel", "Button_sell" };
			// The two arrays line up, so buttons_action[2] is Button_apply, which is why the apply
			// image goes on index 2.
			for (int i = 0; i < actions.Length; i++) customizer.buttons_action[i] = Add<Button>(actions[i], buttons).transform;
			customizer.image_apply = customizer.buttons_action[2].gameObject.AddComponent<Image>();

			// the bedroom, its tab and its catalogue
			var bedroom = Obj("Bedroom", room).AddComponent<Room_Sources>();
			bedroom.key_localization = "Bedroom";
			bedroom.type_room = Type_apartment_room.bedroom;
			bedroom.flor = Obj("Flor", bedroom.gameObject);
			bedroom.flor.SetActive(false);
			bedroom.instance_place = Obj("Instance_place", bedroom.gameObject).transform;
			bedroom.camera_rot_place = Obj("Camera_rot_place", bedroom.gameObject).transform;
			var tab = Add<Button>("Tab_Bedroom", panel).gameObject;
			bedroom.icon_room = tab.AddComponent<Image>();
			bedroom.sprite_room = Resources.Load<Sprite>("Sprites/room_bedroom");
			bedroom.text_name_room = Text("Text_name_room", tab);
			// Every entry below is a child of this inactive panel; entry.path keeps only the
			// catalogue name, not the full prefab path.
			bedroom.panel_object = Ui("Panel_objects_Bedroom", panel, false);
			foreach (var item in catalogue)
			{
				var entry = Add<Room_customizer_UI>("Item_" + item.name, bedroom.panel_object);
				entry.gameObject.AddComponent<Button>();
				entry.path = item.name;
				entry.cost = item.cost;
				entry.text_cost = Text("Text_cost", entry.gameObject);
			}
			customizer.rooms = new[] { bedroom };
			customizer.l_room_furniture_large = new List<Room_furniture>();
			customizer.l_room_furniture_little = new List<Room_furniture>();
			return room;
		}

		/// <summary>
		/// Lays a piece out from its root's origin. The collider is lifted by half its height so
		/// its base sits at y 0; for the Bed (2, 0.6, 3) the centre is y 0.3. Ray_box is a
		/// 0.1-thick slab of the piece's width and depth spanning y 0 to 0.1, with its renderer
		/// off.
		/// </summary>
		static GameObject Furniture(string name, Room_furniture.Type_apartment type, Vector3 size)
		{
			var root = Obj(name);
			var furniture = root.AddComponent<Room_furniture>();
			furniture.type = type;
			furniture.type_room = Type_apartment_room.bedroom;
			furniture.father = root.transform;
			furniture.meshRenderer = Obj("Mesh", root).AddComponent<MeshRenderer>();
			furniture.meshRenderer.material = Resources.Load<Material>("Prefabs/Room_customization/Materials/" + name);
			var body = Obj("Collider", root);
			// Set_obj rows land on the small-item layer and the others on the furniture layer;
			// both are in layer_mask_selection.
			body.layer = type == Room_furniture.Type_apartment.Set_obj ? layer_small : layer_furniture;
			furniture.box_collider = body.AddComponent<BoxCollider>();
			furniture.box_collider.size = size;
			furniture.box_collider.center = new Vector3(0, size.y / 2, 0);
			var footprint = Obj("Ray_box", root);
			footprint.transform.localPosition = new Vector3(0, 0.05f, 0);
			footprint.transform.localScale = new Vector3(size.x, 0.1f, size.z);
			furniture.ray_box_mesh = footprint.AddComponent<MeshRenderer>();
			furniture.ray_box_mesh.enabled = false;
			// Only pieces that are not Set_obj get a footprint collider on layer 21, so a small
			// item's footprint never enters the floor-and-footprint mask.
			if (type != Room_furniture.Type_apartment.Set_obj)
			{
				footprint.layer = layer_footprint;
				footprint.AddComponent<BoxCollider>();
			}
			furniture.set_objects = new List<Room_furniture>();
			return root;
		}
	}
}
