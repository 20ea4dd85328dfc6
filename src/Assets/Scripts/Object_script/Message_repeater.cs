/*
 * Passes an int to massage_taker by calling the method named name_taker.
 */
using UnityEngine;

public class Message_repeater : MonoBehaviour 
{
	public GameObject massage_taker;
	public string name_taker;


	public void SendMessage_Int(int i)
	{
		massage_taker.SendMessage(name_taker,i);
	}

}
