/*
 * Drives the in-game HUD from a camera object. Every frame while the big map is closed, it moves
 * the player icon, the minimap camera and the radar icons, and it swaps between the on-foot and
 * vehicle control panels. On request it also draws the vehicle speed, gear and tachometer. The
 * phone menu runs through Button_phone by integer id, and the jobs screen uses Button_phone_works,
 * Check_work_demands and Take_message_phone_work, which read job levels, experience and
 * requirement flags from PlayerPrefs. Opening the big map pauses time and disables both camera
 * scripts, remembering which one was on so closing can restore it. Radar targets live in a list
 * whose positions are the ids handed back to them, so removing one shifts later ids down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Start and ShowBigMap fetch UI_element, PlayerCamera, VehicleCamera and Camera with GetComponent,
/// so all four must sit on the same GameObject as this script.
/// </summary>
public class GameUI : MonoBehaviour {

	UI_element scr_UI_element;
	PlayerCamera scr_PlayerCamera;
	VehicleCamera scr_VehicleCamera;
	public Map_manager scr_Map_manager;
    public Objectives_manager scr_Objectives_manager;
    public App_SMS scr_App_SMS;
    public gta_start scr_gta_start;

	/// <summary>
	/// These remember which camera script was enabled when the big map opened, so closing it
	/// re-enables only that one; ShowBigMap(false) then clears both.
	/// </summary>
	private bool isPlayerCamera = false;
	private bool isVehicleCamera = false;

	/// <summary>
	/// Set from outside. While the vehicle camera is on, Update shows the vehicle control panel
	/// only when this is true.
	/// </summary>
	[HideInInspector]
	public bool isDriver = false;

	/// <summary>
	/// Static, so every GameUI shares this one icon. Start creates it and ShowMiniMapUI moves it
	/// every frame while the big map is closed.
	/// </summary>
	public static GameObject instPlayerIcon;

	public Panels panels;
    public MapUI mapUI;
	public VehicleUI vehicleUI;

    [HideInInspector]
    public Transform player;
    private Transform camera;

    /// <summary>
    /// Copy of the vehicle's current gear, used for the gear label in ShowVehicleUI.
    /// </summary>
    int gearst = 0;

	/// <summary>
	/// Big map camera position captured in Start. ShowBigMap puts the camera back here on every
	/// open and close, so any movement made while the map was shown does not carry over.
	/// </summary>
	Vector3 curPosBigMap;

    /// <summary>
    /// The array index is the job id that Button_phone_works, Check_work_demands and
    /// Take_message_phone_work receive.
    /// </summary>
    public Work_info_element[] phone_work_info_elements;
    /// <summary>
    /// Requirement rows. Index 0 is the header row. Indexes 1 to 7 hold the first and second
    /// characteristic, licence, job level, vehicle, and first and second clothes, in that order, as
    /// Button_phone_works and Find_elements use them; the array therefore needs at least eight
    /// entries.
    /// </summary>
    public Transform[] phone_work_info_panels_demands;
    public Work_info_source_demands phone_work_info_source_demands;

    /// <summary>
    /// Each entry pairs a PlayerPrefs float key with a progress image and a text. Button_phone(3)
    /// fills them.
    /// </summary>
    public Stats_info_source[] phone_stats_source;

    public Localization_module[] localization_modules;

    /// <summary>
    /// When true, Update hides both control panels instead of choosing one.
    /// </summary>
    [HideInInspector]
    public bool isHide_Controls = false;

	/// <summary>
	/// Runs in Awake so the SMS app is initialised before any Start method in the scene runs.
	/// </summary>
	void Awake(){
        scr_App_SMS.Initialization();
	}

	void Start () {
		// These components must be looked up before the first Update, which reads
		// scr_VehicleCamera.enabled.
		scr_UI_element = GetComponent<UI_element>();
		scr_PlayerCamera = GetComponent<PlayerCamera>();
		scr_VehicleCamera = GetComponent<VehicleCamera>();

        // Saved once here so ShowBigMap can reset the big map view to this position.
        curPosBigMap = mapUI.bigMapView.transform.position;

        camera = Camera.main.transform;
        // The player is whatever the main camera's PlayerCamera targets when Start runs; changing
        // that target later does not update this field.
        player = camera.GetComponent<PlayerCamera> ().target;

		// The static icon is instantiated at the origin; ShowMiniMapUI positions it on its first
		// call.
		instPlayerIcon = Instantiate(mapUI.playerIcon, Vector3.zero, Quaternion.identity);


        // An empty helper parented to the player, so it follows the player. ShowMiniMapUI turns it
        // toward off-screen targets to find the direction for their edge icons.
        mapUI.radar_helper = new GameObject().transform;
		mapUI.radar_helper.transform.position = player.position;
		mapUI.radar_helper.transform.SetParent(player);


        // Localization modules are initialised before the job texts below are read through the
        // LanguageManager.
        for (int i = 0; i < localization_modules.Length; i++)
        {
            localization_modules[i].Initialization();
        }

        for (int i = 0; i < phone_work_info_elements.Length; i++)
        {
            // Replaces each job's name with its localized text. Rename_work_info_elements later
            // copies this name into the job's label.
            phone_work_info_elements[i].name = LanguageManager.Instance.GetTextValue(phone_work_info_elements[i].name_localize_key);
            // The not-received label is optional per job. It is filled only when the reference is
            // set.
            if (phone_work_info_elements[i].source.text_not_received) phone_work_info_elements[i].source.text_not_received.text = LanguageManager.Instance.GetTextValue("Not_received");
        }
        // Reads localization keys from entries 3 and 4 of the demands source, so that list needs
        // at least five entries.
        phone_work_info_source_demands.text_promo_needed.text = LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[3].key_localization);
        phone_work_info_source_demands.text_works.text = LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[4].key_localization);
    }

	void Update () {
        // Nothing below runs while the big map is open. ShowBigMap handles the minimap and control
        // panels itself in that state.
        if(!panels.bigMap.activeSelf)
        {
            ShowMiniMapUI();

            if (!isHide_Controls)
            {
                if (scr_VehicleCamera.enabled)
                {
                    // When the vehicle camera is on but the player is not the driver, the vehicle
                    // panel is left in whatever state it already has, and only the player panel is
                    // turned off.
                    if (isDriver)
                    {
                        if (!panels.vehicleControl.activeSelf)
                        {
                            panels.vehicleControl.SetActive(true);
                        }
                    }
                    if (panels.playerControl.activeSelf)
                    {
                        panels.playerControl.SetActive(false);
                    }
                }
                else
                {
                    if (panels.vehicleControl.activeSelf)
                    {
                        panels.vehicleControl.SetActive(false);
                    }
                    if (!panels.playerControl.activeSelf)
                    {
                        panels.playerControl.SetActive(true);
                    }
                }
            }
            else
            {
                // With the controls hidden, both panels are turned off regardless of which camera
                // is active.
                if (panels.vehicleControl.activeSelf)
                    panels.vehicleControl.SetActive(false);
                if (panels.playerControl.activeSelf)
                    panels.playerControl.SetActive(false);
            }
        }
		
	}

	/// <summary>
	/// Filled by ShowVehicleUI from the vehicle camera's target. The code expects the target to
	/// carry one of these two components.
	/// </summary>
	VehicleControl vehicleControl;
	BikeControl bikeControl;

	int currentGear;
	bool neutralGear;
	float vehicleSpeed;
	bool automaticGear;
	float motorRPM;
	float powerShift;

	/// <summary>
	/// Tachometer angle in degrees, recomputed from the motor RPM on each ShowVehicleUI call.
	/// </summary>
	float thisAngle = -150f;

	/// <summary>
	/// A Z rotation of 90 degrees marks a collapsed job arrow, and the identity rotation marks an
	/// expanded one. Button_phone_works tests this to toggle rows.
	/// </summary>
	Vector3 rot_90 = new Vector3(0, 0, 90);

	/// <summary>
	/// Reads the driven vehicle's state and draws it on the speed text, gear text, tachometer
	/// needle and shift bar. It also turns the tachometer panel on. Each value comes from
	/// VehicleControl when the target has one and from BikeControl otherwise.
	/// </summary>
	public void ShowVehicleUI()
	{
		vehicleControl = Camera.main.GetComponent<VehicleCamera>().target.GetComponent<VehicleControl>();
		bikeControl = Camera.main.GetComponent<VehicleCamera>().target.GetComponent<BikeControl>(); 
		// If the target has no VehicleControl, every value below is read from BikeControl instead.
		currentGear = vehicleControl ? vehicleControl.currentGear : bikeControl.currentGear;
		neutralGear = vehicleControl ? vehicleControl.neutralGear : bikeControl.neutralGear;
		vehicleSpeed = vehicleControl ? vehicleControl.vehicleSpeed : bikeControl.vehicleSpeed;
		automaticGear = vehicleControl ? vehicleControl.automaticGear : bikeControl.automaticGear;
		motorRPM = vehicleControl ? vehicleControl.motorRPM : bikeControl.motorRPM;
		powerShift = vehicleControl ? vehicleControl.powerShift : bikeControl.powerShift;

		if(!panels.tachometer.activeSelf) panels.tachometer.SetActive(true);

			gearst = currentGear;

			// Speed is cast to int, which truncates it: 47.9 shows as "47".
			vehicleUI.speedText.text = ((int)vehicleSpeed).ToString();

			// Automatic gearbox: above a speed of 1, a positive gear shows in green as its number
			// and a gear of 0 or less shows a red "R". At a speed of 1 or below, the label is a
			// white "N" whatever the gear.
			if (automaticGear)
			{
				if (gearst > 0 && vehicleSpeed > 1)
				{
					vehicleUI.gearText.color = Color.green;
					vehicleUI.gearText.text = gearst.ToString ();
				}
				else
				{
					if(vehicleSpeed > 1)
					{
						vehicleUI.gearText.color = Color.red;
						vehicleUI.gearText.text = "R";
					}
					else 
					{
						vehicleUI.gearText.color = Color.white;
						vehicleUI.gearText.text = "N";
					}
				}
			}
			else
			{
				// Manual gearbox: the neutral flag wins and shows "N". Otherwise any gear other
				// than 0 shows as a green number, and gear 0 shows a red "R".
				if (neutralGear)
				{
					vehicleUI.gearText.color = Color.white;
					vehicleUI.gearText.text = "N";
				} else
				{
					if(currentGear != 0)
					{
						vehicleUI.gearText.color = Color.green;
						vehicleUI.gearText.text = gearst.ToString ();
					} else 
					{
						vehicleUI.gearText.color = Color.red;
						vehicleUI.gearText.text = "R";
					}
				}
			}

			// The needle angle is RPM/20 − 175, clamped to [−180, 90] and applied negated on Z.
			// For example, 3000 RPM gives −25, so the needle turns to Z 25; 0 RPM gives Z 175; and
			// 6000 RPM gives 125, which clamps to 90, so Z is −90.
			thisAngle = motorRPM / 20 - 175;
			thisAngle = Mathf.Clamp (thisAngle, -180, 90);
			vehicleUI.tachometerNeedle.rectTransform.rotation = Quaternion.Euler (0, 0, -thisAngle);

			// powerShift is treated as a percentage: 50 scales the bar to half width on X.
			vehicleUI.barShiftGUI.rectTransform.localScale = new Vector3(powerShift/100, 1, 1);


	}

	/// <summary>
	/// Keeps the minimap in step with the player: it places the player icon and minimap camera
	/// above the map plane, and clamps far radar icons to a ring around the player icon.
	/// </summary>
	public void ShowMiniMapUI()
	{
		
		// The icon lies flat (X 90), turns with the player's yaw, and sits 5 units above the map
		// plane so it draws over the map.
		instPlayerIcon.transform.rotation = Quaternion.Euler(new Vector3(90, player.eulerAngles.y, 0));
        instPlayerIcon.transform.position = new Vector3(player.transform.position.x, mapUI.mapPlane.position.y+5, player.transform.position.z);


        // The minimap camera hovers 10 units above the plane, above the icons at +5, and turns
        // with the main camera's yaw plus 180.
        mapUI.miniMapView.transform.rotation = Quaternion.Euler(new Vector3(90, camera.eulerAngles.y + 180, 0));
        mapUI.miniMapView.transform.position = new Vector3(player.transform.position.x, mapUI.mapPlane.position.y + 10, player.transform.position.z);

		// Only sources flagged isInBorder are repositioned here. The others keep their icon
		// position, and only their rotation is updated.
		for(int i = 0; i < mapUI.radar_source.Count; i++)
		{
			if(mapUI.radar_source[i].isInBorder)
			{
				// Squared distances are compared, so no square root is needed. With a border of
				// 50, a target 80 units away goes to the ring, while one 30 away is drawn at its
				// own position. The distance is measured in 3D, so height counts too.
				if((mapUI.radar_source[i].target.position - player.transform.position).sqrMagnitude >= mapUI.radar_border_dist*mapUI.radar_border_dist)
				{
					// LookAt tilts the helper toward the target's height, so only the yaw is kept.
					// That makes forward horizontal, and the ring radius is exactly the border
					// distance.
					mapUI.radar_helper.LookAt(mapUI.radar_source[i].target.position);
					mapUI.radar_helper.rotation = Quaternion.Euler(new Vector3(0, mapUI.radar_helper.transform.rotation.eulerAngles.y, 0));
                    // The edge icon is placed from the player icon, so it shares the icon's height
                    // of plane + 5.
                    mapUI.radar_source[i].radar_icon.position = instPlayerIcon.transform.position + mapUI.radar_helper.forward * mapUI.radar_border_dist;
				}
				else
				{
                    // Inside the border, the icon sits over the target's real X/Z at the same
                    // height as the player icon.
                    mapUI.radar_source[i].radar_icon.position = new Vector3(mapUI.radar_source[i].target.position.x, mapUI.mapPlane.position.y + 5, mapUI.radar_source[i].target.position.z);
				}
			}
            // Every radar icon, inside or outside the border, is turned to the main camera's yaw.
            mapUI.radar_source[i].radar_icon.rotation = Quaternion.Euler(new Vector3(90, camera.rotation.eulerAngles.y, 0));
		}

	}

    /// <summary>
    /// WaitForSecondsRealtime keeps counting while Time.timeScale is 0 during the big map. The
    /// phone icons are hidden a moment after the map app is shown.
    /// </summary>
    IEnumerator phone_load_pause()
    {
        yield return new WaitForSecondsRealtime(0.01f);

        panels.phone_icons.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits briefly in real time, then sets the big map panel to the given state.
    /// </summary>
    IEnumerator phone_active_deactive_pause(bool active)
    {
        yield return new WaitForSecondsRealtime(0.01f);

        panels.bigMap.SetActive(active);
    }

	/// <summary>
	/// Phone buttons by id: −3 opens a store page, −2 returns to the icon grid, −1 is back, and 0
	/// to 3 open the map, jobs, licences and stats apps. The id checks are separate ifs, so −3
	/// still runs the loading-panel step below.
	/// </summary>
	public void Button_phone(int id_button)
	{
        if(id_button == -3)
        {
            // Opens a store search through a market scheme URL. The rest of the method still runs.
            Application.OpenURL("market://search?q=pub:EltaZa");
        }


		// Any button press turns off the looping loading panel first.
		if(panels.phone_loop_load.activeSelf) panels.phone_loop_load.SetActive(false);


		// Shows the icon grid and closes every app panel.
		if(id_button == -2)
		{
			if(!panels.phone_icons.gameObject.activeSelf) panels.phone_icons.gameObject.SetActive(true);
			if(panels.phone_map.activeSelf) panels.phone_map.SetActive(false);
			if(panels.phone_driving_licencies.activeSelf) panels.phone_driving_licencies.SetActive(false);
            if (panels.phone_works.activeSelf) panels.phone_works.SetActive(false);
            if (panels.phone_stats.activeSelf) panels.phone_stats.SetActive(false);
            if (panels.phone_buildings.activeSelf) panels.phone_buildings.SetActive(false);
            if (panels.phone_sms.activeSelf) panels.phone_sms.SetActive(false);
		    if (panels.phone_bank.activeSelf) panels.phone_bank.SetActive(false);
        }

		// Back: map panning is stopped first. If the icon grid is already showing, back closes the
		// big map; otherwise it returns from the open app to the grid.
		if(id_button == -1)
		{
            if (mapUI.mapPlane.GetComponent<MoveMap>())
                mapUI.mapPlane.GetComponent<MoveMap>().enabled = false;

			if(panels.phone_icons.gameObject.activeSelf) StartCoroutine(ShowBigMap(false));
			else
			{
				if(!panels.phone_icons.gameObject.activeSelf) panels.phone_icons.gameObject.SetActive(true);
				if(panels.phone_map.activeSelf) panels.phone_map.SetActive(false);
				if(panels.phone_driving_licencies.activeSelf) panels.phone_driving_licencies.SetActive(false);
				if(panels.phone_buildings.activeSelf) panels.phone_buildings.SetActive(false);
				// Leaving the jobs app also resets it through Button_phone_works(−1), so it opens
				// collapsed next time.
				if(panels.phone_works.activeSelf) {
                    panels.phone_works.SetActive(false);
                    Button_phone_works(-1);
                }
				if(panels.phone_stats.activeSelf) panels.phone_stats.SetActive(false);
                if (panels.phone_sms.activeSelf) panels.phone_sms.SetActive(false);
                if (panels.phone_bank.activeSelf) panels.phone_bank.SetActive(false);
            }
		}

		// Opens the phone map app. The "Null" animation state is played on the icon grid, which is
		// hidden after a short real-time delay, and map panning is enabled.
		if(id_button == 0)
		{
			panels.phone_icons.Play("Null");
			panels.phone_map.SetActive(true);
            StartCoroutine(phone_load_pause());

            if (mapUI.mapPlane.GetComponent<MoveMap>())
                mapUI.mapPlane.GetComponent<MoveMap>().enabled = true;
        }

        // Jobs app: every job entry is refreshed, arrow buttons and names are updated through
        // Button_phone_works(−2), and all rows are collapsed to the 90-degree arrow. The list
        // height is then recomputed for the now-visible panel.
        if (id_button == 1)
		{
            for (int i = 0; i < phone_work_info_elements.Length; i++)
            {
                phone_work_info_elements[i].Show();
            }
            Button_phone_works(-2);
            for (int i = 0; i < phone_work_info_elements.Length; i++)
            {
                phone_work_info_elements[i].source.image_arrow.transform.rotation = Quaternion.Euler(rot_90);
            }
            panels.phone_icons.gameObject.SetActive (false);
			panels.phone_works.SetActive(true);
            Recalculate_length_RectTransform(panels.phone_works.GetComponent<ScrollRect>().content);
        }

		if(id_button == 2)
		{
			panels.phone_icons.gameObject.SetActive (false);
			panels.phone_driving_licencies.SetActive(true);
		}

        // Stats app: the objectives manager's OnDestroy is called first so the values read just
        // below are current.
        if (id_button == 3)
        {
            panels.phone_icons.gameObject.SetActive(false);
            panels.phone_stats.SetActive(true);
            scr_Objectives_manager.OnDestroy(); //Записываем потребности, как они есть сейчас

            for (int i = 0; i < phone_stats_source.Length; i++)
            {
                // Stats are stored as 0–1 floats. The fill uses the value directly, and the label
                // shows it times 100, truncated: 0.734 fills 73.4% and reads "73".
                phone_stats_source[i].image_progres.fillAmount = PlayerPrefs.GetFloat(phone_stats_source[i].pprefs_key);
                phone_stats_source[i].text_value.text = "" + (int)(PlayerPrefs.GetFloat(phone_stats_source[i].pprefs_key) * 100);
            }
        }

        
    }


    /// <summary>
    /// Job screen actions: −2 refreshes each job's arrow button and name, −1 collapses everything,
    /// and an id of 0 or more toggles that job's requirement rows. Every call ends by recomputing
    /// the job grid's height.
    /// </summary>
    public void Button_phone_works(int id_work)
    {
        // A job's arrow button is shown only when Check_work_demands reports an unmet requirement,
        // so jobs with nothing missing cannot be expanded.
        if (id_work == -2)
        {
            for (int i = 0; i < phone_work_info_elements.Length; i++)
            {
                phone_work_info_elements[i].source.image_arrow.transform.parent.gameObject.SetActive(Check_work_demands(i));
            }
            Rename_work_info_elements();
        }

        // Hides all requirement rows and restores every outline, then refreshes through −2.
        if (id_work == -1)
        {
            for (int i = 0; i < phone_work_info_panels_demands.Length; i++)
            {
                phone_work_info_panels_demands[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < phone_work_info_elements.Length; i++)
            {
                phone_work_info_elements[i].source.fon_outline.enabled = true;
            }
            
            Button_phone_works(-2);
        }


        // The id must be a valid index into phone_work_info_elements.
        if (id_work >= 0)
        {
            // The promotion header shows sprite 0 only when the job is at level 0 with zero saved
            // experience. In every other case it shows sprite 1.
            int lvl_saved = PlayerPrefs.GetInt(phone_work_info_elements[id_work].pprefs_key_job + "lvl");
            if (lvl_saved == 0)
            {
                if (PlayerPrefs.GetFloat(phone_work_info_elements[id_work].pprefs_key_job + "exp") == 0)
                {
                    phone_work_info_source_demands.image_promo_up.sprite = phone_work_info_source_demands.sprites_promo_up[0];
                }
                else
                {
                    phone_work_info_source_demands.image_promo_up.sprite = phone_work_info_source_demands.sprites_promo_up[1];
                }
            }
            else
            {
                phone_work_info_source_demands.image_promo_up.sprite = phone_work_info_source_demands.sprites_promo_up[1];
            }

            // Only the selected job loses its outline; all others get theirs back.
            for (int i = 0; i < phone_work_info_elements.Length; i++)
            {
                phone_work_info_elements[i].source.fon_outline.enabled = true;
            }
            phone_work_info_elements[id_work].source.fon_outline.enabled = false;



            // An identity arrow means this job is already expanded, so the press collapses it and
            // hides every requirement row.
            if (phone_work_info_elements[id_work].source.image_arrow.transform.rotation == Quaternion.identity)
            {
                phone_work_info_elements[id_work].source.image_arrow.transform.rotation = Quaternion.Euler(rot_90);
               
                for (int i = 0; i < phone_work_info_panels_demands.Length; i++)
                {
                    if (phone_work_info_panels_demands[i].gameObject.activeSelf)
                        phone_work_info_panels_demands[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // Otherwise every arrow is collapsed first, so only one job is expanded at a time,
                // and then this job's arrow is set to identity.
                for (int i = 0; i < phone_work_info_elements.Length; i++)
                {
                    phone_work_info_elements[i].source.image_arrow.transform.rotation = Quaternion.Euler(rot_90);
                }

                phone_work_info_elements[id_work].source.image_arrow.transform.rotation = Quaternion.identity;

                // Moves the requirement rows in order to sit right after the job's row. The target
                // index steps up only when a row currently lies after it. Example: job at 2 and
                // rows at 10 and 11 end as 2, 3 and 4. A row at 1 is set to 2, which shifts the
                // job to 1, so the row still follows it.
                int tempValueSiblingIndex = phone_work_info_elements[id_work].source.panels_father.transform.GetSiblingIndex();
                for (int i = 0; i < phone_work_info_panels_demands.Length; i++)
                {
                    if (phone_work_info_panels_demands[i].transform.GetSiblingIndex() > tempValueSiblingIndex)
                    {
                        tempValueSiblingIndex += 1;
                    }
                    phone_work_info_panels_demands[i].transform.SetSiblingIndex(tempValueSiblingIndex);
                }


                // Requirements are shown only when the job's current level has an entry. At the
                // last level, or beyond it, every row is hidden instead.
                if (phone_work_info_elements[id_work].lvl_demands.Length > phone_work_info_elements[id_work].cur_lvl)
                {
                    phone_work_info_panels_demands[0].gameObject.SetActive(true);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_char)
                    {
                        // A characteristic is stored as a 0–1 float, and its requirement is in
                        // percent. A saved 0.45 is 45, so it fails a requirement of 50 and the row
                        // shows the characteristic's name and needed value.
                        if (PlayerPrefs.GetFloat(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_char) * 100 < phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].f_need_char)
                        {
                            phone_work_info_panels_demands[1].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_characteristic_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].lk_name_char);
                            phone_work_info_source_demands.text_characteristic_value_needed.text = "" + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].f_need_char;
                        }
                        else
                        {
                            if (phone_work_info_panels_demands[1].gameObject.activeSelf)
                                phone_work_info_panels_demands[1].gameObject.SetActive(false);
                        }
                    }
                    else if(phone_work_info_panels_demands[1].gameObject.activeSelf) phone_work_info_panels_demands[1].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_char2)
                    {
                        if (PlayerPrefs.GetFloat(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_char2) * 100 < phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].f_need_char2)
                        {
                            phone_work_info_panels_demands[2].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_characteristic2_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].lk_name_char2);
                            phone_work_info_source_demands.text_characteristic2_value_needed.text = "" + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].f_need_char2;
                        }
                        else
                        {
                            if (phone_work_info_panels_demands[2].gameObject.activeSelf)
                                phone_work_info_panels_demands[2].gameObject.SetActive(false);
                        }
                    }
                    else if (phone_work_info_panels_demands[2].gameObject.activeSelf) phone_work_info_panels_demands[2].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_licence)
                    {
                        // A licence counts as met only when its PlayerPrefs value is exactly 3;
                        // any other value, including a missing key read as 0, shows the licence
                        // row.
                        if (PlayerPrefs.GetInt(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_licencies) == 3)
                        {
                            if (phone_work_info_panels_demands[3].gameObject.activeSelf)
                                phone_work_info_panels_demands[3].gameObject.SetActive(false);
                        }
                        else
                        {
                            phone_work_info_panels_demands[3].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_licence_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[0].key_localization) + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].name_licence;
                            phone_work_info_source_demands.image_licence_needed.sprite = phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].sprite_licencies;
                        }
                    }
                    else if (phone_work_info_panels_demands[3].gameObject.activeSelf) phone_work_info_panels_demands[3].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_work_lvl)
                    {
                        // A job-level requirement is met when the saved level of the named job is
                        // at least need_work_lvl.
                        if (PlayerPrefs.GetInt(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_work) >= phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].need_work_lvl)
                        {
                            if (phone_work_info_panels_demands[4].gameObject.activeSelf)
                                phone_work_info_panels_demands[4].gameObject.SetActive(false);
                        }
                        else
                        {
                            phone_work_info_panels_demands[4].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_work_lvl_needed.text = phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].name_work + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].need_work_lvl;
                            phone_work_info_source_demands.image_work_lvl_needed.sprite = phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].sprite_work;
                        }
                    }
                    else if (phone_work_info_panels_demands[4].gameObject.activeSelf) phone_work_info_panels_demands[4].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_vehicle)
                    {
                        // The vehicle requirement checks the single "buy_car" flag against 1,
                        // whichever vehicle is named.
                        if (PlayerPrefs.GetInt("buy_car") == 1)
                        {
                            if (phone_work_info_panels_demands[5].gameObject.activeSelf)
                                phone_work_info_panels_demands[5].gameObject.SetActive(false);
                        }
                        else
                        {
                            phone_work_info_panels_demands[5].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_vehicle_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[1].key_localization) + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].name_vehicle;
                        }
                    }
                    else if (phone_work_info_panels_demands[5].gameObject.activeSelf) phone_work_info_panels_demands[5].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_clothes)
                    {
                        // Clothing counts as owned only when its key is exactly 1. Both clothes
                        // rows use the same localization entry, 2, for their prefix.
                        if (PlayerPrefs.GetInt(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_clothes) == 1)
                        {
                            if (phone_work_info_panels_demands[6].gameObject.activeSelf)
                                phone_work_info_panels_demands[6].gameObject.SetActive(false);
                        }
                        else
                        {
                            phone_work_info_panels_demands[6].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_clothes_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[2].key_localization) + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].descrc_closes + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].name_clothes;
                        }
                    }
                    else if (phone_work_info_panels_demands[6].gameObject.activeSelf) phone_work_info_panels_demands[6].gameObject.SetActive(false);

                    if (phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].b_clothes2)
                    {
                        if (PlayerPrefs.GetInt(phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].pPrefs_key_clothes2) == 1)
                        {
                            if (phone_work_info_panels_demands[7].gameObject.activeSelf)
                                phone_work_info_panels_demands[7].gameObject.SetActive(false);
                        }
                        else
                        {
                            phone_work_info_panels_demands[7].gameObject.SetActive(true);
                            phone_work_info_source_demands.text_clothes2_needed.text = "" + LanguageManager.Instance.GetTextValue(phone_work_info_source_demands.localization_modules[2].key_localization) + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].descrc_closes2 + " " + phone_work_info_elements[id_work].lvl_demands[phone_work_info_elements[id_work].cur_lvl].name_clothes2;
                        }
                    }
                    else if (phone_work_info_panels_demands[7].gameObject.activeSelf) phone_work_info_panels_demands[7].gameObject.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < phone_work_info_panels_demands.Length; i++)
                    {
                        if (phone_work_info_panels_demands[i].gameObject.activeSelf)
                            phone_work_info_panels_demands[i].gameObject.SetActive(false);
                    }
                }
            }

        }

        // Searches inactive children too, so the grid is found even when the jobs panel is hidden;
        // its height then counts only the rows left active above.
        Recalculate_length_RectTransform(panels.phone_works.GetComponentInChildren<GridLayoutGroup>(true).GetComponent<RectTransform>());
    }



    /// <summary>
    /// Returns true when at least one requirement of the job's current level is unmet. It uses the
    /// same tests as the rows in Button_phone_works, and returns false when the level has no
    /// requirement entry.
    /// </summary>
    public bool Check_work_demands(int id_work_check)
    {
        int missing_demands = 0;

        // When cur_lvl reaches or passes the length of lvl_demands, no check runs and the count
        // stays 0.
        if (phone_work_info_elements[id_work_check].lvl_demands.Length > phone_work_info_elements[id_work_check].cur_lvl)
        {
            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_char && PlayerPrefs.GetFloat(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_char) * 100 < phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].f_need_char)
            {
                missing_demands+=1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_char2 && PlayerPrefs.GetFloat(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_char2) * 100 < phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].f_need_char2)
            {
                missing_demands+= 1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_licence && PlayerPrefs.GetInt(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_licencies) != 3)
            {
                missing_demands += 1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_work_lvl && PlayerPrefs.GetInt(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_work) < phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].need_work_lvl)
            {
                missing_demands += 1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_vehicle && PlayerPrefs.GetInt("buy_car") != 1)
            {
                missing_demands += 1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_clothes && PlayerPrefs.GetInt(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_clothes) != 1)
            {
                missing_demands += 1;
            }

            if (phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].b_clothes2 && PlayerPrefs.GetInt(phone_work_info_elements[id_work_check].lvl_demands[phone_work_info_elements[id_work_check].cur_lvl].pPrefs_key_clothes2) != 1)
            {
                missing_demands += 1;
            }
        }

        // Any single unmet requirement is enough: two missing items give the same true as one.
        return (missing_demands > 0) ? true : false;
    }


    /// <summary>
    /// Adds experience to a job from a message id. The first two characters are the job id and the
    /// last three are the experience, so the id needs at least three characters.
    /// </summary>
    public void Take_message_phone_work(string id_name)
    {
        int id_work = 0;
        int add_exp = 0;

        // Remove keeps only the first two and last three characters. For example, "03_050" gives
        // job 3 and 50 experience. A part that fails to parse leaves its value at 0.
        int.TryParse(id_name.Remove(2, id_name.Length - 2), out id_work);
        int.TryParse(id_name.Remove(0, id_name.Length - 3), out add_exp);

        Debug.Log("id_work = " + id_work);
        Debug.Log("add_exp = " + add_exp);

        // The level is reloaded from PlayerPrefs here because the threshold below depends on it.
        phone_work_info_elements[id_work].cur_lvl = PlayerPrefs.GetInt(phone_work_info_elements[id_work].pprefs_key_job + "lvl");

        float cur_exp = PlayerPrefs.GetFloat(phone_work_info_elements[id_work].pprefs_key_job + "exp") + add_exp;
        // Threshold = experiense_start × experiense_multipler^cur_lvl. With a start of 100, a
        // multiplier of 1.5 and level 2, the job needs 225.
        float rightExpForRiseLVL = phone_work_info_elements[id_work].experiense_start;
        for (int i = 0; i < phone_work_info_elements[id_work].cur_lvl; i++)
        {
            rightExpForRiseLVL *= phone_work_info_elements[id_work].experiense_multipler;
        }

        // Reaching the threshold with no unmet requirement raises the level by one and carries
        // over the surplus: 240 of 225 saves 15 at the next level. Only one level is gained per
        // message.
        if (cur_exp >= rightExpForRiseLVL)
        {
            if (!Check_work_demands(id_work))
            {
                {
                    phone_work_info_elements[id_work].cur_lvl += 1;
                    PlayerPrefs.SetInt(phone_work_info_elements[id_work].pprefs_key_job + "lvl", phone_work_info_elements[id_work].cur_lvl);
                    PlayerPrefs.SetFloat(phone_work_info_elements[id_work].pprefs_key_job + "exp", cur_exp - rightExpForRiseLVL);

                    scr_UI_element.Congratulation(4, 0, id_work);
                }
            }
            else
            {
                // When requirements are still missing, experience is held at one below the
                // threshold. The promotion then happens on the next award after the requirements
                // are met.
                PlayerPrefs.SetFloat(phone_work_info_elements[id_work].pprefs_key_job + "exp", rightExpForRiseLVL - 1);
            }
        }
        else
        {
            PlayerPrefs.SetFloat(phone_work_info_elements[id_work].pprefs_key_job + "exp", cur_exp);
        }
    }


    /// <summary>
    /// Toggles the big map. Opening it also asks the ad plugin to load an interstitial ad before
    /// the map appears.
    /// </summary>
    public void Button_ShowBigMap ()
	{
		if(panels.bigMap.activeSelf) StartCoroutine(ShowBigMap(false));
		else 
        {
            AdmobAd.Instance().LoadInterstitialAd(false);
            StartCoroutine(ShowBigMap(true));
        }
    }

	/// <summary>
	/// Switches between the big map and normal play. The order matters: the camera scripts, control
	/// panels and radar icons are set before the panel and Time.timeScale, which change last.
	/// </summary>
	IEnumerator ShowBigMap(bool active) {

        panels.phone_icons.Play("Null");

        // Yields once before the switch, after the icon grid's "Null" animation has been started.
        yield return new WaitForSecondsRealtime(0f);

        // Closing the map restarts the start animation, and opening it resets the phone to its
        // icon grid.
        scr_Map_manager.Hide(active);

        if (!active)
        {
            scr_gta_start.Start_anim();
        }

        if (active) Button_phone(-2);

        // The map uses a far clip plane of 0.11 while open, so this camera draws almost nothing of
        // the world, and 200 otherwise.
        GetComponent<Camera>().farClipPlane = (active) ? 0.11f : 200f;
        panels.aim_descriptions.SetActive(active);
        mapUI.bigMapView.transform.position = curPosBigMap;
        mapUI.bigMapView.enabled = active;
        mapUI.miniMapView.enabled = !active;

        if (!active && mapUI.mapPlane.GetComponent<MoveMap>())
            mapUI.mapPlane.GetComponent<MoveMap>().enabled = false;

        // The camera scripts are recorded and disabled on open, and only the recorded ones come
        // back on close. Opening twice in a row would record both as off.
        if (active) {
			if(scr_PlayerCamera.enabled) isPlayerCamera = true;
			if(scr_VehicleCamera.enabled) isVehicleCamera = true;
			scr_PlayerCamera.enabled = false;
			scr_VehicleCamera.enabled = false;
		}
		else {
			if(isPlayerCamera) scr_PlayerCamera.enabled = true;
			if(isVehicleCamera) scr_VehicleCamera.enabled = true;
			isPlayerCamera = false;
			isVehicleCamera = false;
		}

		// Both control panels are hidden on open and shown on close. Update then corrects them on
		// the next frame, because the map is no longer active.
		if(panels.playerControl) panels.playerControl.SetActive(!active);
		if(panels.vehicleControl) panels.vehicleControl.SetActive(!active);


		// On open, every radar icon snaps to its target's true position, even far ones, and takes
		// the minimap camera's rotation.
		if(active) {
			
			for(int i = 0; i < mapUI.radar_source.Count; i++)
			{
                mapUI.radar_source[i].radar_icon.position = new Vector3(mapUI.radar_source[i].target.position.x, mapUI.mapPlane.position.y + 5, mapUI.radar_source[i].target.position.z);
                mapUI.radar_source[i].radar_icon.rotation = mapUI.miniMapView.transform.rotation;
			}

			mapUI.mini_map_black.gameObject.SetActive(true);
			
		} else {
			// On close, the black minimap overlay stays on while UI_element.temp_room is set.
			if(!scr_UI_element.temp_room) mapUI.mini_map_black.gameObject.SetActive(false);
		}

        // The clock is zero-padded and the minutes are truncated: hour 9 and minute 5.7 read
        // "09:05".
        if (active) phone_work_info_source_demands.text_time_mobile.text = ((UI_element.time_world_h >= 10) ? "" + UI_element.time_world_h : "0" + UI_element.time_world_h) + ":" + ((UI_element.time_world_m >= 10) ? "" + (int)UI_element.time_world_m : "0" + (int)UI_element.time_world_m);

        panels.bigMap.SetActive (active);
        // Time stops while the map is open, which is why this class waits with
        // WaitForSecondsRealtime.
        Time.timeScale = (active) ? 0 : 1;
    }

    /// <summary>
    /// Adds the value to the big map's orthographic size, so a negative value zooms in. There is no
    /// lower or upper limit.
    /// </summary>
    public void MapSize(float value)
    {
        mapUI.bigMapView.orthographicSize += value;
    }

    /// <summary>
    /// Sets a grid container's height from its active children and scrolls it back to the top.
    /// </summary>
    public void Recalculate_length_RectTransform(RectTransform rectTransform)
    {
        float recalc_length_temp = 0f;

        GridLayoutGroup gridLayoutGroup_temp = rectTransform.GetComponent<GridLayoutGroup>();

        // Starts at child 1, so the first child never adds height. Example: four active children
        // after it, with cell height 100, spacing 10 and top padding 20, give 4 × 110 + 20 = 460.
        for (int i = 1; i < rectTransform.transform.childCount; i++)
        {
            if(rectTransform.transform.GetChild(i).gameObject.activeSelf)
                 recalc_length_temp += gridLayoutGroup_temp.cellSize.y + gridLayoutGroup_temp.spacing.y;
        }
        recalc_length_temp += gridLayoutGroup_temp.padding.top;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, recalc_length_temp);
        // Resetting the anchored position moves the content back to its start.
        rectTransform.anchoredPosition = Vector2.zero;
    }

	/// <summary>
	/// Adds a radar target to the end of the list and builds a flat sprite icon for it. The
	/// target's new list index and icon are written back to it, so Hide, Unhide and Remove can be
	/// called with that index.
	/// </summary>
	public void Add_Radar_Target(Radar_target _Radar_target)
	{
		mapUI.radar_source.Add (_Radar_target.radar_source);
		// Each step indexes the last list entry, the one just added.
		mapUI.radar_source[mapUI.radar_source.Count-1].target = _Radar_target.transform;

		mapUI.radar_source [mapUI.radar_source.Count - 1].radar_icon = new GameObject().transform;
		mapUI.radar_source [mapUI.radar_source.Count - 1].radar_icon.name = "Radar_Target___" + _Radar_target.gameObject.name;

        mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon.gameObject.AddComponent<SpriteRenderer>().sprite = mapUI.radar_source[mapUI.radar_source.Count - 1].sprite;
        // Icons go on layer 9 and are rotated 90 on X so they lie flat for the top-down map
        // cameras.
        mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon.gameObject.layer = 9;
        mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon.GetComponent<SpriteRenderer>().sortingOrder = _Radar_target.radar_source.sortingOrder;
        mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon.rotation = Quaternion.Euler(new Vector3(90,0,0));
        mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon.localScale = _Radar_target.radar_source.scale;

        _Radar_target.radar_source.id_radar = mapUI.radar_source.Count - 1;
        _Radar_target.radar_source.radar_icon = mapUI.radar_source[mapUI.radar_source.Count - 1].radar_icon;
    }

    /// <summary>
    /// The id is a list position, as handed out by Add_Radar_Target and shifted by
    /// Remove_Radar_Target.
    /// </summary>
    public void Unhide_Radar_Target(int id_target)
    {
        mapUI.radar_source[id_target].radar_icon.gameObject.SetActive(true);
    }

    public void Hide_Radar_Target(int id_target)
    {
        mapUI.radar_source[id_target].radar_icon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes a radar target and destroys its icon. Entries with a null icon are left in the list.
    /// </summary>
    public void Remove_Radar_Target(int id_target)
	{
		if(mapUI.radar_source[id_target].radar_icon != null)
		{
            Destroy(mapUI.radar_source [id_target].radar_icon.gameObject);

            // Each later entry's id_radar drops by one so ids keep matching list positions.
            // Removing 2 from five entries turns the ids 3 and 4 into 2 and 3.
            for (int i = 0; i < mapUI.radar_source.Count; i++)
            {
                if(i > id_target)
                {
                    mapUI.radar_source[i].id_radar--;
                }
            }

			mapUI.radar_source.RemoveAt (id_target);
		}
	}

    /// <summary>
    /// Editor helper run from the context menu. It looks up each job's and requirement row's images
    /// and texts by fixed child names, so renaming those children in the hierarchy breaks it.
    /// </summary>
    [ContextMenu("Ph_w_i_e create find sources")]
    public void Find_elements()
    {
        for (int i = 0; i < phone_work_info_elements.Length; i++)
        {
            phone_work_info_elements[i].source.image_arrow = phone_work_info_elements[i].source.panels_father.transform.FindChild("Button_Arrow").FindChild("Image_Arrow").GetComponent<Image>();
            phone_work_info_elements[i].source.image_work_icon = phone_work_info_elements[i].source.panels_father.transform.FindChild("Icon").FindChild("image_work_icon").GetComponent<Image>();
            phone_work_info_elements[i].source.text_work_name = phone_work_info_elements[i].source.panels_father.transform.FindChild("Icon").FindChild("Text_works").GetComponent<Text>();
            phone_work_info_elements[i].source.text_work_lvl = phone_work_info_elements[i].source.panels_father.transform.FindChild("Line_fon").FindChild("Text_lvl").GetComponent<Text>();
            phone_work_info_elements[i].source.text_work_progres = phone_work_info_elements[i].source.panels_father.transform.FindChild("Line_fon").FindChild("Text_progress").GetComponent<Text>();
            phone_work_info_elements[i].source.image_cur_lvl = phone_work_info_elements[i].source.panels_father.transform.FindChild("Line_fon").FindChild("Line_promotion").GetComponent<Image>();
        }

        phone_work_info_source_demands.text_promo_needed = panels.phone_works.GetComponent<ScrollRect>().content.transform.FindChild("Demands_name").transform.FindChild("text_promo_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_promo_up = panels.phone_works.GetComponent<ScrollRect>().content.transform.FindChild("Demands_name").transform.FindChild("image_promo_up").GetComponent<Image>();
        phone_work_info_source_demands.text_characteristic_needed = phone_work_info_panels_demands[1].transform.FindChild("Line_fon").FindChild("text_characteristic_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_char_line_needed = phone_work_info_panels_demands[1].transform.FindChild("Line_fon").FindChild("image_char_line_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_characteristic_value_needed = phone_work_info_panels_demands[1].transform.FindChild("Line_fon").FindChild("text_characteristic_value").GetComponent<Text>();
        phone_work_info_source_demands.text_characteristic2_needed = phone_work_info_panels_demands[2].transform.FindChild("Line_fon").FindChild("text_characteristic_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_char2_line_needed = phone_work_info_panels_demands[2].transform.FindChild("Line_fon").FindChild("image_char_line_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_characteristic2_value_needed = phone_work_info_panels_demands[2].transform.FindChild("Line_fon").FindChild("text_characteristic_value").GetComponent<Text>();
        phone_work_info_source_demands.text_licence_needed = phone_work_info_panels_demands[3].transform.FindChild("Icon").FindChild("text_licence_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_licence_needed = phone_work_info_panels_demands[3].transform.FindChild("Icon").FindChild("image_licence_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_work_lvl_needed = phone_work_info_panels_demands[4].transform.FindChild("Icon").FindChild("text_work_lvl_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_work_lvl_needed = phone_work_info_panels_demands[4].transform.FindChild("Icon").FindChild("image_work_lvl_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_vehicle_needed = phone_work_info_panels_demands[5].transform.FindChild("Icon").FindChild("text_vehicle_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_vehicle_needed = phone_work_info_panels_demands[5].transform.FindChild("Icon").FindChild("image_vehicle_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_clothes_needed = phone_work_info_panels_demands[6].transform.FindChild("Icon").FindChild("text_clothes_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_clothes_needed = phone_work_info_panels_demands[6].transform.FindChild("Icon").FindChild("image_clothes_needed").GetComponent<Image>();
        phone_work_info_source_demands.text_clothes2_needed = phone_work_info_panels_demands[7].transform.FindChild("Icon").FindChild("text_clothes_needed").GetComponent<Text>();
        phone_work_info_source_demands.image_clothes2_needed = phone_work_info_panels_demands[7].transform.FindChild("Icon").FindChild("image_clothes_needed").GetComponent<Image>();

        Recalculate_length_RectTransform(panels.phone_works.GetComponent<ScrollRect>().content);
    }

    /// <summary>
    /// Also runs from Button_phone_works(−2): it copies each job's name, localized in Start, and
    /// its icon sprite into the job's row.
    /// </summary>
    [ContextMenu("Rename_work_info_elements")]
    public void Rename_work_info_elements()
    {
        for (int i = 0; i < phone_work_info_elements.Length; i++)
        {
            phone_work_info_elements[i].source.text_work_name.text = phone_work_info_elements[i].name;
            phone_work_info_elements[i].source.image_work_icon.sprite = phone_work_info_elements[i].sprite_icon_work;
        }

    }
}
