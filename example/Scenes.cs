using System;
using UnityEngine;

namespace Host
{
	// The build settings: what each build index holds.
	public static class Scenes
	{
		public static void Build(int index)
		{
			if (index == 0) Menu_scene.Build();
			else if (index == 1) City_scene.Build();
		}

		/// <summary>A fresh start of the player: the engine cleared, the host's scenes set, build index 0 loaded.</summary>
		public static void Start()
		{
			Engine.Reset();
			Engine.SceneBuilder = Build;
			Engine.LoadScene(0);
		}

		/// <summary>A player who passed the menu (its first-start defaults written), with a save as given, in the city.</summary>
		public static void Start_city(Action save = null)
		{
			Start();
			Engine.Frame(0.02f);
			save?.Invoke();
			Engine.LoadScene(1);
			Engine.Frames(2);
		}
	}
}
