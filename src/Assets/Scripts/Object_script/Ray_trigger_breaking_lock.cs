/*
 * Runs a lock-breaking or hacking interaction at a box-shaped trigger. Every refresh_time seconds,
 * Update tests the box for a collider on mask: one entering shows button_action, and leaving hides
 * it. Pressing the button spawns the minigame prefab chosen by break_type in Start. Update then
 * polls the Breaking_lock, Hacking or Breaking_scroll_lock component on that prefab and closes the
 * trigger through Deactive_me. An "active" message starts an alarm countdown on timer_signalling,
 * and while it runs signalling_material flashes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ray_trigger_breaking_lock : MonoBehaviour 
{
	public enum Breack_type {b_lock, b_code, b_safe_code};
	public enum Hyman_type {pedestrian, builder};
	public Breack_type break_type;
	public LayerMask mask;
	public MeshRenderer meshRenderer;
	public float refresh_time;
	private float timer;
	public Button button_action;
	private bool isLoaded;
	[HideInInspector]public GameObject load_object;
	public Rigidbody rigidbody_door;
	private Transform last_detect;
	private string path_load;
	[Header("Only one object")]public bool isDetect_Exit;
	public Collider col_old;
	private Vector3 halfDimention;
	private Breaking_lock scr_Breaking_lock;
	private Hacking scr_Hacking;
	private Breaking_scroll_lock scr_Breaking_scroll_lock;
	private UI_element scr_UI_element;

	public GameObject message_taker;			//    Mission_stealing_manager
	public Timer_manager timer_signalling;		// Перадаём таймер

	public int refresh_timer_count;				// Сработает 1 раз
	public Material signalling_material;		// Мигалка
	private bool is_a_down_signaling_mat;
	private bool isTimer_to_signal;
	public AudioClip[] clips;							// Список звуков
	public AudioSource aSource;							// Канал звука
	private bool isReady_disable_time_color;
	public bool isDisable_time_color=true;

	public GameObject message_taker_steal_noice;



	public bool isTuttorial;
	[HideInInspector]public bool isTuttorial_fail;

	void Start()
	{
		// Falls back to the shared button on Mission_stealing when none is assigned in the
		// inspector.
		if(!button_action) button_action = Mission_stealing.button_action_stealing;
		// A code lock with no timer text is wired to Mission_stealing's message text. The child of
		// that text's first child holds the add-time Text and Animator.
		if(break_type==Breack_type.b_code)
		if(!timer_signalling.text_timer)
			{
				timer_signalling.text_timer = Mission_stealing.text_message;
				timer_signalling.text_add_time = Mission_stealing.text_message.transform.GetChild(0).GetChild(0).GetComponent<Text>();
				timer_signalling.anim_add_time = Mission_stealing.text_message.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
			}

		scr_UI_element = Camera.main.GetComponent<UI_element>();
		// This is the Resources path that Button_action instantiates, one per break type.
		if(break_type == Breack_type.b_lock) path_load = "Prefabs/Rooms/Lock";
		else if(break_type == Breack_type.b_code) path_load = "Prefabs/Rooms/Lock_code";
		if(break_type == Breack_type.b_safe_code) path_load = "Prefabs/Rooms/Lock_safe_code";
		// OverlapBox takes half extents, so half the local scale makes the test box match this
		// object's scale.
		halfDimention = transform.localScale/2;
	}

	/// <summary>
	/// The buffer has one slot, so OverlapBoxNonAlloc records at most one collider and only that
	/// first hit is tracked.
	/// </summary>
	private Collider[] colliders = new Collider[1];
	void Update()
	{
		// Limits the overlap test to once per refresh_time seconds; with a value of 0 it runs
		// every frame.
		if(timer < Time.time)
		{
			Detecter_Enter();
			timer = Time.time + refresh_time;
		}
	
		// While the minigame object exists, its component decides the outcome. Breaking_lock is
		// checked first, then Hacking, then Breaking_scroll_lock.
		if (load_object)
		{
			if(scr_Breaking_lock)
			{
				if(scr_Breaking_lock.isFinish)
				{
					if(rigidbody_door)
					{
						rigidbody_door.isKinematic=false;
						// Pushes the freed door along the forward direction of the collider that
						// entered the trigger.
						if(col_old) rigidbody_door.AddForce(col_old.transform.forward*1000);
					}
					// A mask of -1 turns every layer back on, after Button_action set it to 0 for
					// a mechanical lock.
					Camera.main.cullingMask = -1;
					Deactive_me();
				}
			}
			else 
				if(scr_Hacking)
			{
					if(scr_Hacking.isFinish)
					{
						isTimer_to_signal=false;
						timer_signalling.text_timer.gameObject.SetActive(false);
						Deactive_me();
					}
					if(scr_Hacking.isFail)
					{
						// Outside the tutorial, a failed hack raises the global cops flag. In the
						// tutorial it only records the failure in isTuttorial_fail.
						if(!isTuttorial)
						{
						Deactive_me();
						Mission_stealing.isEnable_cops=true;

						}
						else
						{
							isTuttorial_fail=true;
							Deactive_me();
						}
					}
			}
				else
				{
					if(scr_Breaking_scroll_lock)
					{
						if(scr_Breaking_scroll_lock.isFinish)
						{
							Deactive_me();
						}
					}
				}
		}
		else if (isLoaded)
		{
			// Runs when the minigame object is gone while isLoaded is still set. It restores the
			// button, the full culling mask and, if this trigger switched it off, the day
			// lighting, all once.
			Transform_UI(true);
			isLoaded=false;
			Camera.main.cullingMask = -1;
			if(!isReady_disable_time_color &&  isDisable_time_color) scr_UI_element.Enable_change_light(true);
		}

		
		// The else below belongs to the inner if. When Update_timer returns false, it sends -102
		// to the noise object and switches this trigger off.
		if(isTimer_to_signal)
		if(timer_signalling.Update_timer())
		{
				// ЗАСТАВКА ТАЙМЕРА 
				Lerp_colors();
			

			if(Mission_stealing.isEnable_cops) timer_signalling.isStartTimer=false;

			// Bonus time is granted once: refresh_timer_count goes from 0 to 1 the first time the
			// hack's connection_state reaches 2.
			if(refresh_timer_count==0)
			if(scr_Hacking)
			{
				
				if(scr_Hacking.class_hack_pone_code.connection_state==2)
				{
					float timer_add=0;
					// A higher thief level adds less time. For example, level 1 adds 280, and
					// level 3 or any higher value adds 180.
					switch(PlayerPrefs.GetInt("Thieflvl"))
					{
					case 0:timer_add = 310;
						break;
					case 1:timer_add = 280;
							break;
					case 2:timer_add = 220;
							break;
					default:timer_add = 180;
							break;
					}
					timer_signalling.Add_time(timer_add);
					refresh_timer_count=1;
					// Добавление таймера
					if(aSource)
					{
							// clips[1] is the one-shot add-time sound. With fewer clips, the
							// looping alarm started in Take_Message is simply stopped.
							if(clips.Length>1)
						{
							aSource.clip = clips[1];
							aSource.Play();
							aSource.loop  = false;
						}
						else aSource.Stop();
							
					}
					
					// Stops the timer text animation and resets the text to its normal scale.
					timer_signalling.text_timer.GetComponent<Animator>().Play("Null");
					timer_signalling.text_timer.GetComponent<Animator>().enabled = false;
					timer_signalling.text_timer.transform.localScale = new Vector3(1f,1f,1f);
				}
			}
		}
			else
		{
			if(message_taker_steal_noice)message_taker_steal_noice.SendMessage("Take_Message",-102f);

			Transform_UI(false);
			gameObject.SetActive(false);
		}


	// A tutorial code lock flashes the light every frame, with no countdown running.
	if(break_type == Breack_type.b_code & isTuttorial)Lerp_colors();
	}


	/// <summary>
	/// Moves the _TintColor alpha back and forth between about 0.35 and 0.8. Each frame it lerps
	/// toward the current target at deltaTime*8. Because a lerp never quite reaches its target,
	/// direction flips once alpha passes 0.38 on the way down or 0.78 on the way up.
	/// </summary>
	private void Lerp_colors()
	{
		if(is_a_down_signaling_mat)
		{
			signalling_material.SetColor("_TintColor",new Color(255f,0f,0f,Mathf.Lerp(signalling_material.GetColor("_TintColor").a, 0.35f, Time.deltaTime*8)));
				if(signalling_material.GetColor("_TintColor").a <0.38f)
				{
					is_a_down_signaling_mat = false;
				}
		}
			else
		{
			signalling_material.SetColor("_TintColor",new Color(255f,0f,0f,Mathf.Lerp(signalling_material.GetColor("_TintColor").a, 0.8f, Time.deltaTime*8)));
			if(signalling_material.GetColor("_TintColor").a >0.78f)
				{
					is_a_down_signaling_mat = true;
				}
		}
	}

	// Уничтожение окна
	private void Deactive_me()
	{
		// Opening a safe adds 20 to 119 to the saved money, because the int overload of
		// Random.Range excludes its upper bound.
		if(break_type == Breack_type.b_safe_code)
			PlayerPrefs.SetInt("player_money",PlayerPrefs.GetInt("player_money")+Random.Range(20,120));
		// message_taker is notified only while it is active in the hierarchy.
		if(message_taker)
		if(message_taker.activeInHierarchy) message_taker.SendMessage("Take_Message","active");
		if(timer_signalling.text_timer) timer_signalling.isStartTimer=false;
		Camera.main.SendMessage("Button_look_camera_forward",1);

		if(!isReady_disable_time_color && isDisable_time_color) scr_UI_element.Enable_change_light(true);
		gameObject.SetActive(false);
	}


	// Комбинированный обнаружитель входа и выхода
	private void Detecter_Enter()
	{
		// The hit is written into colliders[0]. Detecter_Exit compares it with col_old, and then
		// the slot is cleared so the next test starts empty.
		Physics.OverlapBoxNonAlloc (transform.position, halfDimention , colliders, transform.rotation, mask);

		Detecter_Exit();

		if (colliders[0] != null)
			colliders [0] = null;
	}

	// Обнаружитель выхода
	private void Detecter_Exit()
	{
		// col_old holds the collider currently inside. An empty slot while col_old is set means an
		// exit; a filled slot while col_old is null means an entry. While something stays inside,
		// nothing changes.
		if(col_old)
		{
			// On exit, the button is hidden only when isDetect_Exit is set, but the mesh is shown
			// again either way.
			if(colliders[0] == null)
			{
				//Отправляем сообщение о выходе
				if(isDetect_Exit)
				Send_Messages(0);
				col_old = null;
				if(meshRenderer) meshRenderer.enabled = true;
			}
			
		}
		else 
		if(colliders[0] != null)
		{
			col_old = colliders[0];
			//Отправляем сообщение о входе
			Send_Messages(1);
			if(meshRenderer) meshRenderer.enabled = false;
		}
	}

	public void Send_Messages(int id_trigger)
	{
		// 1 shows the button and wires it; any other value hides it.
		if(id_trigger==1) Transform_UI(true); else Transform_UI(false);
	}


	/// <summary>
	/// Spawns the minigame prefab from path_load and caches whichever of the three controller
	/// components it has, for Update to poll.
	/// </summary>
	public void Button_action()
	{
		load_object = Instantiate(Resources.Load(path_load)) as GameObject;
		scr_Breaking_lock = load_object.GetComponent<Breaking_lock>();
		scr_Hacking = load_object.GetComponent<Hacking>();
		scr_Breaking_scroll_lock = load_object.GetComponent<Breaking_scroll_lock>();
		if(scr_Breaking_lock) if(isTuttorial) load_object.SendMessage("Active_tuttorial");
		// A mask of 0 hides every layer from the main camera while a mechanical lock is being
		// picked.
		if(break_type == Breack_type.b_lock) Camera.main.cullingMask =0;
		if(scr_Hacking) scr_Hacking.class_hack_pone_code.timer_manager = timer_signalling;
		// Records whether day-colour editing was already off. The lighting is then switched off
		// here, and back on later, only when this trigger is the one that switched it off.
		if(!scr_UI_element.isDayColorEdit) isReady_disable_time_color = true;else isReady_disable_time_color = false;
		if(isDisable_time_color & !isReady_disable_time_color) scr_UI_element.Enable_change_light(false);
		// isLoaded lets Update detect later that load_object has been destroyed.
		isLoaded = true;
		Transform_UI(false);
	}


	/// <summary>
	/// Hiding removes every listener from the button, and showing adds Button_action again, so this
	/// trigger's listener is attached only while the button is shown for it.
	/// </summary>
	private void Transform_UI(bool isTransform_To_Canvas)
	{
		if(isTransform_To_Canvas)
		{
			button_action.gameObject.SetActive(true);
			button_action.onClick.AddListener(	()=>{ Button_action();	});	
		}
		else
		{
			button_action.onClick.RemoveAllListeners();
			button_action.gameObject.SetActive(false); 
		}
	}


	public void Take_Message(string id_name)
	{
		// Only "active" starts the alarm, and only when the timer has a text to show. The
		// countdown starts at a random 15 to 24.
		if(id_name == "active")
			if(timer_signalling.text_timer)
			{
				
				isTimer_to_signal = true;
				if(aSource)
				{
					// clips[0] loops as the alarm. Without clips, the source plays whatever clip
					// it already holds.
					if(clips.Length>0)
					{
						aSource.clip = clips[0];
						aSource.loop  = true;
					}
					aSource.Play();
				}
				timer_signalling.text_timer.gameObject.SetActive(true);	
				timer_signalling.StartTimer(true,Random.Range(15,25));
			}


	}


}
