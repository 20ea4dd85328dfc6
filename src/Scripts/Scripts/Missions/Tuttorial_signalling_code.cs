/*
 * Polls ray_trigger and the Hacking component on its load_object each frame to walk the player
 * through the alarm lesson: OnEnable arms the trigger at step 0, Update picks the next step, and
 * Steps saves and shows it.
 */
using UnityEngine;

// Обучение взлому кода сигнализации (вор, уровень 2). Шаг сохраняется в "tut_steal", 6 - пройдено.
public class Tuttorial_signalling_code : MonoBehaviour {

	public Ray_trigger_breaking_lock ray_trigger;	// Учебная сигнализация
	public Mission_Message message_manager;		// 0-5 - шаги, 6 - провал
	public float time_finish = 5f;

	int cur_step;
	float timer;
	bool isFail;
	Hacking scr_Hacking;

	void OnEnable () {
		ray_trigger.isTuttorial = true;
		ray_trigger.isTuttorial_fail = false;
		ray_trigger.gameObject.SetActive(true);
		isFail = false;
		Steps(0);
	}

	void Update () {
		// This is null when nothing is loaded or the loaded object has no Hacking, and the steps
		// read that as the hacking screen being closed.
		scr_Hacking = ray_trigger.load_object ? ray_trigger.load_object.GetComponent<Hacking>() : null;

		if(ray_trigger.isTuttorial_fail)
		{
			if(!isFail)
			{
				isFail = true;
				message_manager.cur_id_text = 5;
				message_manager.SendMessage_text_fail();
			}
			if(!scr_Hacking)
			{
				isFail = false;
				ray_trigger.isTuttorial_fail = false;
				ray_trigger.gameObject.SetActive(true);
				Steps(1);
			}
			return;
		}

		// The checks run in order against the updated cur_step, so one frame can pass several
		// steps, for example 1 to 2 to 3 if connection_state is already 2.
		if(cur_step == 0 && ray_trigger.col_old)
			Steps(1);
		if(cur_step == 1 && scr_Hacking)
			Steps(2);
		if(cur_step == 2 && scr_Hacking && scr_Hacking.class_hack_pone_code.connection_state == 2)
			Steps(3);
		if(cur_step == 3 && scr_Hacking && scr_Hacking.isFinish)
			Steps(4);
		if((cur_step == 2 || cur_step == 3) && !scr_Hacking)
			Steps(1);
		if(cur_step == 4 && !scr_Hacking)
			Steps(5);
		if(cur_step == 5 && Time.time >= timer)
			Steps(6);
	}

	void Steps(int id_step)
	{
		cur_step = id_step;
		PlayerPrefs.SetInt("tut_steal", cur_step);
		if(cur_step < 6)
		{
			message_manager.cur_id_text = cur_step - 1;
			message_manager.SendMessage_text(false, this);
		}
		if(cur_step == 5)
			timer = Time.time + time_finish;
		if(cur_step == 6)
		{
			message_manager.Hide_Message();
			enabled = false;
		}
	}
}
