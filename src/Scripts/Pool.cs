/*
 * Keeps reusable instances of prefabs grouped under lookup names. initialize runs in Awake unless
 * isDontCreate_in_Awake is set, and creates count_in_pool inactive copies per entry, or one copy
 * when the count is zero. Instantiate_obj finds the entry whose names hold the requested name and
 * hands out a free copy, activated and moved to the origin. It adds a new copy when none is free.
 */
using UnityEngine;

public class Pool : MonoBehaviour {
	public bool isDontCreate_in_Awake;
	[Header("в этом порядке должен быть массив с префабов!!!")]
	public Type_pick_Obj type;
	public System.Collections.Generic.List<main_pool> pool;
	void Awake () {
		initialize();
	}
	public void initialize(){
		if(!isDontCreate_in_Awake){
			for(int i=0;i<pool.Count;i++){
				if(pool[i].prefab){
					// The list is rebuilt, so calling initialize again drops the list's references
					// to earlier copies.
					pool[i].objects=new System.Collections.Generic.List<GameObject>();
					if(pool[i].count_in_pool==0){
						pool[i].objects.Add(Instantiate(pool[i].prefab,Vector3.zero,Quaternion.identity));
						pool[i].objects[0].SetActive(false);
						
					}else{
						for(int j=0;j<pool[i].count_in_pool;j++){
							pool[i].objects.Add(Instantiate(pool[i].prefab,Vector3.zero,Quaternion.identity));
							pool[i].objects[j].SetActive(false);
						}
					}
				}else{
					Debug.LogError("Please enter prefab in "+gameObject.name+"/Pool scr/pool/element_"+i+"/Prefab");
				}
			}
		}
	}
	public GameObject Instantiate_obj (string name_prefab) {
		bool isInstantChoice=false;
		int id_pool=-1;
		int id_object=-1;
		// The outer loop keeps searching, so if a name appears in several entries the last one
		// wins.
		for(int i=0;i<pool.Count;i++){
			for(int j=0;j<pool[i].names.Length;j++){
				if(pool[i].names[j]==name_prefab){
					id_pool=i;break;
				}
				if(id_pool>=0){
					break;
				}
			}
		}
		if(id_pool>=0){
			// A zero count returns the single copy as is, without activating it or checking
			// whether it is in use.
			if(pool[id_pool].count_in_pool==0){
				isInstantChoice=true;
				id_object=0;
			}else{
				for(int i=0;i<pool[id_pool].objects.Count;i++){
					if(pool[id_pool].objects[i]==null){
						pool[id_pool].objects[i]=Instantiate(pool[id_pool].prefab,Vector3.zero,Quaternion.identity);
						pool[id_pool].objects[i].SetActive(false);
					}
					if(!pool[id_pool].objects[i].activeSelf){
						pool[id_pool].objects[i].SetActive(true);
						pool[id_pool].objects[i].transform.position=Vector3.zero;
						isInstantChoice=true;
						id_object=i;
						break;
					}
				}
			}
			if(!isInstantChoice){
				// A copy added here is not deactivated by this method and stays in the list for
				// later reuse.
				pool[id_pool].objects.Add(Instantiate(pool[id_pool].prefab,Vector3.zero,Quaternion.identity));
				id_object=pool[id_pool].objects.Count-1;
				Debug.Log("Instantiate object");
			}
		}
		if(id_pool==-1){
			Debug.LogError("Please enter pool for this object '"+name_prefab+"' in "+gameObject.name+"/Pool scr/pool");
			return null;
		}
		return pool[id_pool].objects[id_object];
	}
}
[System.Serializable]
public class main_pool{
	public string inspector_name;
	public string[] names;
	public GameObject prefab;
	[Tooltip("Если указать 0 - то создасться 1 обьект, и больше пулл не будет слздавать их, будет юзать только его")]public int count_in_pool;
	public System.Collections.Generic.List<GameObject> objects;
}
