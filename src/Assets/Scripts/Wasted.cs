/*
 * Runs the "Wasted", "Mission fail" and arrest screen. OnEnable sets the caption, caches
 * components from the main camera, creates two audio objects under the camera the first time,
 * loads their clips and hides the GamePlay object. First_Slow and Second_Slow slow time in steps
 * and add sound and grayscale. Check then either returns to play or freezes time. Arest starts an
 * 8-second countdown in real time; once it ends, Update moves the player, restores control,
 * charges money, sets the world clock and hides this screen. OnDisable clears the clips, restores
 * the time scale and turns off grayscale.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wasted : MonoBehaviour
{
	public bool isMissionFail;
	public Text Text_Wasted;
	public GameObject GamePlay;
	private UI_element scr_UI_element;
	private GrayscaleEffect scr_GrayscaleEffect;
	private AudioSource AudioSource_SlowMo;
	private AudioSource AudioSource_Heart;
	private AudioSource AudioSource_Ambient_City;

	[Space]
	public Transform posPlayer_after_arrest;
	public Transform posCar_arrest;
	public bool isArrest;
	private float timer_arrest;

	// Use this for initialization
	void OnEnable ()
	{
		if(isMissionFail)
		{
			Text_Wasted.text = "Mission fail";
		}
		else
		{
			Text_Wasted.text = "Wasted";
		}

		// Camera components are looked up only while the cached reference is still empty.
		if(!scr_UI_element)
			scr_UI_element = Camera.main.GetComponent<UI_element>();

		if(!scr_GrayscaleEffect)
			scr_GrayscaleEffect = Camera.main.GetComponent<GrayscaleEffect>();

		// Each audio object is parented to the camera so it follows the listener. It is created
		// once and reused on later enables.
		if(!AudioSource_SlowMo)
		{
			GameObject _wasted_slowmo = new GameObject("Wasted_SlowMo");
			_wasted_slowmo.transform.SetParent(Camera.main.transform);
			_wasted_slowmo.transform.position = Camera.main.transform.position;
			_wasted_slowmo.AddComponent<AudioSource>();
			AudioSource_SlowMo = _wasted_slowmo.GetComponent<AudioSource>();
			AudioSource_SlowMo.playOnAwake = false;
		}

		if(!AudioSource_Heart)
		{
			GameObject _wasted_Heart = new GameObject("Wasted_Heart");
			_wasted_Heart.transform.SetParent(Camera.main.transform);
			_wasted_Heart.transform.position = Camera.main.transform.position;
			_wasted_Heart.AddComponent<AudioSource>();
			AudioSource_Heart = _wasted_Heart.GetComponent<AudioSource>();
			AudioSource_Heart.playOnAwake = false;
		}

		// The clips are loaded on every enable because OnDisable clears them and unloads unused
		// assets.
		AudioSource_SlowMo.clip = Resources.Load("Sounds/Wasted/SlowMo") as AudioClip;
		AudioSource_Heart.clip = Resources.Load("Sounds/Humans/heart_bump_slow") as AudioClip;
		AudioSource_Heart.loop = true;
		AudioSource_Heart.volume = 0.58f;

		GamePlay.SetActive(false);
	}

	void OnDisable () 
	{
		if(AudioSource_SlowMo)
			AudioSource_SlowMo.clip = null;

		if(AudioSource_Heart)
			AudioSource_Heart.clip = null;

		// Once both clips are cleared, they can be released here.
		Resources.UnloadUnusedAssets();

		Time.timeScale = 1;

		if(scr_GrayscaleEffect)
			scr_GrayscaleEffect.enabled = false;

		isMissionFail = false;
	}
	
	public void First_Slow ()
	{
		Time.timeScale = 0.3f;
		AudioSource_SlowMo.Play();
		AudioSource_Heart.Play();
	}

	public void Second_Slow ()
	{
		Time.timeScale = 0.1f;
		scr_GrayscaleEffect.enabled = true;
	}

	/// <summary>
	/// For a mission fail, this restores time and gameplay and hides the screen. Otherwise it
	/// freezes time at 0 and disables PlayerCamera, leaving the screen shown.
	/// </summary>
	public void Check ()
	{
		if(isMissionFail)
		{
			Time.timeScale = 1;
			scr_GrayscaleEffect.enabled = false;

			isMissionFail = false;

			GamePlay.SetActive(true);
			this.gameObject.SetActive(false);
		}
		else
		{
			Camera.main.GetComponent<PlayerCamera>().enabled = false;
			Time.timeScale = 0;
		}
	}

	public void Arest()
	{
		// Real time is used because the time scale may be slowed or 0 at this point, which would
		// stall scaled time.
		timer_arrest = Time.realtimeSinceStartup + 8;
		isArrest = true;

		scr_UI_element.text_message.transform.parent.GetComponent<Animator>().Play("Message_Null");
	}

	void Update()
	{
		if(isArrest && timer_arrest < Time.realtimeSinceStartup)
		{
			Transform _player = scr_UI_element.player.transform;
			// The root's rigidbody is made non-kinematic and the player is detached from any
			// parent before being placed.
			_player.root.GetComponent<Rigidbody>().isKinematic = false;
			_player.parent = null;
			_player.position = posPlayer_after_arrest.position;
			_player.rotation = posPlayer_after_arrest.rotation;

			Animator player_anim = _player.GetComponent<Animator>();
			player_anim.SetBool("DriveCar", false);
			player_anim.SetFloat("CarStatus", 0);
			player_anim.SetBool("DriveBike", false);
			player_anim.SetFloat("BikeStatus", 0);
			player_anim.SetFloat("Police_anim", 0);
			player_anim.SetInteger("Police_state", 0);
			player_anim.Play("Grounded");

			_player.GetComponent<ThirdPersonUserControl>().enabled = true;
			_player.GetComponent<ThirdPersonCharacter>().enabled = true;
			_player.GetComponent<DriveVehicle>().enabled = true;
			Camera.main.GetComponent<PlayerCamera>().enabled = true;
			Camera.main.GetComponent<VehicleCamera>().enabled = false;
			_player.GetComponent<Rigidbody>().isKinematic = false;
			_player.GetComponent<ThirdPersonUserControl>().isCanInput = true;
			_player.GetComponent<ThirdPersonCharacter>().isApplyRootMotion = false;
			Camera.main.GetComponent<GameUI>().isHide_Controls = false;

			// player_vehicles must hold at least two entries for index 1.
			scr_UI_element.player_vehicles[1].transform.position = posCar_arrest.position;
			scr_UI_element.player_vehicles[1].transform.rotation = posCar_arrest.rotation;

			// With default options, SendMessage logs an error if no component on mission_obj has
			// Take_arrest.
			scr_UI_element.mission_obj.SendMessage("Take_arrest");

			scr_GrayscaleEffect.enabled = false;
			scr_UI_element.anim_image_warp.Play("Location_very_long_disable");
			Time.timeScale = 1;
			isMissionFail = false;
			GamePlay.SetActive(true);
			Camera.main.GetComponent<PlayerCamera>().enabled = true;
			isArrest = false;

			int _money = PlayerPrefs.GetInt("player_money");
			_money -= 200;
			// The balance is clamped at zero: 150 becomes -50, which is stored as 0.
			if(_money < 0) _money = 0;
			PlayerPrefs.SetInt("player_money", _money);

			// The static world clock is set to 9:59.
			UI_element.time_world_h = 9;
			UI_element.time_world_m = 59;

			// Deactivating runs OnDisable, which clears the clips and resets the time scale again.
			this.gameObject.SetActive(false);
		}
	}
}
