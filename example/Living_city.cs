/*
 * Builds the living city in code. Build registers prefab factories first, so that later Resources
 * loads such as the pedestrian's loot find them. It then places the respawn point, the streaming
 * map, a park, several people, a traffic car, a trailer behind the given car and the HUD target
 * tracker. Streaming and Park hand recorded placeholder objects to map_generator and object_placer
 * and then call their generation methods. Human is the shared base for every person; Passerby and
 * Pedestrian add movement on top of it. Row is a separate helper that Build does not call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The living city as its scene holds it: the blocks streamed around the player, the props, the people,
	// a traffic car, a trailer, the HUD's target tracker; and the prefabs they load.
	public static class Living_city
	{
		public static void Build(GameObject player, GameObject car, GameObject hud)
		{
			// Must run before Pedestrian, which loads Prefabs/Loot.
			Prefabs();
			Obj("RESPAWN").transform.position = new Vector3(25, 0, -25);
			Streaming(player.transform);
			Park(new Vector3(-30, 0, 40));
			Pedestrian(new Vector3(10, 0, -20), new Vector3(30, 0, -20), new Vector3(30, 0, -40));
			Passerby(new Vector3(-10, 0, -15), new Vector3(-20, 0, -15), new Vector3(-15, 0, -5));
			// This person has no movement component. The IK manager is set to play PhoneIdle at
			// start.
			var idle = Human("Girl_phone", new Vector3(5, 0, -8), Random_Human.Human_type.pedestrian, false);
			idle.GetComponent<IK_Manager_AI>().animation_play_in_start = "PhoneIdle";
			// A male of the friend type; Car_sit_AI is added on top of the base human.
			Human("Passenger", new Vector3(-3, 0, 4.5f), Random_Human.Human_type.friend, true).AddComponent<Car_sit_AI>();
			Traffic_car(new Vector3(40, 0, -60), new Vector3(60, 0, -20), new Vector3(80, 0, -60));
			Trailer(car);
			Tracker(hud);
		}

		// what the people and the streaming load through Resources (the shops hold the other caps and hats, the buildings the phones and coffee)
		static void Prefabs()
		{
			foreach (string n in new[] { "Cap_2", "Cap_3", "Hat_4", "Hat_5", "Sunglasses" })
				Resources.Register("Prefabs/Custimization/" + n, () => Obj(n));
			Resources.Register("Prefabs/Map_generator/Tree", () => { var tree = Obj("Tree"); tree.AddComponent<MeshRenderer>(); tree.AddComponent<BoxCollider>(); return tree; });
			Resources.Register("Prefabs/Map_generator/Street_light", () =>
			{
				var light = Obj("Street_light");
				light.AddComponent<BoxCollider>().size = new Vector3(0.3f, 6, 0.3f);
				var bend = light.AddComponent<Deformation>();
				bend.type = Deformation.Deformation_type.Street_light;
				// The bending uses a SkinnedMeshRenderer added to the street light itself.
				bend.deform_skin = light.AddComponent<SkinnedMeshRenderer>();
				return light;
			});
			Resources.Register("Prefabs/Loot", () => { var loot = Obj("Loot"); loot.AddComponent<BoxCollider>().isTrigger = true; return loot; });
		}

		// the trees and street lights of the city blocks, recorded per cell by the editor tools
		public static map_generator Streaming(Transform target)
		{
			var map = Obj("Map_generator").AddComponent<map_generator>();
			// An 8×8 grid of 50×50 cells covers 400×400, and its 64 cells match the 64 sources
			// added below.
			map.cell_count = new Vector2(8, 8);
			map.cell_size = new Vector2(50, 50);
			map.min_gen_heigh = -5;
			map.max_gen_heigh = 30;
			// A position far below the ground.
			map.unused_position = new Vector3(0, -500, 0);
			map.pre_target = target;
			map.map_cell_obj = new List<map_generator.Temp_map_cell_obj>
			{
				Placed(map, "Tree", new Vector3(10, 0, 10), new Vector3(60, 0, 20), new Vector3(10, 0, 70), new Vector3(60, 0, 60), new Vector3(110, 0, 10), new Vector3(170, 0, 170)),
				Placed(map, "Street_light", new Vector3(20, 0, 5), new Vector3(180, 0, 160)),
			};
			map.map_source = new List<map_generator.Temp_map_sell_source>();
			// 64 = 8 × 8, one source per cell. Changing cell_count means changing this count too.
			for (int i = 0; i < 64; i++) map.map_source.Add(new map_generator.Temp_map_sell_source());
			// SendMessage calls Generate_grid by name, which reaches it even if it is not public.
			// It runs before Generate_sources.
			map.SendMessage("Generate_grid");
			map.Generate_sources();
			return map;
		}

		static map_generator.Temp_map_cell_obj Placed(map_generator map, string name, params Vector3[] places)
		{
			// All the placed copies share the name and hang under one Father_ object, which is
			// what the cell entry records.
			var father = Obj("Father_" + name, map.gameObject);
			foreach (Vector3 p in places) Obj(name, father).transform.position = p;
			return new map_generator.Temp_map_cell_obj { target_name = name, father_target_objects = father };
		}

		// a park: benches and a kiosk with their places recorded by object_placer's editor tool, a bin, a cone
		public static object_placer Park(Vector3 position)
		{
			var park = Obj("Park");
			park.transform.position = position;
			var placer = park.AddComponent<object_placer>();
			// Three benches and two kiosks as recorded places, read by Generate_positions on the
			// next line.
			placer.obj_place = new List<object_placer.Object_place> { Places(park, "Bench", 3), Places(park, "Kiosk", 2) };
			placer.Generate_positions();
			var bin = Obj("Trash_can", park).AddComponent<Custom_placer>();
			// The bin's two possible places; the second is turned 90° about y.
			bin.random_places = new[] { new custom_place { position = new Vector3(2, 0, 0) }, new custom_place { position = new Vector3(-2, 0, 6), rotation = new Vector3(0, 90, 0) } };
			var cone = Obj("Cone", park);
			cone.transform.localPosition = new Vector3(0, 0, -3);
			cone.AddComponent<BoxCollider>().isTrigger = true;
			// The cone's unused position is far below the ground.
			cone.AddComponent<Dynamic_obj>().unused_pos = new Vector3(0, -500, 0);
			return placer;
		}

		static object_placer.Object_place Places(GameObject park, string name, int count)
		{
			var place = new object_placer.Object_place { name = name, temp_obj = new Transform[count] };
			for (int i = 0; i < count; i++)
			{
				place.temp_obj[i] = Obj(name, park).transform;
				// Copies are spread 4 apart on x, with z taken from the name's length: "Bench" and
				// "Kiosk" both give 5. Each is turned 45° more than the one before, so the benches
				// face 0°, 45° and 90°.
				place.temp_obj[i].localPosition = new Vector3(i * 4, 0, name.Length);
				place.temp_obj[i].localRotation = Quaternion.Euler(0, i * 45, 0);
			}
			return place;
		}

		// a person: body and looks, animator, the hands and head the IK reads
		public static GameObject Human(string name, Vector3 position, Random_Human.Human_type type, bool male)
		{
			var human = Obj(name);
			human.transform.position = position;
			human.AddComponent<Animator>();
			human.AddComponent<Rigidbody>();
			human.AddComponent<CapsuleCollider>();
			var looks = human.AddComponent<Random_Human>();
			looks.type = type;
			looks.isMale = male;
			looks.isRand_Headdress = true;
			looks.isRand_Sunglasses = true;
			looks.pos_Head = Obj("Head", human).transform;
			looks.pos_Head.localPosition = new Vector3(0, 1.7f, 0);
			looks.skin = Obj("Body", human).AddComponent<SkinnedMeshRenderer>();
			// Key indices run from 0 to 16 with no overlap: faces 0–4, hair 5–9, and one each for
			// the seven body keys.
			looks.id_face_keys = new[] { 0, 1, 2, 3, 4 };
			looks.id_hair_keys = new[] { 5, 6, 7, 8, 9 };
			looks.id_fat = 10; looks.id_fat_uper = 11; looks.id_thin = 12; looks.id_muscles = 13; looks.id_clock = 14; looks.id_tits = 15; looks.id_hand = 16;
			var ik = human.AddComponent<IK_Manager_AI>();
			ik.pick_Up_Point = Obj("Pick_up_point", human);
			ik.pick_Up_Point.transform.localPosition = new Vector3(0, 1.1f, 0.4f);
			// The pick-up point's collider starts disabled.
			ik.pick_Up_Point.AddComponent<CapsuleCollider>().enabled = false;
			ik.base_IK.pos_right_hand = Obj("Hand_R", human).transform;
			// The right hand point sits at (0.3, 1, 0.2) in the body's local space.
			ik.base_IK.pos_right_hand.localPosition = new Vector3(0.3f, 1, 0.2f);
			return human;
		}

		// a passer-by patrolling its points at random, its head following what it sees
		public static Simple_Movement_AI Passerby(params Vector3[] points)
		{
			// The person starts at points[0], so calling this with no points throws
			// IndexOutOfRangeException.
			var human = Human("Passerby", points[0], Random_Human.Human_type.pedestrian, true);
			human.AddComponent<Head_track>();
			var walk = human.AddComponent<Simple_Movement_AI>();
			walk.isPatrol = true;
			walk.isRandom_patrol = true;
			walk.patrol_point = new Transform[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				// The patrol points are created with no parent, so they stay put as the walker
				// moves.
				walk.patrol_point[i] = Obj("Patrol_point_" + i).transform;
				walk.patrol_point[i].position = points[i];
				// Each point turns 120° more than the one before: 0°, 120° and 240° for three
				// points.
				walk.patrol_point[i].rotation = Quaternion.Euler(0, 120 * i, 0);
			}
			return walk;
		}

		// a pedestrian walking its waypoints by the traffic AI; far away it shows its billboard
		public static PedestrianController Pedestrian(params Vector3[] waypoints)
		{
			var human = Human("Pedestrian", waypoints[0], Random_Human.Human_type.pedestrian, true);
			var nav = human.AddComponent<TSNavigation>();
			nav.waypoints = System.Array.ConvertAll(waypoints, p => new TSNavigation.Waypoint { point = p });
			// The person starts at waypoints[0], so index 1 is the next point.
			nav.currentWaypoint = 1;
			human.AddComponent<TSTrafficAI>();
			var walker = human.AddComponent<PedestrianController>();
			walker.loot = Resources.Load<GameObject>("Prefabs/Loot");
			walker.damage_sound = human.AddComponent<AudioSource>();
			walker.clip_damage = Resources.Load<AudioClip>("Sounds/damage");
			walker.clip_dead = Resources.Load<AudioClip>("Sounds/dead");
			var lod = Obj("Lod", human);
			lod.AddComponent<SpriteRenderer>();
			var billboard = lod.AddComponent<Look_at>();
			// The billboard starts disabled; Pedestrian_loder holds it together with the animator.
			billboard.enabled = false;
			var loder = lod.AddComponent<Pedestrian_loder>();
			loder.anim = human.GetComponent<Animator>();
			loder.scr_Look_at = billboard;
			return walker;
		}

		// a traffic car driven by iTS round its waypoints; its body dents
		public static CarControl Traffic_car(params Vector3[] waypoints)
		{
			// A null parent leaves the car at the scene root.
			var car = Obj("Traffic_car", null, "Vehicle");
			car.transform.position = waypoints[0];
			car.AddComponent<Rigidbody>();
			car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
			var nav = car.AddComponent<TSNavigation>();
			nav.waypoints = System.Array.ConvertAll(waypoints, p => new TSNavigation.Waypoint { point = p });
			nav.currentWaypoint = 1;
			car.AddComponent<TSTrafficAI>();
			var control = car.AddComponent<CarControl>();
			control.Wheel_coll = new WheelCollider[4];
			string[] wheels = { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" };
			for (int i = 0; i < 4; i++)
			{
				control.Wheel_coll[i] = Obj(wheels[i], car).AddComponent<WheelCollider>();
				// Even i is the left side (x -0.8) and i < 2 is the front (z 1.4): i=0 FL at
				// (-0.8, 0, 1.4) and i=3 RR at (0.8, 0, -1.4).
				control.Wheel_coll[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.4f : -1.4f);
			}
			// Only the two front wheel meshes are assigned.
			control.Wheel_Mesh = new[] { Obj("Mesh_FL", car).transform, Obj("Mesh_FR", car).transform };
			control.COM = Obj("COM", car).transform;
			control.COM.localPosition = new Vector3(0, -0.3f, 0.2f);
			control.engine_audio = car.AddComponent<AudioSource>();
			var dents = car.AddComponent<Deformation>();
			dents.deform_skin = Obj("Body", car).AddComponent<SkinnedMeshRenderer>();
			dents.deformation_value = 25;
			return control;
		}

		// a trailer parked behind the car, hitched by the car's connector
		public static Trailer Trailer(GameObject car)
		{
			// The trigger box on the car that the trailer hitches to.
			var connector = Obj("Trailer_connector", car);
			connector.transform.localPosition = new Vector3(0, 0.3f, -2.5f);
			connector.AddComponent<BoxCollider>().isTrigger = true;
			var trailer = Obj("Trailer");
			// The trailer is placed 6 behind the car in world z. For an unrotated car, the hitch
			// ends up 0.5 behind the connector.
			trailer.transform.position = car.transform.position + new Vector3(0, 0, -6);
			trailer.AddComponent<Rigidbody>();
			var hitch = Obj("Hitch", trailer);
			hitch.transform.localPosition = new Vector3(0, 0.3f, 3);
			hitch.AddComponent<BoxCollider>().isTrigger = true;
			// The Trailer component lives on the hitch, not on the trailer root.
			var scr = hitch.AddComponent<Trailer>();
			scr.support = new Collider[] { Obj("Support_L", trailer).AddComponent<BoxCollider>(), Obj("Support_R", trailer).AddComponent<BoxCollider>() };
			scr.wheelColliders = new[] { Obj("Wheel_L", trailer).AddComponent<WheelCollider>(), Obj("Wheel_R", trailer).AddComponent<WheelCollider>() };
			return scr;
		}

		// the HUD's tracker: an indicator over the target on the screen, its distance under it
		public static Target_track Tracker(GameObject hud)
		{
			var tracker = Ui("Target_tracker", hud).AddComponent<Target_track>();
			// offset_y is set to 40.
			tracker.offset_y = 40;
			var indicator = Ui("Indicator", tracker.gameObject);
			tracker.indicator_target = indicator.transform;
			tracker.image_target = Add<Image>("Image_target", indicator);
			// A Debugger component is added to the target image.
			tracker.image_target.gameObject.AddComponent<Debugger>();
			tracker.text_distance = Text("Text_distance", indicator);
			return tracker;
		}

		// a scrolled row of items, sized to the shown ones
		public static RectTransform Row(GameObject parent, int items)
		{
			var content = Ui("Content", parent, false);
			var grid = content.AddComponent<GridLayoutGroup>();
			// Each item takes a 200×200 cell, with 20 between cells and 30 of left padding. Along
			// one row, items start at x 30, 250, 470 and so on.
			grid.cellSize = new Vector2(200, 200);
			grid.spacing = new Vector2(20, 0);
			grid.padding.left = 30;
			content.AddComponent<Recalc_length_content>();
			for (int i = 0; i < items; i++) Ui("Item_" + i, content);
			// GridLayoutGroup requires a RectTransform, so the content object has one to return.
			return content.GetComponent<RectTransform>();
		}
	}
}
