// Stand-in for Unity's Input (UnityEngine): holds the state the host sets (keys, mouse, touches,
// axes); "Down" and "Up" states last one frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Input is plain state that the host sets; the Down and Up flags last until Engine.Frame calls
	/// EndFrame.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => touchList.Length;
		public static Touch[] touches => touchList.ToArray();
		public static Touch GetTouch(int i) => touchList[i];
		public static bool anyKey => held.Count > 0 || mouse.Any(m => m);
		public static bool anyKeyDown => down.Count > 0 || mouseDown.Any(m => m);

		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		public static bool GetKey(string k) => GetKey(Parse(k));
		public static bool GetKeyDown(string k) => GetKeyDown(Parse(k));
		public static bool GetKeyUp(string k) => GetKeyUp(Parse(k));
		public static bool GetMouseButton(int b) => mouse[b];
		public static bool GetMouseButtonDown(int b) => mouseDown[b];
		public static bool GetMouseButtonUp(int b) => mouseUp[b];
		/// <summary>
		/// GetAxis returns the set value without smoothing, as GetAxisRaw does in Unity.
		/// GetButtonDown is true on every frame the axis is nonzero, not only on the first.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static bool GetButton(string name) => GetAxis(name) != 0;
		public static bool GetButtonDown(string name) => GetAxis(name) != 0;
		static KeyCode Parse(string k) => Enum.TryParse(k, true, out KeyCode c) ? c : k.Length == 1 && Enum.TryParse(k.ToUpperInvariant(), out c) ? c : KeyCode.None;

		// ---- the host's side
		public static void PressKey(KeyCode k) { held.Add(k); down.Add(k); }
		public static void ReleaseKey(KeyCode k) { held.Remove(k); up.Add(k); }
		public static void SetMouseButton(int b, bool pressed)
		{
			if (pressed && !mouse[b]) mouseDown[b] = true;
			if (!pressed && mouse[b]) mouseUp[b] = true;
			mouse[b] = pressed;
		}
		public static void SetAxis(string name, float v) { axes[name] = v; }
		public static void SetTouches(params Touch[] t) { touchList = t ?? new Touch[0]; }

		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
		}
		internal static void Reset()
		{
			held.Clear(); EndFrame(); axes.Clear(); touchList = new Touch[0];
			for (int i = 0; i < 3; i++) mouse[i] = false;
			mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
		}
	}
}
