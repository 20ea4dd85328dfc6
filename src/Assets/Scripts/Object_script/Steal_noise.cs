/*
 * Tracks the noise the player makes while robbing a home, and calls the police when the meter
 * fills. Start reads the thief level and, depending on the level and a random roll, removes the
 * owner, the triggers and the alarm; level 0 is a tutorial that switches the meter off. Update
 * raises noise_value with the player's speed, lets it fall when the player stands still, and shows
 * it on the shared noise bar. Take_Message receives numeric codes that change the rate, reset the
 * meter or call the police directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class Steal_noise : MonoBehaviour 
{
	private Rigidbody pl_Rigidbody;
	public float noise_value;
	public float noise_multipler;
	public Animator anim_victim;
	public Transform pos_victim;
	private Image image_noice_line; 
	[HideInInspector]public bool isEnable_Cops;
	public GameObject[] triggers;      // Триггеры, которые нужно отключить//
	public GameObject signalling;
	private bool isVictim_in_home = true;
	private bool isTuttorial;

	// Use this for initialization
	void Start () 
	{
		image_noice_line = Mission_stealing.noise_line;
		pl_Rigidbody = Mission_stealing.anim_player.GetComponent<Rigidbody>();


		// A level above 3 matches no case and leaves the owner, the triggers and the alarm active.
		switch(PlayerPrefs.GetInt("Thieflvl"))
		{
		
		// Если Новичок - обучение
		case 0:
			for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(false);
			anim_victim.gameObject.SetActive(false);
			signalling.SetActive(false);
			isTuttorial = true;
			break;
		//Если уровень один - 1 из 4 шанс, что хозяина нет
		case 1:
			// Random.Range(0,4) gives 0 to 3, so the owner is away one time in four; the alarm is
			// off in both branches.
			int RND_0 = Random.Range(0,4);
			if(RND_0 == 0)
				{for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(false);
					anim_victim.gameObject.SetActive(false);
					isVictim_in_home = false;
					signalling.SetActive(false);
				}
			else signalling.SetActive(false);
			break;
		// Если уровень два - 2 из 8 шанса, что хозяина нет
		case 2:
			// The owner is away on 0, one time in four, and the alarm is off on 0 or 1, so an
			// absent owner always comes with no alarm.
			int RND_1 = Random.Range(0,4); //Автоматчик
					if(RND_1 == 0)
						{for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(false);
							anim_victim.gameObject.SetActive(false);
							isVictim_in_home = false;
						}
					if(RND_1<2) signalling.SetActive(false);
			break;
		// Если уровень три - 3 из 4 шансов, что хозяина нет
		case 3:
			// Values 0 to 2, three times in four, remove the owner and the alarm together.
			int RND_3 = Random.Range(0,4); //Автоматчик
					if(RND_3<3)
						{for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(false);
							anim_victim.gameObject.SetActive(false);
							isVictim_in_home = false;
						}
					if(RND_3<3) signalling.SetActive(false);
			break;
		}

		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The meter runs only outside the tutorial, before the police are called, and while
		// noise_multipler is positive; a -2 message sets it to 0 to pause the meter.
		if(!isTuttorial)
		if(!isEnable_Cops)
		if(noise_multipler>0)
		{
			if(pl_Rigidbody)
			{
				// Above a speed of 0.3 the noise rises. At speed 5 with multiplier 2, each frame
				// adds 0.001*5*0.3*2 = 0.003, well under the cap of deltaTime*2, so filling from 0
				// takes about 333 frames.
				if(pl_Rigidbody.velocity.magnitude>0.3f) // Если двигаемся
				{
					if(noise_value<1)
					noise_value=Mathf.MoveTowards(noise_value,noise_value+0.001f*pl_Rigidbody.velocity.magnitude*0.3f*noise_multipler,Time.deltaTime*noise_multipler);
				}
				else
				{
					// Standing still lowers the value by at most 0.01 per frame, capped by
					// deltaTime*0.4, which is about 0.0067 at 60 frames per second.
					if(noise_value>0) // Если стоим
					noise_value=Mathf.MoveTowards(noise_value,noise_value-0.01f,Time.deltaTime*0.4f);
				}
			}

			// When the bar is inactive in the hierarchy, its parent container is re-enabled so the
			// bar shows again.
			if(!image_noice_line.gameObject.activeInHierarchy) image_noice_line.transform.parent.gameObject.SetActive(true);
			image_noice_line.fillAmount =noise_value;


			// Runs once, because isEnable_Cops then blocks the whole block above.
			if(noise_value>=1)
					{
						anim_victim.transform.position = pos_victim.position;
						anim_victim.transform.rotation = pos_victim.rotation;
						anim_victim.Play("Cowering");
						isEnable_Cops=true;
						Mission_stealing.isEnable_cops=true;
						image_noice_line.transform.parent.gameObject.SetActive(false);
						image_noice_line.transform.parent.parent=transform;
						// A new AudioSource is added to this object to play the police-call sound.
						AudioSource aaS = gameObject.AddComponent<AudioSource>();

						aaS.loop = false;
						aaS.volume = 0.7f;
						aaS.dopplerLevel =0;
						aaS.playOnAwake = false;
					aaS.clip = Resources.Load("Sounds/Humans/Voice/call_police") as AudioClip;
						aaS.Play();



					}
			
		}
	}

	public void Take_Message(float id_message)
	{
		// In the tutorial every message is ignored, including -102.
		if(!isTuttorial)
		{
		// Костыльно встраиваем  сигнализацию заметности и UI 
		if(isVictim_in_home)
		{
			// Any positive code raises the rate to 2. -2 pauses and hides the meter and disables
			// the triggers. -1 restarts from zero at rate 1 and re-enables the triggers. -3 only
			// sets the rate back to 1.
			if(id_message>0)
			{
				noise_multipler=2;
			}

		// Если убегаем и пытаемся после этого вернуться
			if(id_message== (-2))
			{
					noise_multipler=0;
					noise_value=0;
					if(image_noice_line.gameObject.activeInHierarchy) image_noice_line.transform.parent.gameObject.SetActive(false);
					for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(false);
				}
			if(id_message== (-1))
			{
				noise_multipler=1;
				noise_value=0;
				if(!image_noice_line.gameObject.activeInHierarchy) image_noice_line.transform.parent.gameObject.SetActive(true);
				for(int i=0;i<triggers.Length;i++) triggers[i].SetActive(true);
			}

			if(id_message== (-3))
			{
				noise_multipler=1;
			}
		}
			// -102 is handled even when the owner is away. It calls the police without filling the
			// meter or playing the sound.
			if(id_message==(-102))
			{
				anim_victim.transform.position = pos_victim.position;
				anim_victim.transform.rotation = pos_victim.rotation;
				anim_victim.Play("Cowering");
				isEnable_Cops=true;
				image_noice_line.transform.parent.gameObject.SetActive(false);
				image_noice_line.transform.parent.parent=transform;
				Mission_stealing.isEnable_cops=true;
			}
		}
	}
}
