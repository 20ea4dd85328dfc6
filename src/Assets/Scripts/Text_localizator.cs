/*
 * Initializes every assigned localization module once, when the object starts.
 */
using UnityEngine;

public class Text_localizator : MonoBehaviour 
{
	public Localization_module[] localization_modules;

	// Use this for initialization
	void Start ()
	{
		for(int i = 0; i < localization_modules.Length; i++){localization_modules[i].Initialization();}
	}
}
