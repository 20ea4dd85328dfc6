using UnityEngine;

namespace Host
{
	// The build settings: what each build index holds.
	public static class Scenes
	{
		public static void Build(int index)
		{
			if (index == 0) Menu_scene.Build();
			else Debug.Log("Scene " + index + " loaded (the city is not built yet)");
		}

		/// <summary>A fresh start of the player: the engine cleared, the host's scenes set, build index 0 loaded.</summary>
		public static void Start()
		{
			Engine.Reset();
			Engine.SceneBuilder = Build;
			Engine.LoadScene(0);
		}
	}
}
