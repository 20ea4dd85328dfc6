// Stand-in for Unity's Instantiate: copies a prefab's serialized state (public and [SerializeField]
// fields, [Serializable] classes, arrays and lists deep); references into the copied hierarchy point
// at the copies; the copy's root is named "(Clone)".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				var copy = (Object)CopyObject(original, map0, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool prev = Engine.suspend;
			Engine.suspend = true;
			GameObject root;
			try
			{
				root = Build(srcRoot, map);
				foreach (var kv in map.ToArray())
					if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
				root.name = srcRoot.name + "(Clone)";
				Transform t = root.transform;
				if (parent != null) t.SetParent(parent, worldStays);
				if (position.HasValue) t.position = position.Value;
				if (rotation.HasValue) t.rotation = rotation.Value;
			}
			finally { Engine.suspend = prev; }
			if (!prev) Engine.ActivateNew(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject Build(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, true, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			map[src] = go;
			go.tag = src.tag; go.layer = src.layer;
			if (!src.activeSelf) go.SetActive(false);
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				Engine.Adopt(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = Build(child.gameObject, map);
				cg.transform.parentT = go.transform;
				go.transform.children.Add(cg.transform);
			}
			return go;
		}

		// the fields Unity would serialize: engine types keep all their state, scripts their public and [SerializeField] fields
		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var f)) return f;
			var list = new List<FieldInfo>();
			for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
			{
				bool engine = x.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (fi.IsNotSerialized || fi.IsInitOnly && !engine) continue;
					if (engine || fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) list.Add(fi);
				}
			}
			return fieldCache[t] = list.ToArray();
		}

		// Unity's serializer never leaves a script's serialized field null: "" for a string, an empty
		// array or list, a new instance of a [Serializable] class (to a depth of 7)
		internal static void InitSerialized(object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (FieldInfo fi in Fields(o.GetType()))
			{
				if (fi.DeclaringType.Assembly == typeof(Object).Assembly || fi.GetValue(o) != null) continue;
				Type t = fi.FieldType;
				if (t == typeof(string)) fi.SetValue(o, "");
				else if (t.IsArray) fi.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) fi.SetValue(o, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = Activator.CreateInstance(t);
					fi.SetValue(o, v);
					InitSerialized(v, depth + 1);
				}
			}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo fi in Fields(src.GetType())) fi.SetValue(dst, CopyValue(fi.GetValue(src), map));
		}

		static object CopyObject(object src, Dictionary<object, object> map, bool force)
		{
			object dst;
			try { dst = Activator.CreateInstance(src.GetType(), true); }
			catch (MissingMethodException) { dst = RuntimeHelpers.GetUninitializedObject(src.GetType()); }
			map[src] = dst;
			CopyFields(src, dst, map);
			return dst;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			// Unity serializes no delegate field, so its clone keeps the field's initial value;
			// this copies the invocation list and retargets calls on objects in the copied
			// hierarchy to their copies.
			if (v is Delegate d)
			{
				Delegate r = null;
				foreach (Delegate one in d.GetInvocationList())
				{
					object target = one.Target is Object o && map.TryGetValue(o, out object nt) ? nt : one.Target;
					r = Delegate.Combine(r, target == one.Target ? one : Delegate.CreateDelegate(one.GetType(), target, one.Method));
				}
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			// Unity does not serialize a script's Dictionary field, so its clone keeps the field's
			// initial value; this copies the dictionary, with keys shared and values deep.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = CopyValue(e.Value, map);
				return nd;
			}
			if (t.IsSerializable || t.Assembly == typeof(Object).Assembly) return CopyObject(v, map, false);
			// Unity leaves a script field of a non-serializable class at its initial value; this
			// clone shares the original's object instead.
			return v;
		}
	}
}
