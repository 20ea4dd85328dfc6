/*
 * Lets the player grab and drag an object through a hinge joint. Grabbing with "0" finds the
 * player from the camera target and uses AimPoser to pick a side from the player's position in
 * local space. It then snaps the player to that side's stand point, sets IK hand goals, joins the
 * object to the player's rigidbody, and slows turning and movement. Any other id undoes this. The
 * object becomes kinematic two seconds after Start and three seconds after each release.
 */
using UnityEngine;

public class Pull_up_object : MonoBehaviour {
	public float turn_m_speed_pull,turn_s_speed_pull;
	public Pos_directional_source[] pos_directional_sources;
	[System.Serializable]
	public class Pos_directional_source{
		public Transform pos_direction;
		public Transform[] hand_pos;
	}
	private float turn_m_speed_normal,turn_s_speed_normal;
	private AimPoser scr_AimPoser;
	private ThirdPersonCharacter scr_ThirdPersonCharacter;
	private ThirdPersonUserControl scr_ThirdPersonUserControl;
	private IK_Manager scr_IK_Manager;
	private HingeJoint hingeJoint;
	[HideInInspector]public Type_pick_Obj type=Type_pick_Obj.Garbage;

	private Rigidbody m_Rigidbody;
	private float timer;
	private bool isStartTimer;

	void Start(){
		m_Rigidbody=gameObject.GetComponent<Rigidbody>();

		isStartTimer=true;
		timer=Time.time+2f;
	}
	void Update () {
		if(isStartTimer && timer<Time.time){
			m_Rigidbody.isKinematic=true;
			isStartTimer=false;
		}
	}
	public void transform_object (string id_t) {
		if(id_t=="0"){
			if(!scr_ThirdPersonCharacter){
				// References are cached on the first grab, so a release before any grab finds them
				// unset.
				scr_ThirdPersonCharacter=Camera.main.GetComponent<PlayerCamera>().target.GetComponent<ThirdPersonCharacter>();
			}
			if(!scr_ThirdPersonUserControl){
				scr_ThirdPersonUserControl=scr_ThirdPersonCharacter.GetComponent<ThirdPersonUserControl>();
			}
			
			if(!scr_IK_Manager){
				scr_IK_Manager=scr_ThirdPersonCharacter.GetComponent<IK_Manager>();
			}
			if(!scr_AimPoser){
				scr_AimPoser=GetComponent<AimPoser>();
			}
			// The pose id indexes pos_directional_sources, so its entries must line up with the
			// AimPoser poses, with left and right hand at 0 and 1.
			int id_temp=scr_AimPoser.GetPose(transform.InverseTransformDirection(scr_ThirdPersonCharacter.transform.position-transform.position)).id_pose;

			scr_ThirdPersonUserControl.transform.position=pos_directional_sources[id_temp].pos_direction.position;
			scr_ThirdPersonUserControl.transform.rotation=pos_directional_sources[id_temp].pos_direction.rotation;

			scr_IK_Manager.IK_Goal_Stealing_LH=pos_directional_sources[id_temp].hand_pos[0];
			scr_IK_Manager.IK_Goal_Stealing_RH=pos_directional_sources[id_temp].hand_pos[1];

			CreateHingleJoint(true);

			// Normal turn speeds are saved on each grab, so grab and release must alternate for
			// them to be restored.
			turn_m_speed_normal=scr_ThirdPersonCharacter.m_MovingTurnSpeed;
			turn_s_speed_normal=scr_ThirdPersonCharacter.m_StationaryTurnSpeed;

			scr_ThirdPersonCharacter.m_MovingTurnSpeed=turn_m_speed_pull;
			scr_ThirdPersonCharacter.m_StationaryTurnSpeed=turn_s_speed_pull;

			scr_ThirdPersonUserControl.move_multipler=0.5f;

			m_Rigidbody.isKinematic=false;
			isStartTimer=false;
		}else{
			isStartTimer=true;
			timer=Time.time+3f;

			CreateHingleJoint(false);

			scr_ThirdPersonCharacter.m_MovingTurnSpeed=turn_m_speed_normal;
			scr_ThirdPersonCharacter.m_StationaryTurnSpeed=turn_s_speed_normal;
			
			scr_ThirdPersonUserControl.move_multipler=1;
		}
		// Leg offset follows the move speed multiplier, so a multiplier of 1 gives 0.2.
		scr_ThirdPersonCharacter.m_RunCycleLegOffset=scr_ThirdPersonCharacter.m_MoveSpeedMultiplier/5f;
	}
	void CreateHingleJoint (bool isCreate) {
		if(isCreate){
			hingeJoint=gameObject.AddComponent<HingeJoint>();
			// The anchor is in this object's local space, and the hinge swings around its local z
			// axis.
			hingeJoint.anchor=new Vector3(0.51f,0.5f,3);
			hingeJoint.axis=new Vector3(0,0,1);
			hingeJoint.connectedBody=scr_ThirdPersonCharacter.GetComponent<Rigidbody>();
			hingeJoint.enableCollision=true;
		}else{
			Destroy(hingeJoint);
		}
	}
}
