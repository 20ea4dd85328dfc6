/*
 * Shows a room item's cost, and on click passes its path, cost and material to Room_customizer if
 * the money covers it, otherwise shows the not-enough-money message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Room_customizer_UI : MonoBehaviour
{
	public string path;
	public int cost;
	public Text text_cost;
	public string path_name_material;

	void Start()
	{
		text_cost.text = cost + "$";
	}

	public void Event_click()
	{
		if (PlayerPrefs.GetInt("player_money") >= cost)
		{
			Room_customizer.Load_object_from_resources(path, cost, path_name_material);
		}
		else
		{
			Camera.main.GetComponent<UI_element>().Not_enough_player_money();
		}
	}
}
