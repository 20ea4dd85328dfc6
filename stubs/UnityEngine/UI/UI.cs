// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): the widgets hold their values;
// a click is the host invoking Button.onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction a) { calls.Add(a); }
		public void RemoveListener(UnityAction a) { calls.Remove(a); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { calls.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { calls.Remove(a); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 v) { foreach (UnityAction<T0> a in calls.ToArray()) a(v); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		Color col = Color.white;
		public virtual Color color { get => col; set => col = value; }
		public Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => transform as RectTransform;
		/// <summary>The alpha a cross-fade ends on (the stand-in applies it at once).</summary>
		public float crossFadeAlpha { get; private set; } = 1;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { crossFadeAlpha = alpha; }
		/// <summary>
		/// The colour is written to color at once and useAlpha is ignored. Unity instead tweens the
		/// CanvasRenderer's colour over the duration and leaves Graphic.color unchanged.
		/// </summary>
		public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
		public virtual void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite { get; set; }
		/// <summary>
		/// Here overrideSprite is an alias of sprite. In Unity it is a separate slot: setting it
		/// leaves sprite unchanged, and the getter falls back to sprite only when no override is
		/// set.
		/// </summary>
		public Sprite overrideSprite { get => sprite; set => sprite = value; }
		public float fillAmount { get; set; } = 1;
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public bool preserveAspect { get; set; }
		/// <summary>
		/// Has an empty body, whereas Unity resizes the RectTransform to the sprite's pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic { public Texture texture { get; set; } }

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		public ToggleGroup group { get; set; }
		/// <summary>
		/// The group is never consulted, so turning one toggle on leaves the others in its
		/// ToggleGroup on, unlike Unity, which switches them off.
		/// </summary>
		public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff { get; set; } }

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float v;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float value
		{
			get => v;
			set { float n = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(n); }
		}
		public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, v); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
	}

	/// <summary>
	/// value is stored unclamped, whereas Unity clamps a Scrollbar's value to 0..1.
	/// </summary>
	public class Scrollbar : Selectable { public float value { get; set; } public float size { get; set; } }

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		/// <summary>
		/// These three positions are independent in this stub. In Unity, normalizedPosition is the
		/// pair of horizontalNormalizedPosition and verticalNormalizedPosition, and all three move
		/// the content.
		/// </summary>
		public Vector2 normalizedPosition { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1;
		public Vector2 velocity { get; set; }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class LayoutGroup : UIBehaviour { public RectOffset padding { get; set; } = new RectOffset(); }
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
		public int constraintCount { get; set; } = 2;
	}
	public class HorizontalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
	public class VerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
	public class ContentSizeFitter : UIBehaviour { }
	public class Mask : UIBehaviour { }
	public class Outline : UIBehaviour { public Color effectColor { get; set; } }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
	public class RectOffset { public int left, right, top, bottom; }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1;
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
