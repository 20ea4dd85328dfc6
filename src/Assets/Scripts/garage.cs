/*
 * Runs a garage where the player swaps the active vehicle for one already bought. The bought list
 * is rebuilt from the PlayerPrefs buy_car_i flags at Start and whenever the player or their
 * vehicle enters the trigger. select_car advances an index; Update notices the change, closes the
 * door and starts spawn_car. spawn_car replaces the matching entry in the UI component's
 * player_vehicles and reopens the door. collider_stop blocks the exit during a swap, and close_col
 * removes it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class garage : MonoBehaviour {

	float player_dist;


	public GameObject button_next_car;
	private int buy_car_load;

	public GameObject point_spawn_cars;
	private int id_select_car_t;
	private int id_select_car;
	
	public string[] name_all_cars;
	private List<string> name_avail_vehicles;
	private GameObject select_cars;
	private UI_element scr_UI_element;
	private DriveVehicle scr_DriveVehicle;
	public Localization_module localization_module;
	public GameObject collider_stop;
	private Transform player;
	public Animator anim_garage;
	private bool select_car_b;
	public GameObject Enter_Circle;


	
	void Start () {
		localization_module.Initialization();
		scr_UI_element = Camera.main.GetComponent<UI_element>();
		name_avail_vehicles = new List<string>();
		// Entry i of name_all_cars counts as bought when buy_car_i is 1, and the list keeps that
		// order.
		for(int i =0; i < this.name_all_cars.Length; i++){
			
			if(PlayerPrefs.GetInt("buy_car_"+i) == 1){
				this.name_avail_vehicles.Add(name_all_cars[i]);
			}
			
			
		}
		for(int i =0; i < this.name_avail_vehicles.Count; i++){
			
			// Spawns the first bought vehicle that is neither Motocicle nor Scooter into slot 1,
			// replacing the vehicle there. Its material is stored as materials_day_time[0].
			if(name_avail_vehicles[i] != "Motocicle" & name_avail_vehicles[i] != "Scooter" ){
				GameObject temp_inst = Instantiate(Resources.Load("Prefabs/Vehicles/Player_cars/"+name_avail_vehicles[i]), point_spawn_cars.transform.position, point_spawn_cars.transform.rotation) as GameObject;
				scr_UI_element.skidmarks.Take_vehicle(temp_inst);
				Destroy(scr_UI_element.player_vehicles[1]);
				scr_UI_element.player_vehicles[1] = temp_inst;
				
				scr_UI_element.materials_day_time[0] = temp_inst.GetComponent<CarComponents>().material_car;
				break;
			}
			
			
		}
		
		
	}
	
	
	
	void Update () {
	
		if(player != null){
			player_dist = Vector3.Distance(transform.position, player.transform.position);	
			
			// Moving more than 10 units away closes the door and drops the player. That stops this
			// whole block until the next trigger entry.
			if(player_dist > 10){
				collider_stop.SetActive(true);
				anim_garage.Play("close_door");	
				player = null;
			}
			
			
			// Within 1 unit the next-car button is shown, except while a swap is in progress.
			if(player_dist < 1){
				if(!select_car_b){
					button_next_car.SetActive(true);
				}else{
					button_next_car.SetActive(false);
				}
				Enter_Circle.SetActive(false);
			}else{
				button_next_car.SetActive(false);
				Enter_Circle.SetActive(true);
			}
			
			//select car
			if(id_select_car_t != id_select_car){
				// A new index from select_car is detected here. The copy is synced afterwards, so
				// each change starts exactly one spawn, 3.5 s after the door starts closing.
				collider_stop.SetActive(true);
				
				if(select_car_b){
					anim_garage.Play("close_door");		
					StartCoroutine(spawn_car(3.5f));
					
				}
				
				
				this.id_select_car_t = this.id_select_car;
			}
			
			
		}
		
	}
	
	
	IEnumerator spawn_car(float timer){
		yield return new WaitForSeconds(timer);
		// id_select_car indexes the list that was rebuilt on trigger entry.
		GameObject temp_inst  = Instantiate(Resources.Load("Prefabs/Vehicles/Player_cars/" + name_avail_vehicles[id_select_car]), point_spawn_cars.transform.position, point_spawn_cars.transform.rotation) as GameObject;
		select_cars = temp_inst;
		
		scr_DriveVehicle.CanDrive(true);
		CarComponents carComponents = temp_inst.GetComponent<CarComponents>();
				// A car replaces slot 1. A bike hides the car in slot 1 and replaces slot 0.
				if (carComponents) {
				scr_UI_element.skidmarks.Take_vehicle(temp_inst);
				Destroy(scr_UI_element.player_vehicles[1]);
				scr_UI_element.player_vehicles[1] = temp_inst;
				scr_UI_element.materials_day_time[0] = carComponents.material_car;
			}
			else {
				BikeComponents bikeComponents = temp_inst.GetComponent<BikeComponents>();
				if (bikeComponents) {
					scr_UI_element.player_vehicles[1].SetActive(false);
					Destroy(scr_UI_element.player_vehicles[0]);
					scr_UI_element.player_vehicles[0] = temp_inst;
			}
		}
		// Restarts close_col and keeps its handle, so select_car can stop it if another swap
		// begins within 2.5 s.
		t_cor_close_col = StartCoroutine("close_col");
		if (this.select_car_b) {
			anim_garage.Play("open_door");
		}
	}
		
	Coroutine t_cor_close_col;
	/// <summary>
	/// After 2.5 s, removes the exit barrier and ends selection mode.
	/// </summary>
	IEnumerator close_col(){
		yield return new WaitForSeconds(2.5f);
		collider_stop.SetActive(false);
		select_car_b = false;
		
		
	}
	

	
	void OnTriggerEnter(Collider col){
		// Taken only while no player is tracked, so entering again while already inside does
		// nothing. Resets the selection to 0, opens the door and rebuilds the bought list.
		if(col.tag == "Player" & player == null){
			
			player = col.transform;
			
			
			
			
			
			if(!scr_DriveVehicle){
				scr_DriveVehicle = player.GetComponent<DriveVehicle>();
			}
			
			this.id_select_car = 0;
			this.id_select_car_t = 0;
			//open door
			t_cor_close_col = StartCoroutine(close_col());
			anim_garage.Play("open_door");
			select_car_b = false;
			
			name_avail_vehicles = new List<string>();
			for(int i =0; i < this.name_all_cars.Length; i++){
				
				if(PlayerPrefs.GetInt("buy_car_"+i) == 1){
					this.name_avail_vehicles.Add(name_all_cars[i]);
				}
				
				
			}
			
			

			
		}
		
		// When a vehicle enters, the player transform comes from the UI component instead of the
		// collider.
		if(col.tag == "Vehicle" & player == null){
			
			
			
			if(!player){
				player = scr_UI_element.player.transform;
			}
			
			if(!scr_DriveVehicle){
				scr_DriveVehicle = player.GetComponent<DriveVehicle>();
			}
			

			this.id_select_car = 0;
			this.id_select_car_t = 0;
			
			//open door
			anim_garage.Play("open_door");
			t_cor_close_col = StartCoroutine(close_col());
			select_car_b = false;
			name_avail_vehicles = new List<string>();
			for(int i =0; i < this.name_all_cars.Length; i++){
				
				if(PlayerPrefs.GetInt("buy_car_"+i) == 1){
					this.name_avail_vehicles.Add(name_all_cars[i]);
				}
				
				
			}
			
			
			
			
			
			
		}
		
	}

	/// <summary>
	/// Cycles through the bought list and wraps: with 3 vehicles the index goes 0, 1, 2, 0.
	/// Disabling driving and stopping close_col keeps the barrier up and select_car_b set until
	/// spawn_car finishes.
	/// </summary>
	public void select_car(){
		if(id_select_car < name_avail_vehicles.Count-1){
			id_select_car++;
		}else{
			id_select_car = 0;
		}
		
		scr_DriveVehicle.CanDrive(false);
		StopCoroutine(t_cor_close_col);
		select_car_b = true;
	}
}
