/*
 * Marks a spot where a matching carried object is set down, and pulses its material's alpha while
 * isOpacity is on. Plant snaps a matching object into place, makes it kinematic and hides the
 * spot. A WorkForm spot that receives Wood instead passes its parent to its grandparent and hides
 * the wood.
 */
using UnityEngine;

public class Plant_place : MonoBehaviour {
	private Material mat;
	public bool isOpacity;
	private bool isOpacityUP;
	public float speed;
	public float opacity;
	public Type_pick_Obj type=Type_pick_Obj.Generator;

	void Start () {
		isOpacityUP=true;
		if(type==Type_pick_Obj.WorkForm){
			mat=transform.parent.GetComponent<MeshRenderer>().material;
		}else{
			mat=GetComponent<MeshRenderer>().material;
		}
	}

	void Update () {
		if(isOpacity){
			if(isOpacityUP){
				// Alpha moves by speed each frame between 0.7 and 0.25, so a speed of 0.01 takes
				// 45 frames each way.
				opacity+=speed;
				mat.color=new Color(mat.color.r,mat.color.g,mat.color.b,opacity);
				if(opacity>=0.7f){
					isOpacityUP=false;
				}
			}else{
				opacity-=speed;
				mat.color=new Color(mat.color.r,mat.color.g,mat.color.b,opacity);
				if(opacity<=0.25f){
					isOpacityUP=true;
				}
			}
		}
	}
	public void RefreshMaterial () {
		// Reads this object's own renderer even for WorkForm, whose material Start takes from the
		// parent.
		mat=GetComponent<MeshRenderer>().material;
	}
	public void Plant (GameObject obj) {
		Type_pick_Obj _type=obj.GetComponent<Pick_up_object>().type;
		if(type==_type){
			obj.tag="Untagged";
			if(_type==Type_pick_Obj.Generator){
				obj.SendMessage("Plant_generator");
			}
			obj.transform.position=transform.position;
			obj.transform.rotation=transform.rotation;
			if(obj.GetComponent<Rigidbody>()){
				obj.GetComponent<Rigidbody>().isKinematic=true;
			}
			gameObject.SetActive(false);
		}
		if(type==Type_pick_Obj.WorkForm & _type==Type_pick_Obj.Wood){
			transform.parent.parent.SendMessage("Plant",transform.parent.gameObject);
			obj.SetActive(false);
		}
	}
}
