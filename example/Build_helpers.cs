using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	// What the scene files would hold: plain objects with the components and fields the game reads.
	public static class Build_helpers
	{
		public static GameObject Obj(string name, GameObject parent = null, string tag = null)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			if (tag != null) go.tag = tag;
			return go;
		}

		public static GameObject Ui(string name, GameObject parent, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(string name, GameObject parent) where T : Component => Ui(name, parent).AddComponent<T>();

		public static Text Text(string name, GameObject parent, string text = "") { var t = Add<Text>(name, parent); t.text = text; return t; }

		public static Localization_module Module(string key, params Text[] targets) =>
			new Localization_module { key_localization = key, text_target = targets };
	}
}
