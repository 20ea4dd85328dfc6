using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using B = Buildings_tests;
using T = Thief_tests;

public class Police_tests
{
	static UI_element Ui => Camera.main.GetComponent<UI_element>();
	static GameObject Player => Ui.player;

	[Fact]
	public void Probe()
	{
		T.City(lvl: 2, exp: 50, tut_steal: 6);
		T.Ask_dealer();
		var mission = Object.FindObjectOfType<Mission_stealing>();
		var noise = T.House(2, true, false);
		B.Step_on(noise.triggers[1].GetComponent<Pointer>());
		Player.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		Engine.Frames(300);
		Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Engine.Run(20.1f, 0.1f);
		System.Console.WriteLine(string.Join("\n", Engine.Errors));
		Player.transform.position = mission.warps[0].transform.position;
		Engine.Frame(0.1f);
		var cops = mission.cops.Select(c => c.GetComponent<Police_Movement_AI>()).ToArray();
		foreach (var c in cops) System.Console.WriteLine($"{c.name} {c.transform.position} move={c.isMove} target={c.target_move?.name} ts={c.ticket_system.tickets.Count} id={c.ticket_system.id_Ticket} can={c.ticket_system.isCan_interaction}");
		var ts = Player.GetComponent<Ticket_system>();
		System.Console.WriteLine("queue " + ts.tickets.Count);
		System.Console.WriteLine(string.Join("\n", Engine.Errors));
	}
}
