/*
 * Dresses a skinned mesh from four material slots and an optional headwear prefab. Load_Clothes
 * reads slot ids from PlayerPrefs keys id_body0 to id_body3 and loads Materials/male_N for each.
 * It places the saved header prefab under pos_Head. Clothe and Work_dress change slots in memory
 * only; Clothe_Save writes the four slot ids back, and headwear is not written by it.
 */
using UnityEngine;

public class Player_body : MonoBehaviour
{
	public SkinnedMeshRenderer mesh;

	public Transform pos_Head;

	[HideInInspector]
	public GameObject temp_cap;

	public GameObject shadow;

	private Material[] mats = new Material[4];

	private int[] id_mats = new int[4];

	private void Start()
	{
		Load_Clothes();
	}

	public void Load_Clothes()
	{
		for (int i = 0; i < 4; i++)
		{
			id_mats[i] = PlayerPrefs.GetInt("id_body" + i);
			// A missing key returns 0, so an unsaved slot loads male_0.
			mats[i] = Resources.Load("Materials/male_" + id_mats[i]) as Material;
		}
		if (temp_cap)
		{
			Destroy(temp_cap);
		}
		if (PlayerPrefs.GetString("id_header") != string.Empty)
		{
			temp_cap = Instantiate(Resources.Load("Prefabs/Custimization/" + PlayerPrefs.GetString("id_header")), pos_Head.position, pos_Head.rotation, pos_Head) as GameObject;
		}
		if (temp_cap)
		{
			// Layer 11 is set on the headwear and its direct children only, not on deeper
			// descendants.
			temp_cap.layer = 11;
			for (int j = 0; j < temp_cap.transform.childCount; j++)
			{
				temp_cap.transform.GetChild(j).gameObject.layer = 11;
			}
		}
		mesh.materials = mats;
		// Frees loaded materials that no mesh references any more after the swap.
		Resources.UnloadUnusedAssets();
	}

	public void Clothe(int id_body, int id_material)
	{
		// id_body indexes the four-slot arrays, so it must be 0 to 3.
		id_mats[id_body] = id_material;
		mats[id_body] = Resources.Load("Materials/male_" + id_material) as Material;
		mesh.materials = mats;
		Resources.UnloadUnusedAssets();
	}

	public void Clothe_caps(int id_type, int id_cap)
	{
		if (temp_cap)
		{
			Destroy(temp_cap);
		}
		// Type 0 loads a Cap_ prefab and type 1 a Hat_ prefab. Any other type leaves no headwear
		// after the old one is destroyed.
		if (id_type == 0)
		{
			temp_cap = Instantiate(Resources.Load("Prefabs/Custimization/Cap_" + id_cap), pos_Head) as GameObject;
		}
		if (id_type == 1)
		{
			temp_cap = Instantiate(Resources.Load("Prefabs/Custimization/Hat_" + id_cap), pos_Head) as GameObject;
		}
		if (temp_cap)
		{
			temp_cap.layer = 11;
			for (int i = 0; i < temp_cap.transform.childCount; i++)
			{
				temp_cap.transform.GetChild(i).gameObject.layer = 11;
			}
		}
		Resources.UnloadUnusedAssets();
	}

	public void Clothe_Save()
	{
		for (int i = 0; i < 4; i++)
		{
			PlayerPrefs.SetInt("id_body" + i, id_mats[i]);
		}
	}

	public void Work_dress(int id_dress)
	{
		id_mats[1] = id_dress;
		mats[1] = Resources.Load("Materials/male_" + id_dress) as Material;
		mesh.materials = mats;
		// Dress 6 also puts on Hat_3 through Clothe_caps.
		if (id_dress == 6)
		{
			Clothe_caps(1, 3);
		}
		Resources.UnloadUnusedAssets();
	}
}
