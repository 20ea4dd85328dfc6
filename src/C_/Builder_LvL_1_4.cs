/*
 * Prepares a mission variant by deactivating every concrete mixer, generator and every cement,
 * sand, stone, water, wood and canister stock in scr_Build_info. Start runs Steps(0), so
 * SetBuild_Info has to assign scr_Build_info before Start. "Start_mission" only sets state to 1,
 * which runs nothing.
 */
using UnityEngine;

public class Builder_LvL_1_4 : MonoBehaviour {

	Build_info scr_Build_info;
	
	public Mission_Cameras camera_manager;
	
	IK_Manager scr_IK_Manager;
	/// <summary>
	/// Last step passed to Steps; written here but never read.
	/// </summary>
	int state;

	Pool pool;

	// Use this for initialization
	void Start () {
		Steps(0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	void Refresh_Arrow(int id_r){
		if(id_r == 0){
			
		}
	}
	
	
	void Steps(int id_step){
		
		state = id_step;
		
		//Инициализация игры
		if(id_step == 0){
			Initialization();
		}
		
		
		//Начало работы
		if(id_step == 1){

		}
		
	}
	
	public void Take_Message(string id_name){
		
		//Начало работы
		if(id_name == "Start_mission"){
			Steps(1);
		}
	}
	
	/// <summary>
	/// Garbage containers are not in the hidden set.
	/// </summary>
	void Initialization(){
		scr_IK_Manager = scr_Build_info.player.GetComponent<IK_Manager>();
		
		pool = Camera.main.GetComponent<Pool>();
		
		for(int i = 0; i < scr_Build_info.concrete_Mixers.Length; i++){
			scr_Build_info.concrete_Mixers[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.generators.Length; i++){
			scr_Build_info.generators[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.cement.Length; i++){
			scr_Build_info.stocks.cement[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.sand.Length; i++){
			scr_Build_info.stocks.sand[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.stone.Length; i++){
			scr_Build_info.stocks.stone[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.water.Length; i++){
			scr_Build_info.stocks.water[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.wood.Length; i++){
			scr_Build_info.stocks.wood[i].gameObject.SetActive(false);	
		}
		for(int i = 0; i < scr_Build_info.stocks.canisters.Length; i++){
			scr_Build_info.stocks.canisters[i].gameObject.SetActive(false);	
		}
	}

	public void SetBuild_Info(Build_info _scr){
		// Only stores the reference; Initialization waits for Start.
		scr_Build_info = _scr;
	}
}
