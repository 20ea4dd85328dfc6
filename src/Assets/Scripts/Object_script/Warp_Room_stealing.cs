/*
 * Moves the player between a warp point and its partner, 0.3 seconds after the player enters its
 * trigger. With an empty WarpName the player jumps straight to Point2. Otherwise a room prefab is
 * loaded from Resources 1000 units above this point, and its "WarpPoint" is linked back here or to
 * intermediate_Warp_Room. The arrival point stays disabled until the player moves 2 units away,
 * which stops an immediate bounce back.
 */
using UnityEngine;
using System.Collections;

public class Warp_Room_stealing : MonoBehaviour 
{
	[HideInInspector]public GameObject player;
	[HideInInspector]public Transform Point1, Point2, intermediate_Warp_Room;
	[HideInInspector]public Warp_Room_stealing Warp2;
	[HideInInspector]public GameObject temp;
	public string WarpName;
	private Animator anim_image_warp;
	[HideInInspector]public MeshRenderer Enter_Cicrle1, Enter_Cicrle2;
	public bool isWarp;
	[HideInInspector]public bool _resp;
	public int id_warp;
	public Transform[] cop_points;
	 // Use this for initialization
	void Start () 
	{
		Point1 = gameObject.transform;
		anim_image_warp = Camera.main.GetComponent<UI_element>().anim_image_warp;
		Enter_Cicrle1  = transform.GetChild(0).GetComponent<MeshRenderer>();

	}
	


	void Update () 
	{
		// _resp is set on the arrival point. Once the player is at least 2 units away, the point
		// accepts warps again and its entry ring reappears.
		if(_resp)
		if((Vector3.Distance(player.transform.position,Point1.position))>=2)
		{
			_resp=false;
			isWarp=true;
			Enter_Cicrle1.enabled = true;
		}

	}


	void OnTriggerEnter(Collider other)
	{
		if(isWarp == true)
			if(other.gameObject.tag == "Player")
			{
				player = other.gameObject;
				// Restarting the coroutine means repeated entries within 0.3 seconds produce a
				// single warp.
				StopCoroutine("Warp_in_time");
				StartCoroutine("Warp_in_time",0.3f);

				anim_image_warp.Play("Locate");

			}

	}



	
	void Warp()
	{
		if(isWarp)
		{
			// For a direct warp, Point2 must already be set and must carry a Warp_Room_stealing.
			if(WarpName==string.Empty)
			{
				player.transform.position = Point2.position;
				player.transform.rotation = Point2.rotation;
				MeshWarp2_Disabled();

				Warp2 = Point2.gameObject.GetComponent<Warp_Room_stealing>();
				Warp2.isWarp = false;
				Warp2._resp = true;
				Warp2.player=player;

				Camera.main.GetComponent<GameUI>().mapUI.mini_map_black.gameObject.SetActive(false);
			}else
			{
				Mission_stealing.id_cops = id_warp;
				// The room is created once and reused on later warps through temp, Point2 and
				// Warp2.
				if(!temp) temp = Instantiate(Resources.Load("Prefabs/Rooms_Stealing/"+WarpName) , new Vector3(gameObject.transform.position.x,gameObject.transform.position.y + 1000,gameObject.transform.position.z), Quaternion.identity)as GameObject;					
				if(!Point2)	Point2=temp.transform.FindChild("WarpPoint");
				MeshWarp2_Disabled();
				if(!Warp2) Warp2=Point2.gameObject.GetComponent<Warp_Room_stealing>();
				Warp2.isWarp = false;
				Warp2._resp = true;
				// The room's exit leads back to intermediate_Warp_Room when one is set, otherwise
				// to this point.
				if(intermediate_Warp_Room) Warp2.Point2=intermediate_Warp_Room;else Warp2.Point2 = Point1;
				Warp2.player=player;
				player.transform.position = Point2.position;
				player.transform.rotation = Point2.rotation;	
				Camera.main.GetComponent<GameUI>().mapUI.mini_map_black.gameObject.SetActive(true);
			}
		Camera.main.SendMessage("Look_camera_forward");
		}
	}

	public void MeshWarp2_Disabled()
	{
		// Looks up Point2's child named "Enter_Circle" once and caches it.
		if(!Enter_Cicrle2)
			Enter_Cicrle2 = Point2.Find("Enter_Circle").GetComponent<MeshRenderer>();
		Enter_Cicrle2.enabled = false;
	}






	IEnumerator Warp_in_time(float timer)
	{
		yield return new WaitForSeconds(timer);
		Warp();
	}



	/// <summary>
	/// Destroys the object held in the partner point's temp field, then asks Unity to unload assets
	/// that are no longer referenced.
	/// </summary>
	public void Destroy_room()
	{
		Destroy(Warp2.temp);
		Resources.UnloadUnusedAssets();
	}


}
