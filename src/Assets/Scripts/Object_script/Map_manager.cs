/*
 * Keeps map markers of radar targets in step with a row of toggles and icons. Each marker's
 * visibility is saved as "map_status_<index>" in PlayerPrefs. ratar_targets, toggles and icons are
 * indexed in parallel. Start loads the saved flags, calls Hide(true) and then Hide(false) on the
 * targets, and disables this component's Update. The other methods are UI callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map_manager : MonoBehaviour 
{
	public Radar_target[] ratar_targets;
	public Toggle[] toggles;
	public Image[] icons;
	private int temp_id_toggle;
	private bool isInitialize;
	public Localization_module[] localization_module;
	public Localization_module localization_module2;

	// Use this for initialization
	void Start () 
	{
		for(int i=0;i<ratar_targets.Length;i++)
		{
			ratar_targets[i].map_status = PlayerPrefs.GetInt("map_status_"+i);

		}
		Hide(true);
		Hide(false);
		enabled=false;
		for(int i=0;i<localization_module.Length;i++) localization_module[i].Initialization();
		localization_module2.Initialization();
	}
	
	/// <summary>
	/// Change acts on the index stored here rather than on an argument, so this must be called
	/// before Change.
	/// </summary>
	public void Take_id_toggle(int id_toggle)
	{
		temp_id_toggle = id_toggle;
	}

	public void Change(bool isTrue)
	{
		// The bool is stored as 1 or 0, so the value read back in Start compares directly with 1.
		ratar_targets[temp_id_toggle].map_status =isTrue?1:0;
		PlayerPrefs.SetInt("map_status_"+temp_id_toggle,ratar_targets[temp_id_toggle].map_status);
		ratar_targets[temp_id_toggle].Hide(true);
		toggles[temp_id_toggle].isOn=isTrue;
	}


	/// <summary>
	/// Icons and toggles are synced only when isHide is true and isInitialize is false, but the
	/// per-target Hide call runs in both cases. The loop runs to ratar_targets.Length, so toggles
	/// and icons need at least that many elements.
	/// </summary>
	public void Hide(bool isHide)
	{
		if(isHide)
		if(!isInitialize)
		for(int i=0;i<ratar_targets.Length;i++)
		{
			 icons[i].sprite = ratar_targets[i].radar_source.sprite;
			toggles[i].isOn = ratar_targets[i].map_status==1?true:false;
		}
		for(int i=0;i<ratar_targets.Length;i++) ratar_targets[i].Hide(isHide);

	}

	/// <summary>
	/// This method and UnPlace_in_border mirror each other. Both call Hide(false) on the target,
	/// then set its border flag, its toggle and its saved status, to true and 1 here and to false
	/// and 0 in the other.
	/// </summary>
	public void Place_in_border(int id_element)
	{
		ratar_targets[id_element].Hide(false);
		ratar_targets[id_element].radar_source.isInBorder = true;
		toggles[id_element].isOn = true;
		ratar_targets[id_element].map_status=1;
		PlayerPrefs.SetInt("map_status_"+id_element,ratar_targets[id_element].map_status);
	}


	// Убрать точку за карту
	public void UnPlace_in_border(int id_element)
	{
		ratar_targets[id_element].Hide(false);
		ratar_targets[id_element].radar_source.isInBorder = false;
		toggles[id_element].isOn = false;
		ratar_targets[id_element].map_status=0;
		PlayerPrefs.SetInt("map_status_"+id_element,ratar_targets[id_element].map_status);
	}
}
