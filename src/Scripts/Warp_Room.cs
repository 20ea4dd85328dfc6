/*
 * Moves a Player-tagged object between an outdoor warp and a room prefab loaded on demand.
 * Entering an armed trigger starts a 0.3 s delay; then Warp runs. A warp with a room name spawns
 * that room and moves the player to its WarpPoint. A warp with an empty name, inside a room, sends
 * the player back out and destroys the room. Each side holds the other in Point2. The arrival warp
 * is disarmed (_resp set, isWarp cleared) so the player is not bounced back, and leaving its
 * trigger rearms it.
 */
using UnityEngine;
using System.Collections;

public class Warp_Room : MonoBehaviour {
 
    [HideInInspector]
    public GameObject player;
	[HideInInspector]
	public Transform Point1 ;
    [HideInInspector]
    public Transform Point2;
    [HideInInspector]
    public Transform intermediate_Warp_Room;
	private Warp_Room Warp2;
    [HideInInspector]
    public GameObject temp;
	public string WarpName ;   
    private Animator anim_warp ;
    [HideInInspector]
    public MeshRenderer Enter_Cicrle1;
    [HideInInspector]
    public MeshRenderer Enter_Cicrle2;
	public bool spawn_in_zero_point;
    public bool isIgnore_day_light;
    [HideInInspector]
    public bool isWarp = false;
    [HideInInspector]
    public bool _resp = false;
    private UI_element scr_UI_element;

    #region
    /// <summary>
    /// Point1 is this warp's own transform. The entry circle is the first child's MeshRenderer, so
    /// every warp needs at least one child.
    /// </summary>
    void Start()
    {
        Point1 = gameObject.transform;
        anim_warp = Camera.main.GetComponent<UI_element>().anim_image_warp;
        Enter_Cicrle1 = transform.GetChild(0).GetComponent<MeshRenderer>();
    }
    #endregion

    /// <summary>
    /// OnEnable can run before Start, so the circle may be fetched here. Only armed warps with a
    /// room name show it again.
    /// </summary>
    void OnEnable()
    {
        if (isWarp && WarpName != string.Empty)
        {
            if (!Enter_Cicrle1)
                Enter_Cicrle1 = transform.GetChild(0).GetComponent<MeshRenderer>();

            Enter_Cicrle1.gameObject.SetActive(true);
        }
    }

    #region


    /// <summary>
    /// Stopping and restarting the named coroutine means re-entering within 0.3 s delays the jump
    /// instead of running it twice.
    /// </summary>
    void OnTriggerEnter(Collider other )
	{ 
        if (isWarp && other.gameObject.tag == "Player")
		{
			player = other.gameObject ;
            StopCoroutine("Warp_in_time");
            StartCoroutine("Warp_in_time", 0.3f);
            anim_warp.Play("Locate");
        } 
	}

    #endregion

    /// <summary>
    /// Rearms a warp that was disarmed for an arriving player once that player walks out.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (_resp && other.gameObject.tag == "Player")
        {
            _resp = false;
            isWarp = true;
            Enter_Cicrle1.gameObject.SetActive(true);
        }
    }

    private void Warp()
	{
        // Lighting is switched before the player moves.
        Special_For_GTA3();

        if (isWarp)
        {
            if (WarpName == string.Empty)
            {
                // метод для перехода из комнаты на улицу
                player.transform.position = Point2.position;
                player.transform.rotation = Point2.rotation;
                MeshWarp2_Disabled();
                Warp2 = Point2.gameObject.GetComponent<Warp_Room>();
                // An inactive outdoor warp is armed with its circle hidden, so OnEnable shows the
                // circle again later. An active one stays disarmed until the player leaves its
                // trigger.
                if (!Warp2.gameObject.activeSelf)
                {
                    Warp2.isWarp = true;
                    Warp2._resp = false;
                    Warp2.Enter_Cicrle1.gameObject.SetActive(false);
                }
                else
                {
                    Warp2.isWarp = false;
                    Warp2._resp = true;
                }

                Camera.main.GetComponent<GameUI>().mapUI.mini_map_black.gameObject.SetActive(false);
                Destroy(Warp2.temp);

                Resources.UnloadUnusedAssets();
            }
            else
            {
                // Rooms load from Resources/Prefabs/Rooms, at the origin or 1000 units above this
                // warp. Only one room exists at a time, because the previous one is destroyed.
                if (spawn_in_zero_point)
                    temp = Instantiate(Resources.Load("Prefabs/Rooms/" + WarpName), Vector3.zero, Quaternion.identity) as GameObject;
                else
                    temp = Instantiate(Resources.Load("Prefabs/Rooms/" + WarpName), new Vector3(gameObject.transform.position.x,
                            gameObject.transform.position.y + 1000, gameObject.transform.position.z), Quaternion.identity) as GameObject;

                if (Camera.main.GetComponent<UI_element>().temp_room)
                    Destroy (Camera.main.GetComponent<UI_element>().temp_room);

                Camera.main.GetComponent<UI_element>().temp_room = temp;
                Point2 = temp.transform.FindChild("WarpPoint");

                MeshWarp2_Disabled();

                Warp2 = Point2.gameObject.GetComponent<Warp_Room>();
                Warp2.isWarp = false;
                Warp2._resp = true;

                // The room's exit warp points back to the intermediate transform if one is set,
                // otherwise to this warp.
                if (intermediate_Warp_Room)
                    Warp2.Point2 = intermediate_Warp_Room;
                else Warp2.Point2 = Point1;

                Warp2.player = player;
                player.transform.position = Point2.position;
                player.transform.rotation = Point2.rotation;
                Camera.main.GetComponent<GameUI>().mapUI.mini_map_black.gameObject.SetActive(true);
            }
        
        Camera.main.SendMessage("Look_camera_forward");
        }

    }

    /// <summary>
    /// Hides the Enter_Circle child of Point2. The renderer is looked up once and then cached.
    /// </summary>
    public void MeshWarp2_Disabled()
    {
        if (!Enter_Cicrle2)
            Enter_Cicrle2 = Point2.Find("Enter_Circle").GetComponent<MeshRenderer>();
        
        Enter_Cicrle2.gameObject.SetActive(false);
    }


    IEnumerator Warp_in_time(float timer)
    {
        yield return new WaitForSeconds(timer);
        Warp();
    }



    #region

    /// <summary>
    /// Passing false disarms this warp as if a player had just arrived, so leaving its trigger
    /// rearms it. Passing true arms it immediately.
    /// </summary>
    public void Enable_warp(bool isEnable)
    {
        if (!isEnable)
        {
            _resp = true; 
            isWarp = false;
            Enter_Cicrle1.gameObject.SetActive(false);
        }
        else 
        {
            _resp = false;
            isWarp = true;
            Enter_Cicrle1.gameObject.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Методы для GTA 3
    /// </summary>
    private void Special_For_GTA3()
    {
        // Unless isIgnore_day_light is set, leaving a room (empty WarpName) switches the day/night
        // tint back on. Entering a room switches it off, which forces day lighting.
        if (!isIgnore_day_light)
        {
            if (!scr_UI_element)
                scr_UI_element = Camera.main.GetComponent<UI_element>();

            if (isWarp)
            {
                if (WarpName == string.Empty)
                {
                    scr_UI_element.Enable_change_light(true);
                }
                else scr_UI_element.Enable_change_light(false);
            }
        }
    }
}
