/*
 * Drives an NPC's Animator IK and props from string messages. Take_message plays an animation
 * state, sets the matching bench or phone IK flag and spawns a phone, tablet or coffee prefab
 * under the right hand. Take_message_pick_up takes objects from a Pool on the main camera and
 * hands them to Take_obj, which pins both hands to the object's IK goals; Drop_obj releases it.
 * Each IK pass runs the head look, then the held object, test, bench and phone hand poses, and a
 * later call for the same hand replaces earlier values.
 */
using System;
using UnityEngine;

public class IK_Manager_AI : MonoBehaviour
{
	/// <summary>
	/// While true, both hands follow the IK goals set by Take_obj, and Take_message_pick_up ignores
	/// further pick ups.
	/// </summary>
	public bool is_Pick_Up; // if we take throne the object.
	private Animator anim; // animator module.
	public GameObject pick_Up_Point; // Point where will spawn the object.

	[HideInInspector]
	public Transform IK_Goal_Stealing_LH; // IK target left hand while we take object.
	[HideInInspector]
	public Transform IK_Goal_Stealing_RH; // IK target right hand while we take object.
	[HideInInspector]
	public GameObject t_obj; // included object in player.
	
	/// <summary>
	/// Set only when the taken object has Pick_up_object, and read by Drop_obj.
	/// </summary>
	private Type_pick_Obj type_pick_up; // type object that we take.

	[Serializable]
	public class IK_base
	{
		[HideInInspector]
		public bool is_IK_BenchSittingIdle; // IK state for Bench animations.
		[HideInInspector]
		public bool is_IK_PhoneIdle; // IK state for Phone animations.

		// IK Benches
		[HideInInspector]
		public Vector3 pos_IK_BenchSittingIdle_RH = new Vector3 (0.210f, 0.818f, 0.200f); // IK position target right hand.
		[HideInInspector]
		public Vector3 pos_IK_BenchSittingIdle_LH = new Vector3(-0.180f, 0.821f, 0.230f); // IK position target left  hand.
		
		public Transform pos_right_hand; // right hand object.

		// IK Phone
		[HideInInspector]
		public Vector3 pos_IK_PhoneIdle_RH = new Vector3(0.183f, -0.268f, 0.084f); // IK position target.

		public bool isTest_hand; // enable for open test system.
		/// <summary>
		/// Index 0 drives the left hand and index 1 the right hand.
		/// </summary>
		public Transform[] hand_test; // object that is follow us by target.

		public GameObject talk_phone; // object for phone when we open or talk.

		[HideInInspector]
		public Transform target; // target is looking for our object. 
		
		[HideInInspector]
		public bool isLook_to_player; // IK looking for player.
		[HideInInspector]
		public float look_weight; // weight position for IK.
		
		[HideInInspector]
		public bool isTimer_Head_Look = true; // Head looking target.
		[HideInInspector]
		public Timer_manager timer; // Timer for IK.
	}

	public IK_base base_IK;
	
	private Pool pool; // pool munegement for recycle game objects.
	public string animation_play_in_start; // animatio  that start whith us and we play IK target our animations.

	/// <summary>
	/// Fetched from pick_Up_Point on the first pick up; it is enabled while holding and disabled on
	/// drop.
	/// </summary>
	private CapsuleCollider caps_col; // checking to see if we have that trigger.
	private Transform head_pos; // HEad position now.

	private void Start()
	{
		#region anim
		if (!anim) 
		{
			anim = GetComponent<Animator>();
		}
		#endregion

		// Without Random_Human there is no head reference, and the phone pose falls back to the
		// character root.
		head_pos   = (GetComponent<Random_Human> ()) ? GetComponent<Random_Human> ().pos_Head : null;

		// Routes the start animation through Take_message so its IK flag and props apply from the
		// start.
		if (animation_play_in_start != string.Empty)
		{
			Take_message (animation_play_in_start);
		}
	}

	void OnAnimatorIK()
	{	
		#region Holder Object
		if (is_Pick_Up)
		{
			anim.SetIKPosition (AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.position);
			anim.SetIKRotation (AvatarIKGoal.LeftHand, IK_Goal_Stealing_LH.rotation);
			anim.SetIKPositionWeight (AvatarIKGoal.LeftHand, 1);
			anim.SetIKRotationWeight (AvatarIKGoal.LeftHand, 1);
			
			anim.SetIKPosition (AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.position);
			anim.SetIKRotation (AvatarIKGoal.RightHand, IK_Goal_Stealing_RH.rotation);
			anim.SetIKPositionWeight (AvatarIKGoal.RightHand, 1);
			anim.SetIKRotationWeight (AvatarIKGoal.RightHand, 1);
		}
		#endregion

		Look_at_player (); // IK for head.
		
		if (base_IK.isTest_hand) 
		{
			// Zero weights keep the test transforms from moving the hands unless a later bench or
			// phone call sets weight 1 and is then redirected to them.
			IK_Snaps_LH (Vector3.zero, 0, Quaternion.identity, 0);
			IK_Snaps_RH (Vector3.zero, 0, Quaternion.identity, 0);
		}

		#region IK Benches Sitting Idle
		if (base_IK.is_IK_BenchSittingIdle)
		{
			// Rotation weight 0 keeps the animated hand rotation and moves only the position.
			IK_Snaps_LH (transform.TransformPoint(base_IK.pos_IK_BenchSittingIdle_LH), 1, Quaternion.identity, 0);
			IK_Snaps_RH (transform.TransformPoint(base_IK.pos_IK_BenchSittingIdle_RH), 1, Quaternion.identity, 0);
		}
		#endregion

		#region IK Phone Idle
		if (base_IK.is_IK_PhoneIdle)
		{
			if (head_pos)
			{
				// Subtracting Vector3.down adds one on y, so the local offset (0.183, -0.268,
				// 0.084) becomes (0.183, 0.732, 0.084) relative to the head.
				IK_Snaps_RH (head_pos.TransformPoint(base_IK.pos_IK_PhoneIdle_RH - Vector3.down * 1f), 1, Quaternion.identity, 0);
			} 
			else
			{
				IK_Snaps_RH (transform.TransformPoint(base_IK.pos_IK_PhoneIdle_RH), 1, Quaternion.identity, 0);
			}
		}
		#endregion
	}

	public void Look_at_player()
	{
		if (base_IK.target)
		{
			#region look on target
			if (base_IK.isLook_to_player)
			{
				// Ends the look once Update_timer returns false, and only while the timed look is
				// enabled.
				if (base_IK.isTimer_Head_Look && !base_IK.timer.Update_timer ()) // look a few secund.
				{
					base_IK.isLook_to_player = false;
				}
				
				if (base_IK.look_weight < 1) // smoot look head.
				{
					// Eases toward 1; at 60 fps the factor is about 0.025, so weight 0 becomes
					// 0.025. Lerp never reaches 1, so above 0.95 it snaps there.
					base_IK.look_weight = Mathf.Lerp (base_IK.look_weight, 1, Time.deltaTime * 1.5f);
					
					if (base_IK.look_weight > 0.95f)
					{
						base_IK.look_weight = 1;
					}
				}
			} 
			else if (base_IK.look_weight > 0) // smoot return head.
			{
				base_IK.look_weight = Mathf.Lerp (base_IK.look_weight, 0, Time.deltaTime * 1.5f);
				
				// Below 0.05 the look ends fully: weight zero and target cleared until the next
				// trigger.
				if (base_IK.look_weight < 0.05f)
				{
					base_IK.look_weight = 0;
					
					anim.SetLookAtWeight (0);
					base_IK.target = null;
				}
			}
			#endregion
			
			// Checked again because the fade-out above may have cleared the target.
			if (base_IK.target)
			{
				anim.SetLookAtWeight (base_IK.look_weight);
				anim.SetLookAtPosition (base_IK.target.position);
			}
		}
	}

	#region IK Hands
	/// <summary>
	/// The given weights are always kept; in test mode only the position and rotation are taken
	/// from hand_test[0].
	/// </summary>
	public void IK_Snaps_LH(Vector3 pos, float weigth_pos, Quaternion rot, float weigth_rot)
	{
		anim.SetIKPosition (AvatarIKGoal.LeftHand, pos);
		anim.SetIKRotation (AvatarIKGoal.LeftHand, rot);
		anim.SetIKPositionWeight (AvatarIKGoal.LeftHand, weigth_pos);
		anim.SetIKRotationWeight (AvatarIKGoal.LeftHand, weigth_rot);

		if (base_IK.isTest_hand)
		{
			if (base_IK.hand_test [0])
			{
				anim.SetIKPosition (AvatarIKGoal.LeftHand, base_IK.hand_test [0].position);
				anim.SetIKRotation (AvatarIKGoal.LeftHand, base_IK.hand_test [0].rotation);
			}
		}
	}
	
	public void IK_Snaps_RH(Vector3 pos, float weigth_pos, Quaternion rot, float weigth_rot)
	{
		anim.SetIKPosition (AvatarIKGoal.RightHand, pos);
		anim.SetIKRotation (AvatarIKGoal.RightHand, rot);
		anim.SetIKPositionWeight (AvatarIKGoal.RightHand, weigth_pos);
		anim.SetIKRotationWeight (AvatarIKGoal.RightHand, weigth_rot);

		if (base_IK.isTest_hand)
		{
			if (base_IK.hand_test [1])
			{
				anim.SetIKPosition (AvatarIKGoal.RightHand, base_IK.hand_test [1].position);
				anim.SetIKRotation (AvatarIKGoal.RightHand, base_IK.hand_test [1].rotation);
			}
		}
	}
	#endregion

	public void Take_message_trigger(GameObject go)
	{
        // A Player target is the parent of that player's talk_phone_point, and the timer starts
        // with (true, 10). Any other object stops looking, and Look_at_player then fades the
        // weight to zero.
        if (go.tag == "Player")
        {
            base_IK.target = go.GetComponent<IK_Manager>().talk_phone_point.transform.parent;
            base_IK.timer.StartTimer(true, 10);
            base_IK.isLook_to_player = true;
        }
        else
        {
            base_IK.isLook_to_player = false;
        }
	}
	
	public void Take_message(string name_message) // set many time
	{
		#region animatio
		// Fetched here because this can run before Start, for example from another script.
		if (!anim)
		{
			anim = GetComponent<Animator> ();
		}
		
		if (name_message == "BenchSittingIdle")
		{
			base_IK.is_IK_BenchSittingIdle = true;
		}
		
		if (name_message == "PhoneIdle")
		{
			if (base_IK.pos_right_hand)
			{
				// Parented to the hand at its pose so the prop follows the animated hand.
				base_IK.talk_phone = (GameObject)Instantiate(Resources.Load("Prefabs/Custimization/Phone_talk"), base_IK.pos_right_hand.position, base_IK.pos_right_hand.rotation, base_IK.pos_right_hand);
			}
			base_IK.is_IK_PhoneIdle = true;
		}
		
		if (name_message == "OfficeSittingReadingLeanBackIdle" && base_IK.pos_right_hand)
		{
			base_IK.talk_phone = (GameObject)Instantiate(Resources.Load("Prefabs/Custimization/Phone_tab"), base_IK.pos_right_hand.position, base_IK.pos_right_hand.rotation, base_IK.pos_right_hand);
		}

		if (name_message == "CoffeeIdle" && base_IK.pos_right_hand)
		{
			base_IK.talk_phone = (GameObject)Instantiate(Resources.Load("Prefabs/Custimization/Coffee"), base_IK.pos_right_hand.position, base_IK.pos_right_hand.rotation, base_IK.pos_right_hand);
		}
		
		// Plays the state named by the message for every name, including names with no IK or prop
		// setup.
		anim.Play (name_message);
		#endregion
	}

	#region pick up objects
	public void Take_message_pick_up(string name_message) // set many time
	{
		if (!pool) 
		{
			// The Pool is taken from the main camera on first use.
			pool = Camera.main.GetComponent<Pool>();
		}

		if (name_message == "Drop")
		{
			if (is_Pick_Up)
			{
				Drop_obj(false);
			}
		}
		else if (!is_Pick_Up)
		{
			// Spawns only when the hands are empty; "Drop" with nothing held does nothing.
			Take_obj(pool.Instantiate_obj(name_message));
		}
	}
	
	public void Take_obj(GameObject obj) // Take object function
	{
		t_obj = obj;

		// Pooled objects may arrive inactive, so they are switched on first.
		if (!obj.activeSelf)
		{
			obj.SetActive (true);
		}

		if (obj.GetComponent<Rigidbody>())
		{
			// Kinematic and collider off stop physics from pulling the object away from the hand.
			obj.GetComponent<Rigidbody>().isKinematic = true;
		}

		// Next lines setting the object in to our hands.

		obj.transform.SetParent (pick_Up_Point.transform);

		obj.transform.position = pick_Up_Point.transform.position;
		obj.transform.rotation = pick_Up_Point.transform.rotation;

		if (obj.GetComponent<Collider>())
		{
			obj.GetComponent<Collider>().enabled = false;
		}

		is_Pick_Up = true;

		// The object must have children named IK_GOAL_LH and IK_GOAL_RH, which OnAnimatorIK reads
		// every pass.
		IK_Goal_Stealing_LH = obj.transform.FindChild ("IK_GOAL_LH").transform;
		IK_Goal_Stealing_RH = obj.transform.FindChild ("IK_GOAL_RH").transform;

		if (obj.GetComponent<Pick_up_object>())
		{
			type_pick_up = obj.GetComponent<Pick_up_object>().type;
			obj.SendMessage ("transform_object", "0");
		}
		
		if (!caps_col)
		{
			caps_col = pick_Up_Point.GetComponent<CapsuleCollider> ();
		}

		if (caps_col)
		{
			caps_col.enabled = true;
		}
	}
	
	public void Drop_obj(bool isActive)
	{
		// Return pick up object on normal mode

		GameObject obj = t_obj;
		
		if (obj)
		{
			// transform.root has no parent, so this moves the object to the top level of the
			// scene.
			obj.transform.SetParent (transform.root.parent);

			if (obj.GetComponent<Rigidbody>())
			{
				obj.GetComponent<Rigidbody>().isKinematic = false;
			}

			if (obj.GetComponent<Collider>())
			{
				obj.GetComponent<Collider>().enabled = true;
			}

			is_Pick_Up = false;
			
			// | binds tighter than &&, so this needs Pick_up_object and a Concrete or Water type.
			if (obj.GetComponent<Pick_up_object>() && type_pick_up == Type_pick_Obj.Concrete | type_pick_up == Type_pick_Obj.Water)
			{
				obj.SendMessage ("transform_object", "1");
			}
			
			// Take_message_pick_up passes false, so dropped objects are hidden.
			obj.SetActive (isActive);
			t_obj = null;

			if (caps_col)
			{
				caps_col.enabled = false;
			}
		}
	}
	#endregion
}
