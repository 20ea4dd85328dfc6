/*
 * Runs a fuel-powered generator that switches a concrete mixer on and off. Refill adds fuel and,
 * if the generator was stopped, plays the start clip and sends PowerOn true to the mixer. Update
 * drains fuel each frame and swaps to the looping run clip once the start clip ends. At zero fuel
 * it calls Stop_generator, which plays the stop clip, hides the gauge and sends PowerOn false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Generator : MonoBehaviour
{
	public bool isWork;

	public float fuel;

	public float speed;

	public Image fuel_line;

	public Image fuel_Empty;

	public GameObject plant_place;

	public AudioSource ASource;

	public AudioClip[] clips;

	private int state;

	public Concrete_Mixer scr_concrete_mixer;

	private void Start()
	{
		fuel_line.transform.parent.gameObject.SetActive(false);
		fuel_Empty.gameObject.SetActive(false);
	}

	public void Refill()
	{
		// Adds half a tank, capped at full: 0.8 becomes 1.3 and is clamped to 1.
		fuel += 0.5f;
		if (fuel > 1f)
		{
			fuel = 1f;
		}
		if (!isWork)
		{
			ASource.clip = clips[0];
			ASource.loop = false;
			ASource.Play();
			state = 1;
			scr_concrete_mixer.SendMessage("PowerOn", true);
		}
		isWork = true;
		fuel_line.fillAmount = fuel;
		fuel_line.transform.parent.gameObject.SetActive(true);
		fuel_Empty.gameObject.SetActive(false);
	}

	public void transform_object(string id_tr)
	{
	}

	private IEnumerator disable()
	{
		yield return new WaitForSeconds(0.01f);
		plant_place.SetActive(false);
	}

	public void Plant_generator()
	{
		// Retags the object and shows the empty indicator until the first Refill.
		tag = "Stock";
		fuel_Empty.gameObject.SetActive(true);
	}

	private void Update()
	{
		if (!isWork)
		{
			return;
		}
		// state 1 marks that the start clip is playing. When it finishes, clips[1] takes over on
		// loop.
		if (state == 1 && !ASource.isPlaying)
		{
			ASource.clip = clips[1];
			ASource.Play();
			ASource.loop = true;
		}
		// Drain is per frame, not scaled by time: with speed 0.001 a full tank lasts 1000 frames.
		fuel -= speed;
		fuel_line.fillAmount = fuel;
		if (fuel <= 0f)
		{
			Stop_generator();
		}
	}

	public void Stop_generator()
	{
		ASource.Stop();
		ASource.clip = clips[2];
		ASource.Play();
		ASource.loop = false;
		state = 0;
		isWork = false;
		fuel_line.transform.parent.gameObject.SetActive(false);
		fuel_Empty.gameObject.SetActive(true);
		scr_concrete_mixer.SendMessage("PowerOn", false);
	}
}
