/*
 * Drives a parking check: several points cast rays downward, and the share of rays that hit the
 * chosen layers fills a progress image. Start must run first to find the UI objects, and
 * GetRayPoints must run before Update because it allocates the hit buffer. Once every ray hits, a
 * hold timer runs. After three seconds of full contact, Update reports completion by returning
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[System.Serializable]
public class Parking{
	public bool isWork;
	public LayerMask layerMask;

	[Header("---Sources---")]
	public Transform[] raycastPoint;
	public Image image_parking;
	public Image image_parking_hold;
	public Text text_hold;
	public GameObject panel_parking;
	public Animator anim;
	[HideInInspector]public int hit_count;
	private string name_hold,name_complete;
	private RaycastHit[] hits;
	private GameObject parking,parking_hold;
	private float timer;
	private UI_element scr_UI_element;

	public void Start () {
		name_hold=LanguageManager.Instance.GetTextValue("Hold");
		name_complete=LanguageManager.Instance.GetTextValue("Completed");
		panel_parking.SetActive(false);
		parking=image_parking.transform.parent.gameObject;
		parking_hold=image_parking_hold.transform.parent.gameObject;
		scr_UI_element=Camera.main.GetComponent<UI_element>();
		panel_parking.transform.SetParent(scr_UI_element.text_player_money.transform.parent);
		panel_parking.transform.localScale=new Vector3(1,1,1);
		panel_parking.transform.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-156);
	}
	public void GetRayPoints (Transform[] _raycastPoint) {
		raycastPoint=_raycastPoint;
		hits=new RaycastHit[raycastPoint.Length];
		image_parking.fillAmount=0;
		image_parking_hold.fillAmount=0;
	}
	public bool Update () {
		hit_count=0;

		// Each ray reaches 5 units below its point and counts only colliders in layerMask.
		for(int i=0;i<raycastPoint.Length;i++){
			if(Physics.Raycast(raycastPoint[i].position,Vector3.down,out hits[i],5f,layerMask)){
				hit_count++;
			}
		}
		if(hit_count==hits.Length){
			// The timer is not reset here, so once complete it stays complete until a point loses
			// contact.
			if(timer>=3f){
				text_hold.text=name_complete;
				anim.Play("Null");
				if(parking.activeSelf){
					parking.SetActive(false);
				}
				if(parking_hold.activeSelf){
					parking_hold.SetActive(false);
				}
				isWork=false;
			}else{
				image_parking.fillAmount=1;
				text_hold.text=name_hold;
				anim.Play("Blink");
				if(!parking.activeSelf){
					parking.SetActive(true);
				}
				if(!parking_hold.activeSelf){
					parking_hold.SetActive(true);
				}
				timer+=Time.deltaTime;
				// Hold fill is the timer over three seconds, so 1.5 s gives 0.5.
				image_parking_hold.fillAmount=timer/3;
				isWork=true;
			}
		}else{
			// Fill eases toward the hit share at twice the frame time. With 4 points and 3 hits it
			// moves toward 0.75, and the label shows the truncated percent, such as 74 %.
			image_parking.fillAmount=Mathf.Lerp(image_parking.fillAmount,1f/raycastPoint.Length*hit_count,Time.deltaTime*2f);
			text_hold.text=((int)(image_parking.fillAmount*100f)).ToString()+" %";
			anim.Play("Null");
			if(!parking.activeSelf){
				parking.SetActive(true);
			}
			if(parking_hold.activeSelf){
				parking_hold.SetActive(false);
			}
			timer=0;
			image_parking_hold.fillAmount=0;
			// The panel hides only once the fill has dropped to near zero, so it stays visible
			// while the fill is still falling.
			if(image_parking.fillAmount<=0.01f){
				if(panel_parking.activeSelf){
					panel_parking.SetActive(false);
				}
			}else{
				if(!panel_parking.activeSelf){
					panel_parking.SetActive(true);
				}
			}
			isWork=true;
		}
		return isWork;
	}
}
