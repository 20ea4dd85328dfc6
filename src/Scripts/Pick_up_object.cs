/*
 * Places a carryable object in the held pose or back on the ground. transform_object("0") moves it
 * to the held pose, or moves its two bucket children for Concrete and Water. Any other id restores
 * the resting pose and drops it onto the surface below. Awake records the bucket rest positions
 * before putting the object down.
 */
using UnityEngine;

public class Pick_up_object : MonoBehaviour {
	public Type_pick_Obj type;
	public Vector3 position,rotation;
	public AudioSource aSource;
	public AudioClip aClip_Pick_Up;
	public GameObject garbage,garbage_pack;

	private Vector3[] pos_Bucket=new Vector3[2];

	void Awake () {
		if(type==Type_pick_Obj.Concrete || type==Type_pick_Obj.Water){
			pos_Bucket[0]=transform.GetChild(0).localPosition;
			pos_Bucket[1]=transform.GetChild(1).localPosition;
		}
		transform_object("1");
	}
	public void transform_object (string id_tr) {
		if(id_tr=="0"){
			if(type==Type_pick_Obj.Concrete || type==Type_pick_Obj.Water){
				transform.GetChild(0).localPosition=position;
				transform.GetChild(0).localRotation=Quaternion.Euler(rotation);
				// The second bucket mirrors the first across local z, so z 0.3 becomes -0.3.
				transform.GetChild(1).localPosition=new Vector3(position.x,position.y,-position.z);
				transform.GetChild(1).localRotation=Quaternion.Euler(rotation);
			}else{
				transform.localPosition=position;
				transform.localRotation=Quaternion.Euler(rotation);
				AudioPlay();
				if(type==Type_pick_Obj.Garbage){
					garbage.SetActive(false);
					garbage_pack.SetActive(true);
				}
			}
		}else {
			// Putting down resets only bucket and Garbage types; other types keep their pose.
			if(type==Type_pick_Obj.Concrete || type==Type_pick_Obj.Water){
				transform.GetChild(0).localPosition=pos_Bucket[0];
				transform.GetChild(0).localRotation=Quaternion.identity;
				transform.GetChild(1).localPosition=pos_Bucket[1];
				transform.GetChild(1).localRotation=Quaternion.identity;
				transform.rotation=Quaternion.identity;
				Raycast_Place();
			}
			if(type==Type_pick_Obj.Garbage){
				transform.rotation=Quaternion.identity;
				garbage.SetActive(true);
				garbage_pack.SetActive(false);
				Raycast_Place();
			}
		}
	}
	void Raycast_Place () {
		RaycastHit hit;
		// The ray has no length or layer limit, so the object snaps to the first collider below
		// its pivot.
		if(Physics.Raycast(transform.position,Vector3.down,out hit)){
			if(hit.collider){
				transform.position=hit.point;
			}
		}
	}
	void AudioPlay () {
		if(aSource && aClip_Pick_Up){
			aSource.clip=aClip_Pick_Up;
			aSource.Play();
		}
	}
}
