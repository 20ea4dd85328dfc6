/*
 * Drives a four-wheeled vehicle through WheelColliders. Input comes either from the player through
 * motorInput or from a traffic AI component that calls OnAIUpdate and UpdateCarSpeed. Update
 * converts body speed to km/h and sets drag, engine RPM, gear, audio pitch and the torque on
 * wheels 0 and 1. It then switches between player and AI control from controlsEnabled, with
 * upSideAI recording which hand-over was last applied. Wheels 0 and 1 steer; wheels 2 and 3 get
 * engine torque only under AI throttle.
 */
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public WheelCollider[] Wheel_coll;
	public Transform[] Wheel_Mesh;
	public float[] GearRatio = {4.31f, 2.71f, 1.88f, 1.41f, 1.13f, 0.93f};
	public float EngineTorque = 600.0f;
	public float MaxEngineRPM = 3000.0f;
	public float MinEngineRPM = 1000.0f;
	public float SteerAngle = 10;

	public float Speed;

	public float maxSpeed = 100;
	
	[HideInInspector]
	public float brakeTorque = 200f;
	[HideInInspector]
	public float brake, steering, inputSteer,RotationValue,motorInput,EngineRPM;
	[HideInInspector]
	public bool upSideAI;
	[HideInInspector]
	public bool controlsEnabled;
	
	public int CurrentGear = 0;
	public Transform COM;

	public AudioSource engine_audio;
	
	Vector2 Acc;
	Transform resp;
	Transform myTransform;
	Rigidbody my_rigid;
	TSTrafficAI trafficAI;
	TSNavigation TSNavigation_scr;
	Vector3 localspeed;

	void Awake ()
	{
		myTransform = transform;
		my_rigid = GetComponent<Rigidbody>();
		trafficAI = GetComponent<TSTrafficAI>();
		TSNavigation_scr = GetComponent<TSNavigation>();
	}
	void Start ()
	{
		if(trafficAI!=null){
			trafficAI.OnUpdateAI += OnAIUpdate;
			trafficAI.UpdateCarSpeed += UpdateCarSpeed;
		}else{
			Wheel_coll[0].brakeTorque = 100;
			Wheel_coll[1].brakeTorque = 100;
		}
		// Moves the rigidbody's centre of mass to the COM marker's local position.
		my_rigid.centerOfMass =new Vector3(COM.localPosition.x,COM.localPosition.y,COM.localPosition.z);
		controlsEnabled = false;
		upSideAI = true;

	}
	
	void Update ()
	{
		// Velocity is in metres per second, and multiplying by 3.6 gives km/h.
		Speed = my_rigid.velocity.magnitude * 3.6f;		
		// Drag rises with speed as Speed/300 and is then clamped to 0.05..5. For example, 90 km/h
		// gives 0.3.
		my_rigid.drag = Speed / 300;
		
		// Averages the rpm of wheels 0 and 1 and multiplies by the current gear ratio.
		EngineRPM = ((Wheel_coll[0].rpm + Wheel_coll[1].rpm)/2) * GearRatio[CurrentGear];
		my_rigid.drag = Mathf.Clamp(my_rigid.drag, 0.05f, 5f);
		

		Wheel_Mesh[0].localRotation = Quaternion.Euler(0, Wheel_coll[0].steerAngle, 0);
		Wheel_Mesh[1].localRotation = Quaternion.Euler(0, Wheel_coll[1].steerAngle, 0);
		ShiftGears();

		// Pitch is speed divided by a fifth of maxSpeed. With maxSpeed 100, 20 km/h gives 1.0, and
		// the cap of 1.5 is reached at 30 km/h.
		engine_audio.pitch = Mathf.Abs(Speed / (maxSpeed/5));
		if(engine_audio.pitch>1.5f){
			engine_audio.pitch = 1.5f;
		}
		if(Speed > maxSpeed){
			Wheel_coll[0].motorTorque = 0;
			Wheel_coll[1].motorTorque = 0;
		}else{
			// Lower ratios give more torque per unit of input. Gear 0 gives 600/4.31, about 139,
			// and the sign is the inverse of motorInput.
			Wheel_coll[0].motorTorque =  EngineTorque /GearRatio[CurrentGear] *-motorInput;
			Wheel_coll[1].motorTorque =  EngineTorque /GearRatio[CurrentGear] *-motorInput;
		}

		if(controlsEnabled){
		
			// Hands the car to the player a single time: detaches and disables the AI and
			// navigation, releases all brakes, and sets upSideAI so this block does not repeat.
			if(trafficAI!=null && !upSideAI){
				trafficAI.OnUpdateAI -= OnAIUpdate;
				trafficAI.UpdateCarSpeed -= UpdateCarSpeed;
				trafficAI.enabled = false;
				TSNavigation_scr.enabled = false;
				Wheel_coll[0].brakeTorque = 0;
				Wheel_coll[1].brakeTorque = 0;
				Wheel_coll[2].brakeTorque = 0;
				Wheel_coll[3].brakeTorque = 0;
				upSideAI = true;
			}
				
			
		}else{
			
			// Returns control to the AI once when player control is off. Otherwise the else branch
			// runs every frame, zeroing player input and holding all four wheels with brake torque
			// 100.
			if(trafficAI!=null && upSideAI){
				trafficAI.enabled = true;
				trafficAI.OnUpdateAI += OnAIUpdate;
				trafficAI.UpdateCarSpeed += UpdateCarSpeed;
				TSNavigation_scr.enabled = true;
				my_rigid.centerOfMass =new Vector3(COM.localPosition.x,COM.localPosition.y,COM.localPosition.z);
				upSideAI = false;
				Wheel_coll[0].brakeTorque = 0;
				Wheel_coll[1].brakeTorque = 0;
				Wheel_coll[2].brakeTorque = 0;
				Wheel_coll[3].brakeTorque = 0;
				
			}else{
				motorInput = 0;
				inputSteer = 0;
				Wheel_coll[0].brakeTorque = 100;
				Wheel_coll[1].brakeTorque = 100;
				Wheel_coll[2].brakeTorque = 100;
				Wheel_coll[3].brakeTorque = 100;
			}
		}
		// Above 20 km/h, negative input brakes the rear wheels. Otherwise, under player or AI
		// control, the rear brakes are released.
		if (motorInput < 0 && Speed > 20) { //brake when 'stopping'
			Wheel_coll[2].brakeTorque = 100;
			Wheel_coll[3].brakeTorque = 100;
		}else if(controlsEnabled || trafficAI!=null){
			Wheel_coll[2].brakeTorque = 0;
			Wheel_coll[3].brakeTorque = 0;
			
			if(motorInput >= 0){
				Wheel_coll[2].brakeTorque = 0;
				Wheel_coll[3].brakeTorque = 0;
			}
		}
			
			

	}
	
	/// <summary>
	/// Maps steering -1..1 to -40..40 degrees and brake 0..1 to 0..200 torque on all wheels. Below
	/// 50 km/h every wheel gets 500/ratio times throttle. Above 50 km/h only the rear wheels are
	/// cut, so wheels 0 and 1 keep their last torque.
	/// </summary>
	public void OnAIUpdate(float steering,float brake,float throttle,bool isUpSideDown){
		
		float Usteering = 40*Mathf.Clamp(steering,-1f,1f);
		float Ubrake = brakeTorque* brake;
		
		Wheel_coll[0].steerAngle = Usteering;
		Wheel_coll[1].steerAngle = Usteering;
		Wheel_coll[0].brakeTorque = Ubrake;
		Wheel_coll[1].brakeTorque = Ubrake;

		if(Speed < 50){
			for(int i=0; i < Wheel_coll.Length;i++){
				Wheel_coll[i].motorTorque = 500 /GearRatio[CurrentGear] * throttle ;
			}
		}else{
			Wheel_coll[2].motorTorque = 0;
			Wheel_coll[3].motorTorque = 0;
		}
		Wheel_coll[2].brakeTorque = Ubrake;
		Wheel_coll[3].brakeTorque = Ubrake;

		if(Ubrake != 0){ 
			// this.brake is the field, not the parameter. It jumps to 1 while braking and then
			// falls by 0.05 per call, so it takes 20 calls to clear.
			this.brake +=1;
		}else{       
			this.brake -=0.05f;
		}
		this.brake = Mathf.Clamp01(this.brake);
	}
	
	/// <summary>
	/// The local velocity has the same length as the world one, so this gives speed in m/s, not the
	/// km/h stored in Speed.
	/// </summary>
	public void UpdateCarSpeed(out float carSpeed){
		
		localspeed = myTransform.InverseTransformDirection( my_rigid.velocity );
		carSpeed = localspeed.magnitude;
	}
	
	void ShiftGears() {
		
		// Upshift takes the first gear, from the highest ratio down, that keeps wheel 0's rpm
		// times the ratio under MaxEngineRPM. At 800 rpm, 4.31 gives 3448 and 2.71 gives 2168, so
		// the result is gear 1.
		if ( EngineRPM >= MaxEngineRPM ) {

			int AppropriateGear = CurrentGear;
			
			for ( int i = 0; i < GearRatio.Length; i ++ ) {
				if ( Wheel_coll[0].rpm * GearRatio[i] < MaxEngineRPM ) {
					AppropriateGear = i;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
		
		// Downshift scans from the lowest ratio upward and takes the first gear that lifts RPM
		// above MinEngineRPM. At 300 rpm only 4.31 gives 1293, so the result is gear 0. If no gear
		// qualifies, the current gear stays.
		if ( EngineRPM <= MinEngineRPM ) {
			int AppropriateGear = CurrentGear;
			
			for ( int j = GearRatio.Length-1; j >= 0; j -- ) {
				if ( Wheel_coll[0].rpm * GearRatio[j] > MinEngineRPM ) {
					AppropriateGear = j;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
	}

}
