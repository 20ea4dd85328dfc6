/*
 * Builds the building job's site and the prefabs its missions and the camera's pool load. Build
 * first registers the four mission builders. It then lays out one root holding Build_info: three
 * building elements, a concrete mixer, a generator, seven stocks, a barrow, two workers, the
 * mission pointer and the Builder_room entrance. Pool_entries registers each pooled type and loads
 * it straight back. Every position comes from At, an offset from the shared site point. Small
 * helpers turn a name and a position into a collider on layer 12, a carried object, a stock or a
 * machine, and the site and the mission prefabs reuse them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The builder job: the building site in the city (Build_info with its building, concrete mixer, generator, stocks,
	// workers, mission pointer and entrance), the mission prefabs Prefabs/Building/Missions/Builder_LvL_1_1 … 1_4 and
	// what the camera's pool lends the job. The site's root stands at the origin: a mission prefab holds world positions.
	public static class Builder_job
	{
		/// <summary>
		/// Every object made through Solid goes on this layer, including stocks, machines, carried
		/// objects and the barrow.
		/// </summary>
		public const int layer_pick = 12;
		public static readonly Vector3 site = new Vector3(-80, 0, 70);
		public static readonly string[] missions = { "Builder_LvL_1_1", "Builder_LvL_1_2", "Builder_LvL_1_3", "Builder_LvL_1_4" };
		/// <summary>
		/// Nine types. Build_info's stocks, the trailer loads and the workers hand these out as
		/// pooled copies.
		/// </summary>
		static readonly Type_pick_Obj[] pooled = { Type_pick_Obj.ConstructionBox, Type_pick_Obj.Generator, Type_pick_Obj.Cement, Type_pick_Obj.Sand,
			Type_pick_Obj.Stone, Type_pick_Obj.Water, Type_pick_Obj.Canister, Type_pick_Obj.Wood, Type_pick_Obj.Garbage };

		/// <summary>
		/// At(-4, 10) gives (-84, 0, 80). Results are world positions, and they also serve as local
		/// ones under parents that stand at the origin.
		/// </summary>
		public static Vector3 At(float x, float z) => site + new Vector3(x, 0, z);

		public static Build_info Build(GameObject player)
		{
			Resources.Register("Prefabs/Building/Missions/" + missions[0], Mission_1);
			Resources.Register("Prefabs/Building/Missions/" + missions[1], Mission_2);
			Resources.Register("Prefabs/Building/Missions/" + missions[2], Mission_3);
			// The fourth mission gets only its component, with no briefing, stocks or money set
			// here.
			Resources.Register("Prefabs/Building/Missions/" + missions[3], () => { var go = Obj(missions[3]); go.AddComponent<Builder_LvL_1_4>(); return go; });
			var root = Obj("Building_site");
			var info = root.AddComponent<Build_info>();
			info.Mission_names = missions;
			info.player = player;
			info.message_manager.key_localize_message_text = new[] { "builder_time", "builder_done", "builder_demands" };
			// One empty message source per key, so both arrays have length 3.
			info.message_manager.message_sources = Enumerable.Range(0, 3).Select(i => new Mission_Message.Message_source()).ToArray();

			// the building: three elements of two work forms each
			var home = Obj("Build_Home", root).AddComponent<Build_Home>();
			// Elements sit 4 apart at At(-4, 10), At(0, 10) and At(4, 10), i.e. world x -84, -80
			// and -76 at z 80.
			home.scr_Build_Element = Enumerable.Range(0, 3).Select(i => Element(home.gameObject, At(-4 + 4 * i, 10))).ToArray();
			info.scr_Build_Home = home;

			// the machines and the stocks, in a row the player walks along
			var mixer = Mixer(root, At(6, 0));
			info.concrete_Mixers = new[] { mixer };
			var generator = Generator("Generator", root, At(12, 0));
			// Portable tagged it Pick_up; the site's generator drops that tag, while the pool's
			// copy keeps it.
			generator.tag = "Untagged";
			generator.scr_concrete_mixer = mixer;
			// The plant place shares the generator's spot, with a 1.5 cube collider.
			generator.plant_place = Solid("Generator_place", root, At(12, 0), "Plant_Place", 1.5f);
			generator.plant_place.AddComponent<MeshRenderer>().material = Resources.Load<Material>("Materials/plant");
			var place = generator.plant_place.AddComponent<Plant_place>();
			place.isOpacity = true;
			place.speed = 0.02f;
			info.generators = new[] { generator };
			// The stocks run along z -6 from x -12 in steps of 3. The first five show a counter
			// and have 12 or 8 hidden slots.
			info.stocks.cement = new[] { Stock("Cement", root, At(-12, -6), Type_pick_Obj.Cement, 12, true) };
			info.stocks.sand = new[] { Stock("Sand", root, At(-9, -6), Type_pick_Obj.Sand, 12, true) };
			info.stocks.stone = new[] { Stock("Stone", root, At(-6, -6), Type_pick_Obj.Stone, 12, true) };
			info.stocks.wood = new[] { Stock("Wood", root, At(-3, -6), Type_pick_Obj.Wood, 8, true) };
			info.stocks.canisters = new[] { Stock("Canisters", root, At(0, -6), Type_pick_Obj.Canister, 8, true) };
			info.stocks.water = new[] { Stock("Water", root, At(3, -6), Type_pick_Obj.Water, 0) };
			// Water has no slots yet starts with a count of 1, set after Stock returns.
			info.stocks.water[0].Count = 1;
			info.stocks.garbage_container = new[] { Stock("Garbage_container", root, At(6, -6), Type_pick_Obj.Garbage, 0) };

			// a barrow the player pulls by its handles
			var barrow = Solid("Barrow", root, At(9, -6), "Pick_up");
			barrow.AddComponent<Rigidbody>();
			var pull = barrow.AddComponent<Pull_up_object>();
			pull.turn_m_speed_pull = 90;
			pull.turn_s_speed_pull = 45;
			barrow.AddComponent<AimPoser>().poses = new[] { new AimPoser.Pose { id_pose = 0, direction = Vector3.back }, new AimPoser.Pose { id_pose = 1, direction = Vector3.forward } };
			// Handles at z -1.2 and 1.2 under the barrow; the rear one faces yaw 0 and the front
			// one yaw 180, each with its own pair of hand points.
			pull.pos_directional_sources = new[] { -1.2f, 1.2f }.Select(z => new Pull_up_object.Pos_directional_source
			{
				pos_direction = Buildings.Point(barrow, "Handles", new Vector3(0, 0, z), z < 0 ? 0 : 180),
				hand_pos = new[] { Obj("Hand_L", barrow).transform, Obj("Hand_R", barrow).transform },
			}).ToArray();

			// workers carrying between their trigger points
			var workers = Obj("Builder_AI", root).AddComponent<Builder_AI>();
			// Worker 0 carries cement from the cement stock to the mixer's Obj_stock, and worker 1
			// carries canisters to the generator's. Both Obj_stocks were added by Mixer and
			// Generator above.
			workers.AI = new[] { Worker(workers, 0, Type_pick_Obj.Cement, info.stocks.cement[0], mixer.GetComponent<Obj_stock>()),
				Worker(workers, 1, Type_pick_Obj.Canister, info.stocks.canisters[0], generator.GetComponent<Obj_stock>()) };
			// Worker sets up both points inactive; only worker 1 gets its take point switched on
			// and made its target here.
			workers.AI[1].move_points[0].SetActive(true);
			workers.AI[1].scr_AICharacterControl.target = workers.AI[1].move_points[0].transform;

			// Entering with the Player tag sends Take_Messages("Start_mission") to the root.
			// Because the root sits at the origin, At's value works as the marker's local
			// position.
			info.mission_pointer = Buildings.Marker("Mission_pointer", root, At(0, -12), "Player", root, "Take_Messages", "Start_mission").transform;
			var warp = Obj("Warp_Builder_room", root);
			warp.transform.position = At(-6, -12);
			warp.AddComponent<BoxCollider>().isTrigger = true;
			// Walking into the trigger enters Builder_room, whose prefab is a bare room with just
			// its WarpPoint.
			info.scr_Warp_Room = Buildings.Entrance(City_scene.Radar(warp, 3), "Builder_room", () => Buildings.Room("Builder_room"));
			info.scr_Warp_Room.player = player;
			return info;
		}

		/// <summary>The camera's pool entries of what the job's stocks hand out (a work form comes off as a board).</summary>
		public static main_pool[] Pool_entries() => pooled.Select(type =>
		{
			string path = "Prefabs/Building/" + type;
			// Registration comes before the Load on the next lines, so the load finds this
			// builder. The Generator type gets a full unparented generator at the origin, while
			// every other type gets a plain Portable.
			Resources.Register(path, () => type == Type_pick_Obj.Generator ? Generator(type.ToString(), null, Vector3.zero).gameObject : Portable(type.ToString(), type));
			// The Wood entry also answers to WorkForm.
			string[] names = type == Type_pick_Obj.Wood ? new[] { "Wood", "WorkForm" } : new[] { type.ToString() };
			// Each entry keeps two copies; ToArray runs the lazy Select, so all registrations
			// happen inside this call.
			return new main_pool { inspector_name = type.ToString(), names = names, prefab = Resources.Load<GameObject>(path), count_in_pool = 2 };
		}).ToArray();

		/// <summary>A thing the player carries: its collider on the pick-up layer, the hands' goals, buckets or a garbage bag.</summary>
		public static GameObject Portable(string name, Type_pick_Obj type, GameObject parent = null)
		{
			// A 0.6 cube on the pick-up layer; parent may be null for pool prefabs.
			var go = Solid(name, parent, Vector3.zero, "Pick_up", 0.6f);
			go.AddComponent<Rigidbody>();
			var pick = go.AddComponent<Pick_up_object>();
			pick.type = type;
			pick.position = new Vector3(0, 1, 0.5f);
			// Concrete and Water get two buckets at x 0.3 and -0.3 (i = 0 then 1), and their carry
			// position moves to (0.3, 0.8, 0.3).
			if (type == Type_pick_Obj.Concrete || type == Type_pick_Obj.Water)
			{
				for (int i = 0; i < 2; i++) Obj("Bucket_" + i, go).transform.localPosition = new Vector3(0.3f - 0.6f * i, 0, 0);
				pick.position = new Vector3(0.3f, 0.8f, 0.3f);
			}
			if (type == Type_pick_Obj.Garbage)
			{
				pick.garbage = Obj("Garbage", go);
				pick.garbage_pack = Obj("Garbage_pack", go);
			}
			// Hand goals are empty children found by name.
			Obj("IK_GOAL_LH", go);
			Obj("IK_GOAL_RH", go);
			pick.aSource = go.AddComponent<AudioSource>();
			pick.aClip_Pick_Up = Resources.Load<AudioClip>("Sounds/pick_up");
			return go;
		}

		static GameObject Solid(string name, GameObject parent, Vector3 position, string tag = null, float size = 1)
		{
			var go = Obj(name, parent, tag);
			// Obj parents without keeping world position; this line then sets the world position,
			// so the argument is a world point whatever the parent is.
			go.transform.position = position;
			go.layer = layer_pick;
			go.AddComponent<BoxCollider>().size = Vector3.one * size;
			return go;
		}

		static AudioClip[] Clips(params string[] names) => names.Select(n => Resources.Load<AudioClip>("Sounds/" + n)).ToArray();

		// a world-space panel over a thing: the box, its panel, the text or image in it
		static GameObject Panel(GameObject box, string name, bool active = false) => Ui("Panel_" + name, box, active);

		/// <summary>
		/// Slots are hidden child transforms named by index; Cement with 12 slots gets Cement_0 to
		/// Cement_11.
		/// </summary>
		static Obj_stock Stock(string name, GameObject parent, Vector3 position, Type_pick_Obj type, int slots, bool counter = false)
		{
			var stock = Solid(name, parent, position, "Stock", 1.5f).AddComponent<Obj_stock>();
			stock.type = type;
			stock.Stock_obj = Enumerable.Range(0, slots).Select(i => { var item = Obj(name + "_" + i, stock.gameObject); item.SetActive(false); return item.transform; }).ToArray();
			if (!counter) return stock;
			stock.name_text_count = "Count: ";
			// The counter text sits in an active panel inside its own box, so the text's parent's
			// parent is the box. Stocks without a counter return before this.
			stock.text_count = Text("text_count", Panel(Ui(name + "_info", stock.gameObject), "count", true));
			return stock;
		}

		// a truck or trailer: one stock handing out its loads in order
		static Obj_stock Load(string name, GameObject parent, Vector3 position, params (Type_pick_Obj type, int count)[] loads)
		{
			// The combined type and the stock-wide flag stay fixed. Each load becomes one
			// collection whose objects are children left active, unlike Stock's slots.
			var stock = Solid(name, parent, position, "Stock", 2).AddComponent<Obj_stock>();
			stock.type = Type_pick_Obj.Cement_Sand_Stone_Canister_Wood;
			stock.isPickable = false;
			stock.collection = loads.Select(l => new Obj_stock.Obj_collection
			{
				name = l.type.ToString(), type = l.type, isPickable = false,
				obj = Enumerable.Range(0, l.count).Select(i => Obj(l.type + "_" + i, stock.gameObject).transform).ToArray(),
			}).ToArray();
			return stock;
		}

		static Build_Element Element(GameObject home, Vector3 position)
		{
			var go = Obj("Element", home);
			go.transform.position = position;
			go.AddComponent<MeshRenderer>();
			var element = go.AddComponent<Build_Element>();
			// Each element holds four units of concrete.
			element.concreteMaxCount = 4;
			element.plant = Resources.Load<Material>("Materials/plant");
			element.place = Resources.Load<Material>("Materials/place");
			element.ASource = go.AddComponent<AudioSource>();
			element.clip_Plant = Clips("plant_0", "plant_1");
			element.workforms = new MeshRenderer[2];
			for (int i = 0; i < 2; i++)
			{
				var form = Obj("Workform_" + i, go);
				// Forms at local x -0.8 and 0.8 start with the place material.
				form.transform.localPosition = new Vector3(i == 0 ? -0.8f : 0.8f, 0, 0);
				element.workforms[i] = form.AddComponent<MeshRenderer>();
				element.workforms[i].material = element.place;
				// The form's world position is read after its local one is set, so the place's
				// unit collider sits on the form. It takes work forms both as a Plant_place and as
				// a stock.
				var place = Solid("Form_place", form, form.transform.position).AddComponent<Plant_place>();
				place.type = Type_pick_Obj.WorkForm;
				place.isOpacity = true;
				place.speed = 0.02f;
				place.gameObject.AddComponent<Obj_stock>().type = Type_pick_Obj.WorkForm;
			}
			var box = Ui("Element_info", go);
			// Each of the four texts gets its own inactive panel in one box; texts[2] is
			// processing, and the progress image shares its panel.
			element.texts = new[] { "forms", "concrete", "processing", "remove" }.Select(n => Text("text_" + n, Panel(box, n))).ToArray();
			element.processing_line = Add<Image>("processing_line", element.texts[2].transform.parent.gameObject);
			return element;
		}

		static Concrete_Mixer Mixer(GameObject parent, Vector3 position)
		{
			var go = Solid("Concrete_mixer", parent, position, "Stock", 2);
			go.AddComponent<Obj_stock>().type = Type_pick_Obj.ConcreteMixer;
			var mixer = go.AddComponent<Concrete_Mixer>();
			mixer.rotateTransform = Obj("Drum", go).transform;
			var box = Ui("Mixer_info", go);
			// Order of the counts: cement, sand, stone, water.
			mixer.text_counts = new[] { "cement", "sand", "stone", "water" }.Select(n => Text("text_" + n, Panel(box, n))).ToArray();
			mixer.imageProcessing = Add<Image>("image_processing", Panel(box, "processing"));
			mixer.text_need_energy = Text("text_need_energy", Panel(box, "need_energy"));
			// Two sources: one for the drum loop, one for the load sounds.
			mixer.aSource_loop = go.AddComponent<AudioSource>();
			mixer.aSource = go.AddComponent<AudioSource>();
			mixer.aClip_loop = Resources.Load<AudioClip>("Sounds/mixer_loop");
			mixer.aClip_load = Clips("mixer_load_solid", "mixer_load_water");
			mixer.processingSpeed = 0.01f;
			mixer.parts = new[] { mixer.rotateTransform.gameObject.AddComponent<MeshRenderer>() };
			mixer.materials = new[] { Resources.Load<Material>("Materials/mixer"), Resources.Load<Material>("Materials/mixer_transparent") };
			// Two hidden concrete buckets 2 to either side and 3 in front of the mixer's world
			// position, each with its own pair of Bucket children.
			mixer.buckets = new[] { -2f, 2f }.Select(x =>
			{
				var bucket = Portable("Bucket", Type_pick_Obj.Concrete, go);
				bucket.transform.position = position + new Vector3(x, 0, -3);
				bucket.SetActive(false);
				return bucket.transform;
			}).ToArray();
			return mixer;
		}

		// the site's generator, or the one on the trailer the pool hands out
		static Generator Generator(string name, GameObject parent, Vector3 position)
		{
			// Builds a generator for both cases: at the site with a parent, and for the pool with
			// none at the origin.
			var go = Portable(name, Type_pick_Obj.Generator, parent);
			go.transform.position = position;
			go.AddComponent<Obj_stock>().type = Type_pick_Obj.Generator;
			var generator = go.AddComponent<Generator>();
			generator.speed = 0.0005f;
			var box = Ui("Generator_info", go);
			// The empty-fuel image sits straight in the box; the fuel line sits in an active
			// panel.
			generator.fuel_Empty = Add<Image>("fuel_Empty", box);
			generator.fuel_line = Add<Image>("fuel_line", Panel(box, "fuel", true));
			generator.ASource = go.AddComponent<AudioSource>();
			// Clip order: start, loop, stop.
			generator.clips = Clips("generator_start", "generator_loop", "generator_stop");
			return generator;
		}

		// a worker: he takes at his first trigger point and drops at the second ("AA" worker, next point, "0", 1 take or 0 drop)
		static AI_Builder Worker(Builder_AI workers, int id, Type_pick_Obj type, Obj_stock from, Obj_stock to)
		{
			var man = Obj("Worker_" + id, workers.gameObject, "Builder");
			// The worker starts 1.5 right of and 4 behind his source stock; the take point is 1.5
			// right of the source, the drop point 1.5 left of and 1.5 behind the target.
			man.transform.position = from.transform.position + new Vector3(1.5f, 0, -4);
			man.AddComponent<Animator>();
			man.AddComponent<CapsuleCollider>();
			var hands = man.AddComponent<IK_Manager_AI>();
			hands.pick_Up_Point = Obj("Pick_up_point", man);
			hands.pick_Up_Point.AddComponent<CapsuleCollider>().enabled = false;
			// Both markers react to the Builder tag the worker carries and send Take_Message to
			// the Builder_AI object. For id 1 the payloads read 01101 and 01000.
			var take = Buildings.Marker("Point_take", workers.gameObject, from.transform.position + new Vector3(1.5f, 0, 0), "Builder", workers.gameObject, "Take_Message", "0" + id + "101");
			var drop = Buildings.Marker("Point_drop", workers.gameObject, to.transform.position + new Vector3(-1.5f, 0, -1.5f), "Builder", workers.gameObject, "Take_Message", "0" + id + "000");
			take.gameObject.SetActive(false);
			drop.gameObject.SetActive(false);
			return new AI_Builder
			{
				inspector_name = "Worker_" + id, scr_AICharacterControl = man.AddComponent<AICharacterControl>(), type_portable_object = type,
				move_points = new[] { take.gameObject, drop.gameObject }, stock_from_which = from, stock_in_which = to,
			};
		}

		// a mission's cameras flying over the site and its messages, by localization key
		static void Briefing(GameObject mission, Mission_Cameras cameras, Mission_Message messages, string keys, int count, int flights, bool message_after = false)
		{
			// Keys count up from the prefix: builder_1_ with count 6 gives builder_1_0 to
			// builder_1_5.
			messages.key_localize_message_text = Enumerable.Range(0, count).Select(i => keys + i).ToArray();
			messages.message_sources = messages.key_localize_message_text.Select(k => new Mission_Message.Message_source()).ToArray();
			// Camera i looks down 30 degrees from site + (-10 + 5i, 12, -20); the fifth, i = 4, is
			// at (-70, 12, 50). Point sets this as local, which works because mission prefabs
			// stand at the origin.
			cameras.cameras = Enumerable.Range(0, flights).Select(i => new Cameras
			{
				Name = "Camera_" + i, speed_camera = 3, close_dist = 1, isBlack_in_Finish = true, isMessage_After = message_after,
				transforms = new[] { Buildings.Point(mission, "Camera_point_" + i, site + new Vector3(-10 + 5 * i, 12, -20), 0, 30) },
			}).ToArray();
		}

		static GameObject Mission_1()
		{
			var go = Obj(missions[0]);
			var mission = go.AddComponent<Builder_LvL_1_1>();
			mission.money = 50;
			Briefing(go, mission.camera_manager, mission.message_manager, "builder_1_", 6, 5);
			mission.trailer_stock = Load("Trailer", go, At(-14, -6), (Type_pick_Obj.ConstructionBox, 8), (Type_pick_Obj.Generator, 1));
			// Counts match the object counts of the two trailer loads; the truck's counts are not
			// set.
			mission.trailer_stock.collection[0].count_obj = 8;
			mission.trailer_stock.collection[1].count_obj = 1;
			mission.car_stock = Load("Truck", go, At(-14, 4), (Type_pick_Obj.Canister, 5), (Type_pick_Obj.Wood, 6));
			mission.garbages = new[] { At(-2, -10), At(2, -10), At(-6, -10) }.Select(p => { var garbage = Portable("Garbage", Type_pick_Obj.Garbage, go); garbage.transform.position = p; return garbage; }).ToArray();
			// A counter stock of construction boxes with no slots stands where the site's mixer
			// goes, and holds up to 3.
			mission.concrete_Mixer = Stock("Mixer_boxes", go, At(6, 0), Type_pick_Obj.ConstructionBox, 0, true);
			mission.concrete_Mixer.maxCount = 3;
			// the supply boxes, where the stocks will stand: cement, sand, stone, wood, canisters
			mission.stocks = Enumerable.Range(0, 5).Select(i => { var box = Stock("Supply_box_" + i, go, At(-12 + 3 * i, -6), Type_pick_Obj.ConstructionBox, 0); box.maxCount = 1; return box; }).ToArray();
			return go;
		}

		static GameObject Mission_2()
		{
			var go = Obj(missions[1]);
			var mission = go.AddComponent<Builder_LvL_1_2>();
			mission.money = 80;
			Briefing(go, mission.camera_manager, mission.message_manager, "builder_2_", 4, 4);
			mission.stock_counts = new Stock_Counts { wood = 6, canister = 3 };
			mission.car_Stock = Load("Truck", go, At(-14, 4), (Type_pick_Obj.Cement, 2), (Type_pick_Obj.Sand, 2), (Type_pick_Obj.Stone, 3));
			// 2 + 2 + 3 = 7 loads in all.
			mission.car_Stock.Count = 7;
			// Each load's count matches its objects and it becomes pickable; the stock's own flag
			// stays false.
			foreach (var load in mission.car_Stock.collection) { load.count_obj = load.obj.Length; load.isPickable = true; }
			mission.garbages = new[] { At(-2, -10), At(2, -10) }.Select(p => { var garbage = Portable("Garbage", Type_pick_Obj.Garbage, go); garbage.transform.position = p; return garbage; }).ToArray();
			return go;
		}

		static GameObject Mission_3()
		{
			var go = Obj(missions[2]);
			var mission = go.AddComponent<Builder_LvL_1_3>();
			mission.money = 120;
			// Twelve messages over six flights, with the message shown after each flight.
			Briefing(go, mission.camera_manager, mission.message_manager, "builder_3_", 12, 6, true);
			return go;
		}
	}
}
