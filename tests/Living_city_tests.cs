/*
 * Exercises the streamed city and its inhabitants: map cells that place and put away Tree and
 * Street_light clones around the player, placers that put props on recorded spots, people built by
 * Living_city.Human and Living_city.Passerby, traffic and player cars, deformation, the trailer
 * hitch, and the arrow and target trackers. Each test starts its own city with Story_mission 2 and
 * finds objects by name in that scene. It then moves them or sends them Unity messages such as
 * OnTriggerEnter, OnCollisionEnter and ApplyDamage, and checks transforms, animator state and
 * component flags. Objects made inside Engine.Build are checked after one frame.
 */
using System.Linq;
using Host;
using UnityEngine;

public class Living_city_tests
{
	static GameObject Player => GameObject.FindWithTag("Player");
	static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// Matches spawned copies by their "(Clone)" name at an exact position, so a clone moved
	/// anywhere else no longer counts.
	/// </summary>
	static bool Placed(string name, Vector3 p) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name + "(Clone)" && t.position == p);
	/// <summary>
	/// Known spots of the scene's props, reused by the streaming tests.
	/// </summary>
	static readonly Vector3 tree_home = new Vector3(10, 0, 10), tree_east = new Vector3(60, 0, 20), tree_north = new Vector3(10, 0, 70), light_home = new Vector3(20, 0, 5);

	static void City() => Scenes.Start_city(() => PlayerPrefs.SetInt("Story_mission", 2));

	/// <summary>
	/// Builds a Collision from the other object's collider and position and delivers it as
	/// OnCollisionEnter, without any physics contact.
	/// </summary>
	static void Hit(GameObject target, GameObject by) => target.SendMessage("OnCollisionEnter", new Collision(by.GetComponent<Collider>(), by.transform.position));

	[Fact]
	public void The_city_streams_the_blocks_around_the_player_and_puts_away_those_left_behind()
	{
		// After 2 s the four nearby trees and the home street light are placed, but the trees at
		// (110,10) and (170,170) are not. The gizmo grid has a line at x 50, so (60,60) is one
		// cell out from (10,10) and (110,10) two cells out.
		City();
		Engine.Run(2);
		Assert.True(Placed("Tree", tree_home) && Placed("Tree", tree_east) && Placed("Tree", tree_north) && Placed("Tree", new Vector3(60, 0, 60)) && Placed("Street_light", light_home));
		Assert.False(Placed("Tree", new Vector3(110, 0, 10)));
		Assert.False(Placed("Tree", new Vector3(170, 0, 170)));

		// At (165,165) the far block is placed and the home objects are put away.
		Player.transform.position = new Vector3(165, 0, 165);
		Engine.Run(1, 0.1f);
		Assert.True(Placed("Tree", new Vector3(170, 0, 170)) && Placed("Street_light", new Vector3(180, 0, 160)));
		Assert.False(Placed("Tree", tree_home) || Placed("Tree", tree_east) || Placed("Street_light", light_home));

		// Raised to y 100 above (10,10), the player still does not bring back the home tree, so
		// the check is not on x and z alone.
		Player.transform.position = new Vector3(10, 100, 10);
		Engine.Run(1, 0.1f);
		Assert.False(Placed("Tree", tree_home));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void The_editor_tools_record_each_object_in_its_cell_and_draw_the_grid()
	{
		City();
		var map = Object.FindObjectOfType<map_generator>();
		// map_source[0] holds the Tree and Street_light recorded in cell 0, with the tree at
		// tree_home; cell 27 also has two entries.
		Assert.Equal(new[] { "Tree", "Street_light" }, map.map_source[0].source.Select(s => s.target_name));
		Assert.Equal(tree_home, map.map_source[0].source[0].target_transform.Single().position);
		Assert.Equal(2, map.map_source[27].source.Count);
		Assert.Null(GameObject.Find("Father_Tree"));
		Assert.Equal(new[] { "Tree", "Street_light" }, map.pool.Select(p => p.inspector_name));

		// drawn is cleared so only this OnDrawGizmos call is counted. It draws 16 lines, the
		// second running along x 50 from z 0 to 400.
		Gizmos.drawn.Clear();
		map.cell_parent.SendMessage("OnDrawGizmos");
		Assert.Equal(16, Gizmos.drawn.Count);
		Assert.Equal("Line " + new Vector3(50, 0, 0) + " " + new Vector3(50, 0, 400), Gizmos.drawn[1]);
	}

	[Fact]
	public void Streaming_cancels_the_loads_of_cells_left_and_keeps_the_objects_of_cells_come_back_to()
	{
		// Moving away at 1.1 s, while loads may be under way, must leave no home object placed.
		// Coming back, with a one-frame trip north to (10,120) in between, must not duplicate
		// anything: exactly five clones stand at ground level.
		City();
		Engine.Run(1.1f);
		Player.transform.position = new Vector3(165, 0, 165);
		Engine.Run(2);
		Assert.False(Placed("Tree", tree_home) || Placed("Tree", tree_east) || Placed("Tree", tree_north) || Placed("Street_light", light_home));

		Player.transform.position = Vector3.zero;
		Engine.Run(2);
		Player.transform.position = new Vector3(10, 0, 120);
		Engine.Frame(0.02f);
		Player.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.True(Placed("Tree", tree_home) && Placed("Tree", tree_east) && Placed("Street_light", light_home));
		Assert.Equal(5, Object.FindObjectsOfType<Transform>().Count(t => (t.name == "Tree(Clone)" || t.name == "Street_light(Clone)") && t.position.y == 0));
	}

	[Fact]
	public void Park_props_take_one_of_their_recorded_places_and_a_touched_cone_goes_away()
	{
		City();
		// Only one Bench child exists before placing. After 6 s the placer has turned itself off,
		// and each prop sits on one of its recorded places, three for the Bench and two for the
		// others.
		var placer = Object.FindObjectOfType<object_placer>();
		Assert.Single(placer.transform.Cast<Transform>(), t => t.name == "Bench");
		Engine.Run(6, 0.1f);
		Assert.False(placer.enabled);
		foreach (var prop in placer.obj_place)
		{
			Assert.Equal(prop.name == "Bench" ? 3 : 2, prop.place.Count);
			Assert.Contains(prop.place, p => p.position == prop.target_obj.localPosition && p.rotation == prop.target_obj.localRotation);
		}
		// Custom_placer stores rotations as Euler angles, hence Quaternion.Euler in the
		// comparison.
		var bin = Find<Custom_placer>("Trash_can");
		Assert.Contains(bin.random_places, p => p.position == bin.transform.localPosition && Quaternion.Euler(p.rotation) == bin.transform.localRotation);

		// A cone touched by the player is moved to y -500 and not destroyed.
		var cone = GameObject.Find("Cone");
		cone.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
		Assert.Equal(new Vector3(0, -500, 0), cone.transform.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void People_dress_by_their_type_idle_with_their_props_and_look_at_the_player_in_their_zone()
	{
		City();
		// Skin materials follow the human: a female_ material for Girl_phone, male_4 for the
		// passenger. After one frame, the right-hand IK goal sits at a fixed offset in pos_Head's
		// space.
		var girl = GameObject.Find("Girl_phone");
		Assert.StartsWith("female_", girl.GetComponent<Random_Human>().skin.material.name);
		Assert.Equal("male_4", Find<Random_Human>("Passenger").skin.material.name);
		var phone = girl.transform.Find("Hand_R/Phone_talk(Clone)");
		Assert.NotNull(phone);
		var anim = girl.GetComponent<Animator>();
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("PhoneIdle"));
		Engine.Frame(0.02f);
		Assert.Equal(girl.GetComponent<Random_Human>().pos_Head.TransformPoint(new Vector3(0.183f, 0.732f, 0.084f)), anim.GetIKPosition(AvatarIKGoal.RightHand));

		// Take_message_trigger with the player starts the look. After 3 s it is at full weight
		// toward the player, and 12 s later it is back to 0.
		girl.SendMessage("Take_message_trigger", Player);
		Engine.Run(3, 0.1f);
		Assert.Equal(1, anim.lookAtWeight);
		Assert.Equal(Player.transform.position, anim.lookAtPosition);
		Engine.Run(12, 0.1f);
		Assert.Equal(0, anim.lookAtWeight);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void One_with_no_hand_set_for_the_phone_still_idles_on_the_phone()
	{
		City();
		Animator anim = null;
		Engine.Build(() =>
		{
			// pos_right_hand is cleared before the first frame, and the PhoneIdle start animation
			// must still play without errors.
			var ik = Living_city.Human("Man_phone", new Vector3(8, 0, -8), Random_Human.Human_type.pedestrian, true).GetComponent<IK_Manager_AI>();
			ik.base_IK.pos_right_hand = null;
			ik.animation_play_in_start = "PhoneIdle";
			anim = ik.GetComponent<Animator>();
		});
		Engine.Frame(0.02f);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("PhoneIdle"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Workers_and_police_wear_their_uniform_and_passers_by_a_hat_or_hair_by_chance()
	{
		City();
		GameObject worker = null, police = null;
		var walkers = new GameObject[12];
		Engine.Build(() =>
		{
			// The builder and the police get fixed skins and hats: male_6 with Hat_3, male_7 with
			// Hat_4. Of the twelve pedestrians, at least one must have a Cap_ or Hat_ head child,
			// and among the rest at least one must have a hair blend shape 5 to 9 above 0.
			worker = Living_city.Human("Worker", Vector3.zero, Random_Human.Human_type.builder, true);
			police = Living_city.Human("Police", Vector3.zero, Random_Human.Human_type.police, true);
			for (int i = 0; i < walkers.Length; i++) walkers[i] = Living_city.Human("Walker", Vector3.zero, Random_Human.Human_type.pedestrian, i % 2 == 0);
		});
		Engine.Frame(0.02f);
		Assert.Equal("male_6", worker.GetComponent<Random_Human>().skin.material.name);
		Assert.NotNull(worker.transform.Find("Head/Hat_3(Clone)"));
		Assert.Equal("male_7", police.GetComponent<Random_Human>().skin.material.name);
		Assert.NotNull(police.transform.Find("Head/Hat_4(Clone)"));
		int[] hair = { 5, 6, 7, 8, 9 };
		var hatted = walkers.Where(w => w.transform.Find("Head").Cast<Transform>().Any(t => t.name.StartsWith("Cap_") || t.name.StartsWith("Hat_"))).ToArray();
		Assert.NotEmpty(hatted);
		Assert.Contains(walkers.Except(hatted), w => hair.Any(k => w.GetComponent<Random_Human>().skin.GetBlendShapeWeight(k) > 0));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_person_takes_a_box_in_both_hands_and_drops_it_back_to_the_pool()
	{
		City();
		var ik = Find<IK_Manager_AI>("Passerby");
		// Picking ConstructionBox parents the box to pick_Up_Point, makes it kinematic with its
		// collider off, and sets the left-hand IK goal to the box's IK_GOAL_LH.
		ik.Take_message_pick_up("ConstructionBox");
		Engine.Frame(0.02f);
		var box = ik.t_obj;
		Assert.Equal(ik.pick_Up_Point.transform, box.transform.parent);
		Assert.True(box.GetComponent<Rigidbody>().isKinematic);
		Assert.False(box.GetComponent<Collider>().enabled);
		Assert.Equal(box.transform.Find("IK_GOAL_LH").position, ik.GetComponent<Animator>().GetIKPosition(AvatarIKGoal.LeftHand));

		// Drop deactivates and unparents the box with its collider back on. The next pick returns
		// the very same box object.
		ik.Take_message_pick_up("Drop");
		Assert.False(ik.is_Pick_Up);
		Assert.False(box.activeSelf);
		Assert.Null(box.transform.parent);
		Assert.True(box.GetComponent<Collider>().enabled);
		ik.Take_message_pick_up("ConstructionBox");
		Assert.Same(box, ik.t_obj);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Passers_by_start_on_one_of_their_patrol_points_facing_its_way()
	{
		City();
		Simple_Movement_AI[] walkers = null;
		// Eight passers-by, each with three patrol points on a line; each must start exactly on
		// one of its points with that point's rotation.
		Engine.Build(() => walkers = Enumerable.Range(0, 8).Select(i => Living_city.Passerby(new Vector3(i, 0, 0), new Vector3(i, 0, 5), new Vector3(i, 0, 10))).ToArray());
		Engine.Frame(0.02f);
		Assert.All(walkers, w => Assert.Contains(w.patrol_point, p => p.position == w.transform.position && p.rotation == w.transform.rotation));
	}

	[Fact]
	public void A_passer_by_walks_to_a_target_stops_turns_its_way_and_its_head_to_what_it_sees()
	{
		City();
		var walk = Find<Simple_Movement_AI>("Passerby");
		var target = GameObject.Find("Warp_Pizzeria").transform;
		// With patrol off, Move_transition walks toward the target at Forward 0.5, facing within
		// 5°. Within 0.5 m it stops, and 2.5 s later it has turned to the target's yaw.
		walk.isPatrol = false;
		walk.Move_transition(target);
		Engine.Run(1, 0.1f);
		var anim = walk.GetComponent<Animator>();
		Assert.Equal(0.5f, anim.GetFloat("Forward"));
		Assert.True(Vector3.Angle(walk.transform.forward, target.position - walk.transform.position) < 5);
		walk.transform.position = target.position - walk.transform.forward * 0.5f;
		Engine.Run(0.2f, 0.1f);
		Assert.False(walk.isMove);
		Assert.Equal(0, anim.GetFloat("Forward"));
		Engine.Run(2.5f, 0.1f);
		Assert.Equal(target.eulerAngles.y, walk.transform.eulerAngles.y, 1);

		// Take_head_target sets what the head follows: full look weight while the player is 5 m
		// ahead, none while 5 m behind.
		walk.SendMessage("Take_head_target", Player.transform);
		Player.transform.position = walk.transform.position + walk.transform.forward * 5;
		Engine.Run(4, 0.1f);
		Assert.Equal(1, anim.lookAtWeight);
		Assert.Equal(Player.transform.position, anim.lookAtPosition);
		Player.transform.position = walk.transform.position - walk.transform.forward * 5;
		Engine.Run(4, 0.1f);
		Assert.Equal(0, anim.lookAtWeight);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_passenger_walks_to_the_right_door_sits_in_and_gets_out()
	{
		City();
		var passenger = GameObject.Find("Passenger");
		var car = Find<CarComponents>("Car");
		var sounds = car.GetComponent<VehicleControl>().carSounds;
		// Sit_transition_right plays "Drive Car Right", opens the door and disables the collider.
		// By 4.5 s the passenger sits at sitPoint_right and the door has closed.
		passenger.SendMessage("Sit_transition_right", car);
		Engine.Run(1.5f, 0.05f);
		Assert.Contains("Drive Car Right", passenger.GetComponent<Animator>().played);
		Assert.True(sounds.openDoor.isPlaying);
		Assert.False(passenger.GetComponent<Collider>().enabled);
		Engine.Run(3, 0.05f);
		Assert.Equal(car.sitPoint_right.position, passenger.transform.position);
		Assert.True(sounds.closeDoor.isPlaying);

		// Out_Transition unparents the passenger at handleTrigger_right, restores the collider,
		// clears DriveCar and closes the door a second time.
		passenger.SendMessage("Out_Transition");
		Engine.Run(2, 0.05f);
		Assert.Null(passenger.transform.parent);
		Assert.Equal(car.handleTrigger_right.position, passenger.transform.position);
		Assert.True(passenger.GetComponent<Collider>().enabled);
		Assert.False(passenger.GetComponent<Animator>().GetBool("DriveCar"));
		Assert.Equal(2, sounds.closeDoor.playedClips.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_passenger_who_is_no_taxi_fare_moves_over_to_the_drivers_seat()
	{
		City();
		var passenger = Find<Car_sit_AI>("Passenger");
		// With isTaxi_passager false, the passenger ends at sitPoint instead of sitPoint_right,
		// with IsRight_side_Vehicle false.
		passenger.isTaxi_passager = false;
		var car = Find<CarComponents>("Car");
		passenger.SendMessage("Sit_transition_right", car);
		Engine.Run(5, 0.05f);
		Assert.Equal(car.sitPoint.position, passenger.transform.position);
		Assert.False(passenger.GetComponent<Animator>().GetBool("IsRight_side_Vehicle"));
	}

	[Fact]
	public void A_pedestrian_walks_its_way_is_knocked_down_dies_drops_its_loot_and_comes_back()
	{
		City();
		var walker = Find<PedestrianController>("Pedestrian");
		var anim = walker.GetComponent<Animator>();
		// After 3 s the pedestrian heads about 90° in yaw, toward +x, with bSpeed 0.5.
		Engine.Run(3);
		Assert.InRange(walker.transform.eulerAngles.y, 85, 95);
		Assert.Equal(0.5f, anim.GetFloat("bSpeed"));

		// 99 damage knocks it down: Drop state, trigger collider and the damage clip. 4 s later
		// the collider is solid again and the body is no longer kinematic.
		walker.SendMessage("ApplyDamage", 99f);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Drop"));
		Assert.True(walker.GetComponent<Collider>().isTrigger);
		Assert.Equal(walker.clip_damage, walker.damage_sound.playedClips.Last());
		Engine.Run(4, 0.1f);
		Assert.False(walker.GetComponent<Collider>().isTrigger);
		Assert.False(walker.GetComponent<Rigidbody>().isKinematic);

		Vector3 fell = walker.transform.position;
		// Another 100 kills it, with the dead state and the dead clip. 10.1 s later loot lies
		// where it fell, and the pedestrian is back at RESPAWN with HP_enemy at 100.
		walker.SendMessage("ApplyDamage", 100f);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("dead"));
		Assert.Equal(walker.clip_dead, walker.damage_sound.playedClips.Last());
		Engine.Run(10.1f, 0.1f);
		Assert.True(Placed("Loot", fell));
		Assert.Equal(GameObject.Find("RESPAWN").transform.position, walker.transform.position);
		Assert.Equal(100, walker.HP_enemy);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_pedestrian_killed_by_a_knock_down_lies_where_he_fell_until_he_comes_back()
	{
		City();
		var walker = Find<PedestrianController>("Pedestrian");
		Engine.Run(1);
		// 90 and then 99 in a row kill it from the knock-down. It then stays kinematic without
		// gravity, and loot appears where it fell 10.1 s later.
		walker.SendMessage("ApplyDamage", 90f);
		walker.SendMessage("ApplyDamage", 99f);
		Vector3 fell = walker.transform.position;
		Engine.Run(4, 0.1f);
		Assert.True(walker.GetComponent<Rigidbody>().isKinematic);
		Assert.False(walker.GetComponent<Rigidbody>().useGravity);
		Engine.Run(6.1f, 0.1f);
		Assert.True(Placed("Loot", fell));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_far_pedestrian_shows_its_billboard_facing_the_camera_instead_of_animating()
	{
		City();
		var lod = GameObject.Find("Pedestrian/Lod");
		var anim = lod.transform.parent.GetComponent<Animator>();
		// OnBecameVisible on Lod turns the Animator off, and two frames on the Lod faces the
		// camera in yaw within 1°. OnBecameInvisible turns the Animator back on and the Look_at
		// off.
		lod.SendMessage("OnBecameVisible");
		Engine.Frames(2);
		Assert.False(anim.enabled);
		Vector3 to_camera = Camera.main.transform.position - lod.transform.position;
		Assert.InRange(Mathf.DeltaAngle(lod.transform.eulerAngles.y, Quaternion.LookRotation(to_camera).eulerAngles.y), -1, 1);
		lod.SendMessage("OnBecameInvisible");
		Assert.True(anim.enabled);
		Assert.False(lod.GetComponent<Look_at>().enabled);
	}

	[Fact]
	public void A_traffic_car_steers_to_its_waypoint_drives_its_wheels_shifts_gears_and_is_handed_to_the_player()
	{
		City();
		var car = Find<CarControl>("Traffic_car");
		// After 0.5 s the front wheel steers 26.57°, mirrored on its mesh, and rear wheels 2 and 3
		// get positive torque.
		Engine.Run(0.5f);
		Assert.Equal(26.57f, car.Wheel_coll[0].steerAngle, 1);
		Assert.Equal(car.Wheel_coll[0].steerAngle, car.Wheel_Mesh[0].localEulerAngles.y, 1);
		Assert.True(car.Wheel_coll[2].motorTorque > 0 && car.Wheel_coll[3].motorTorque > 0);

		var body = car.GetComponent<Rigidbody>();
		// At 5 m/s and 800 rpm the pitch is 0.9 and the gear 1. At 20 m/s and 300 rpm the pitch is
		// 1.5 and the gear 0, so the gear does not follow speed alone.
		body.velocity = new Vector3(0, 0, 5);
		foreach (var wheel in car.Wheel_coll) wheel.rpm = 800;
		Engine.Frame(0.02f);
		Assert.Equal(0.9f, car.engine_audio.pitch, 2);
		Assert.Equal(1, car.CurrentGear);
		body.velocity = new Vector3(0, 0, 20);
		foreach (var wheel in car.Wheel_coll) wheel.rpm = 300;
		Engine.Frame(0.02f);
		Assert.Equal(1.5f, car.engine_audio.pitch);
		Assert.Equal(0, car.CurrentGear);

		// controlsEnabled hands the car over: TSTrafficAI and TSNavigation are disabled, and a
		// steer angle set to 0 stays at 0.
		car.controlsEnabled = true;
		Engine.Frame(0.02f);
		Assert.False(car.GetComponent<TSTrafficAI>().enabled);
		Assert.False(car.GetComponent<TSNavigation>().enabled);
		car.Wheel_coll[0].steerAngle = 0;
		Engine.Run(0.5f);
		Assert.Equal(0, car.Wheel_coll[0].steerAngle);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void A_car_dents_front_or_rear_after_its_grace_period_and_a_street_light_bends_once()
	{
		City();
		var car = Find<CarControl>("Traffic_car");
		var skin = car.GetComponent<Deformation>().deform_skin;
		var other = GameObject.Find("Car");
		// A hit from a car 3 m ahead in the first 3 s leaves no dent. After that, front shapes 0
		// and 1 read 25 once the car and the player have hit, and a hit from 3 m behind sets rear
		// shapes 4 and 5 to 25.
		other.transform.position = car.transform.TransformPoint(new Vector3(0, 0, 3));
		Hit(car.gameObject, other);
		Assert.Equal(0, skin.GetBlendShapeWeight(0));
		Engine.Run(3.1f, 0.1f);
		Hit(car.gameObject, other);
		Hit(car.gameObject, Player);
		Assert.Equal(25, skin.GetBlendShapeWeight(0));
		Assert.Equal(25, skin.GetBlendShapeWeight(1));
		other.transform.position = car.transform.TransformPoint(new Vector3(0, 0, -3));
		Hit(car.gameObject, other);
		Assert.Equal(25, skin.GetBlendShapeWeight(4));
		Assert.Equal(25, skin.GetBlendShapeWeight(5));

		var light = Object.FindObjectsOfType<Deformation>().First(d => d.type == Deformation.Deformation_type.Street_light);
		// Two hits from opposite sides leave a single bend on the street light: shape 0 at 20 and
		// shape 3 at 40, the others 0.
		other.transform.position = light.transform.position + new Vector3(2, 0, -1);
		Hit(light.gameObject, other);
		other.transform.position = light.transform.position + new Vector3(-4, 0, 4);
		Hit(light.gameObject, other);
		Assert.Equal(new[] { 20f, 0, 0, 40 }, Enumerable.Range(0, 4).Select(i => light.deform_skin.GetBlendShapeWeight(i)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void T_hitches_the_trailer_to_the_car_whose_connector_is_in_and_T_again_drops_it()
	{
		City();
		var trailer = Find<Trailer>("Hitch");
		var root = trailer.transform.parent.gameObject;
		// T with no connector inside adds no hinge. Once the car's Trailer_connector has entered,
		// T adds a HingeJoint to the trailer's parent, connected to the car's Rigidbody, and swaps
		// supports for wheels; T again removes it.
		Input.PressKey(KeyCode.T);
		Engine.Frame(0.02f);
		Assert.Null(root.GetComponent<HingeJoint>());

		trailer.SendMessage("OnTriggerEnter", GameObject.Find("Car/Trailer_connector").GetComponent<Collider>());
		Input.PressKey(KeyCode.T);
		Engine.Frame(0.02f);
		var hinge = root.GetComponent<HingeJoint>();
		Assert.Same(GameObject.Find("Car").GetComponent<Rigidbody>(), hinge.connectedBody);
		Assert.True(trailer.wheelColliders.All(w => w.enabled) && trailer.support.All(s => !s.enabled));

		Input.PressKey(KeyCode.T);
		Engine.Frame(0.02f);
		Assert.Null(root.GetComponent<HingeJoint>());
		Assert.True(trailer.wheelColliders.All(w => !w.enabled) && trailer.support.All(s => s.enabled));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void T_drops_the_trailer_whose_connector_slipped_out_and_back_in()
	{
		City();
		var trailer = Find<Trailer>("Hitch");
		var connector = GameObject.Find("Car/Trailer_connector").GetComponent<Collider>();
		// An exit and re-entry while hitched must not make the next T hitch again; it drops the
		// trailer.
		trailer.SendMessage("OnTriggerEnter", connector);
		Input.PressKey(KeyCode.T);
		Engine.Frame(0.02f);
		trailer.SendMessage("OnTriggerExit", connector);
		trailer.SendMessage("OnTriggerEnter", connector);
		Input.PressKey(KeyCode.T);
		Engine.Frame(0.02f);
		Assert.Null(trailer.transform.parent.GetComponent<HingeJoint>());
		Assert.True(trailer.support.All(s => s.enabled));
	}

	[Fact]
	public void The_arrows_point_at_their_targets_and_the_tracker_shows_the_distance_or_holds_to_the_screen_edge()
	{
		City();
		var warp = GameObject.Find("Warp_Pizzeria").transform;
		// A pooled Arrow keeps Height_offset above Pos_target and turns its yaw toward the camera,
		// and the scr_arrow compass points at its Target.
		var arrow = Camera.main.GetComponent<Pool>().Instantiate_obj("Arrow").GetComponent<Look_at>();
		arrow.Pos_target = warp.gameObject;
		var compass = Camera.main.GetComponent<UI_element>().scr_arrow;
		compass.Target = warp;
		compass.gameObject.SetActive(true);
		Engine.Run(2);
		Assert.Equal(warp.position + Vector3.up * arrow.Height_offset, arrow.transform.position);
		Assert.InRange(Mathf.DeltaAngle(arrow.transform.eulerAngles.y, Quaternion.LookRotation(Camera.main.transform.position - arrow.transform.position).eulerAngles.y), -1, 1);
		Assert.True(Vector3.Angle(compass.transform.forward, warp.position - compass.transform.position) < 1);

		var tracker = Object.FindObjectOfType<Target_track>();
		// Console output is captured around one frame to catch the tracker's "Enable Image_target"
		// line, and stdout is restored right after.
		var output = new System.IO.StringWriter();
		var stdout = System.Console.Out;
		System.Console.SetOut(output);
		tracker.Set_track_target(warp, Player.transform);
		Engine.Frame(0.02f);
		System.Console.SetOut(stdout);
		Assert.Contains("Enable Image_target", output.ToString());
		// 20 m south of the target, the text reads "20 m" and the indicator sits 40 px above the
		// target's screen point at scale 0.3. 20 m north it holds at screen y 0 at scale 0.7 with
		// no distance text.
		Player.transform.position = warp.position - new Vector3(0, 0, 20);
		Engine.Frames(2);
		Vector3 on_screen = Camera.main.WorldToScreenPoint(warp.position);
		Assert.Equal("20 m", tracker.text_distance.text);
		Assert.Equal(new Vector3(on_screen.x, on_screen.y + 40, 0), tracker.indicator_target.position);
		Assert.Equal(0.3f, tracker.indicator_target.localScale.x);

		Player.transform.position = warp.position + new Vector3(0, 0, 20);
		Engine.Frames(2);
		Assert.Equal(0, tracker.indicator_target.position.y);
		Assert.Equal(0.7f, tracker.indicator_target.localScale.x);
		Assert.False(tracker.text_distance.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void An_arrow_out_of_view_keeps_over_its_moving_target()
	{
		City();
		// Out of view, the arrow still follows its target, here the player moved 30 m.
		var arrow = Camera.main.GetComponent<Pool>().Instantiate_obj("Arrow").GetComponent<Look_at>();
		arrow.Pos_target = Player;
		Engine.Frames(2);
		arrow.SendMessage("OnBecameInvisible");
		Player.transform.position += new Vector3(30, 0, 0);
		Engine.Frames(2);
		Assert.Equal(Player.transform.position + Vector3.up * arrow.Height_offset, arrow.transform.position);
	}

	[Fact]
	public void A_row_is_as_long_as_its_shown_items()
	{
		City();
		// Row(parent, 4) builds four items. With one hidden, the width is 3 × (200 + 20) + 30 =
		// 690, so only active items count.
		var row = Living_city.Row(GameObject.Find("HUD"), 4);
		row.GetChild(2).gameObject.SetActive(false);
		row.gameObject.SetActive(true);
		Assert.Equal(3 * (200 + 20) + 30, row.sizeDelta.x);
		Assert.Equal(Vector2.zero, row.anchoredPosition);
	}
}
