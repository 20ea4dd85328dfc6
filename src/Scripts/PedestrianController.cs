/*
 * Moves a pedestrian from traffic AI callbacks and handles hits, knockdowns, death and respawn.
 * Start subscribes to the AI events. OnAIUpdate stores the steering and net throttle that Update
 * turns into rotation and forward force, and UpdateSpeed reports forward velocity back.
 * ApplyDamage either knocks the pedestrian down or makes it move faster for five seconds. At zero
 * HP a coroutine waits ten seconds, drops loot and respawns it at the RESPAWN object with 100 HP.
 */
using UnityEngine;
using System.Collections;



public class PedestrianController : MonoBehaviour
	{
		private Animator animator;
		
		public GameObject loot;
		
		private float timer_add_damage;
		public AudioSource damage_sound;
		public AudioClip clip_damage,clip_dead;
		public float HP_enemy;
		
		private float direction, speed;
		private Rigidbody body;
		
		private Transform resp;
		private Transform my_transform;
		private bool add_damage,drop,dead;
		[HideInInspector]public bool isCanMove=true;

		private void Start()
		{
			animator = GetComponent<Animator>();
			body = GetComponent<Rigidbody>();
			my_transform=transform;
			resp=GameObject.Find("RESPAWN").transform;
			timer_add_damage=5;
			HP_enemy=100;
			drop=false;
			dead=false;
			add_damage=false;
			my_transform.rotation=Quaternion.Euler(0f,0f,0f);
			isCanMove=true;
			TSTrafficAI trafficAI=GetComponent<TSTrafficAI>();
			trafficAI.OnUpdateAI+=OnAIUpdate;
			trafficAI.UpdateCarSpeed+=UpdateSpeed;
		}
		
		private void UpdateSpeed(out float carSpeed)
		{
			carSpeed = my_transform.InverseTransformDirection(this.body.velocity).z;
		}

		private void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
		{
			// Net drive is throttle minus brake kept in 0..1. For example, 0.8 and 0.3 give 0.5,
			// which is a force of 5 normally or 12 while hurt.
			speed = Mathf.Clamp01(throttle - brake);
			direction = steering;
		}

		private void Update()
		{
			// dead is recomputed from HP each frame, so restoring HP resumes movement.
			dead=HP_enemy<=0? true:false;
			if(!drop && !dead){
				if(isCanMove){
					if(!add_damage){
						my_transform.Rotate(Vector3.up*direction);
						body.AddRelativeForce(Vector3.forward*(speed*10));
						animator.SetFloat("bSpeed",0.5f);
					}else{
						animator.SetFloat("bSpeed",1);
						timer_add_damage-=Time.deltaTime;
						if(timer_add_damage<=0){
							add_damage=false;
							animator.SetFloat("bSpeed",0.5f);
						}
						my_transform.Rotate(Vector3.up*(direction*4));
						body.AddRelativeForce(Vector3.forward*(speed*24));
					}
				}
				// Keeps the body upright: whenever the constraints differ, rotation is zeroed and
				// only X and Z rotation are frozen.
				if(body.constraints!=(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ)){
					my_transform.rotation=Quaternion.Euler(0f,0f,0f);
					body.constraints=RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				}
			}
		}
		
		private void ApplyDamage(float damage)
		{
			// 99 is treated as a knockdown: physics is suspended, the collider becomes a trigger
			// and a fixed 15 HP is taken.
			if(damage==99){
				body.useGravity=false;
				body.isKinematic=true;
				my_transform.GetComponent<CapsuleCollider>().isTrigger=true;
				drop=true;
				animator.Play("Drop");
				HP_enemy=HP_enemy-15;
				
				StartCoroutine(drop_false());
			}else{
				timer_add_damage=5;
				add_damage=true;
				// Damage is truncated to an int, so 12.7 removes 12.
				HP_enemy=HP_enemy-(int)damage;
			}
			damage_sound.clip=clip_damage;
			damage_sound.Play();
			if(HP_enemy<=0){
				if(damage==99){
					animator.Play("drop_dead");
				}else{
					animator.Play("dead");
				}
				body.isKinematic=true;
				body.useGravity=false;
				animator.applyRootMotion=true;
				StartCoroutine(dead_enmy());
			}
		}
		IEnumerator dead_enmy(){
			damage_sound.clip=clip_dead;
			damage_sound.Play();
			my_transform.GetComponent<CapsuleCollider>().enabled=false;
			body.isKinematic=true;
			yield return new WaitForSeconds(10f);
			Instantiate(loot,my_transform.position,my_transform.rotation);
			my_transform.GetComponent<CapsuleCollider>().enabled=true;
			my_transform.position=resp.position;
			my_transform.rotation=Quaternion.Euler(0f,0f,0f);
			add_damage=false;
			body.isKinematic=false;
			body.useGravity=true;
			animator.applyRootMotion=false;
			dead=false;
			HP_enemy=100;
		}
		IEnumerator drop_false(){
			// After 3.5 seconds physics returns only if HP is still above zero, since a dead body
			// stays kinematic until respawn.
			yield return new WaitForSeconds(3.5f);
			if(HP_enemy>0){
				body.useGravity=true;
				body.isKinematic=false;
			}
			my_transform.GetComponent<CapsuleCollider>().isTrigger=false;
			drop=false;
		}
	}
