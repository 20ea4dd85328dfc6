using System;
using System.Collections;
using System.Reflection;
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

		/// <summary>What the scene holds for every field the builder left empty: a widget named after the field,
		/// in its own panel inside its own box (code reaches them as transform.parent and parent.parent),
		/// blank art, "" for strings, empty arrays; [Serializable] holders are filled through. Game scripts are not made up.</summary>
		public static void Fill(object holder, GameObject parent)
		{
			foreach (FieldInfo f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsDefined(typeof(HideInInspector)) || f.IsNotSerialized || f.IsInitOnly) continue;
				Type t = f.FieldType;
				object v = f.GetValue(holder);
				if (v is UnityEngine.Object o && o) continue;
				if (t == typeof(string)) { if (v == null) f.SetValue(holder, ""); }
				else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) f.SetValue(holder, Widget(f.Name, t, parent));
				else if (t.IsArray)
				{
					if (v == null) f.SetValue(holder, Array.CreateInstance(t.GetElementType(), 0));
					else
					{
						var a = (Array)v;
						for (int i = 0; i < a.Length; i++)
						{
							object e = a.GetValue(i);
							if (e == null && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType())) a.SetValue(Widget(f.Name + i, t.GetElementType(), parent), i);
							else if (e != null && !(e is UnityEngine.Object) && e.GetType().IsSerializable && e.GetType().IsClass) Fill(e, parent);
						}
					}
				}
				else if (t.IsClass && t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
				{
					if (v == null) { v = Activator.CreateInstance(t); f.SetValue(holder, v); }
					Fill(v, parent);
				}
			}
		}

		static UnityEngine.Object Widget(string name, Type t, GameObject parent)
		{
			if (t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip)) return Resources.Load("Art/" + name, t);
			if (t != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly)) return null;
			var go = Ui(name, Ui(name + "_panel", Ui(name + "_box", parent)));
			if (t == typeof(GameObject)) return go;
			return typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
		}

		public static Localization_module Module(string key, params Text[] targets) =>
			new Localization_module { key_localization = key, text_target = targets };
	}
}
