/*
 * Applies the saved options when the scene starts: the sound flag enables or disables the main
 * camera's AudioListener, and the stored density becomes TSTrafficSpawner.Amount on this object.
 */
using UnityEngine;

public class Options_loader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.GetInt("option_sound") == 0)
		{
			Camera.main.GetComponent<AudioListener>().enabled = false;
		}
		else
		{
			Camera.main.GetComponent<AudioListener>().enabled = true;
		}

		// An unset density key sets Amount to 0.
		GetComponent<TSTrafficSpawner>().Amount = PlayerPrefs.GetInt("option_traf_dencity");
	}
}
