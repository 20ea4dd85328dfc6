using UnityEngine;
using UnityEngine.UI;
using static Host.Build_helpers;

namespace Host
{
	// The police: the cops the burglary holds (Thief_job), the player as their victim (the queue of the cops' tickets,
	// the button that breaks free), the Wasted panel over the HUD and the police station the arrested are brought to.
	public static class Police
	{
		public static readonly Vector3 station = new Vector3(-30, 0, 60);

		public static void Build(UI_element ui, GameObject hud)
		{
			var player = ui.player;
			player.AddComponent<Ticket_system>();
			var victim = player.AddComponent<Police_victim>();
			victim.aSource = player.AddComponent<AudioSource>();
			victim.button_police = Add<Button>("Button_police", hud);
			victim.button_police.onClick.AddListener(victim.Button_police);
			victim.button_police.gameObject.SetActive(false);
			ui.gameObject.AddComponent<GrayscaleEffect>().enabled = false;

			// the panel over the HUD it hides; its clip calls First_Slow, Second_Slow, Check
			var panel = ui.panel_wasted.gameObject;
			panel.SetActive(false);
			panel.transform.SetParent(hud.transform.parent, false);
			panel.AddComponent<Animator>();
			var wasted = panel.AddComponent<Wasted>();
			wasted.Text_Wasted = Text("Text_Wasted", panel);
			wasted.GamePlay = hud;
			var police = Obj("Police_station");
			police.transform.position = station;
			wasted.posPlayer_after_arrest = Buildings.Point(police, "Pos_player_after_arrest", new Vector3(0, 0, -3), 180);
			wasted.posCar_arrest = Buildings.Point(police, "Pos_car_arrest", new Vector3(6, 0, -5), 90);
		}

		/// <summary>A cop of a mission prefab: it runs to whom it gets as its target, in the queue of that one's tickets.</summary>
		public static void Cop(GameObject cop)
		{
			var ai = cop.AddComponent<Police_Movement_AI>();
			ai.ticket_system = cop.AddComponent<Ticket_system>();
			ai.ticket_system.isTicket_person = true;
			ai.aSource = cop.AddComponent<AudioSource>();
			ai.aSource_voice = cop.AddComponent<AudioSource>();
			ai.shadow = Obj("Shadow", cop);
			ai.shadow_land = Obj("Shadow_land", cop);
			ai.shadow_land.SetActive(false);
		}
	}
}
