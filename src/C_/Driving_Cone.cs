/*
 * Sends text_message once, through SendMessage to name_taker on message_taker, on the first
 * collision with a "Vehicle"-tagged collider.
 */
using UnityEngine;

public class Driving_Cone : MonoBehaviour {

	public GameObject message_taker;
	public string name_taker;

	public string text_message;

	bool status;
	void OnCollisionEnter(Collision col){
		if(!status && col.collider.tag == "Vehicle"){

			//только один раз
			status = true;		

			//отправляем сообщение
			message_taker.SendMessage(name_taker,text_message);
		}
	}
}
