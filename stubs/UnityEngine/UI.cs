// Stand-in for Unity's UnityEngine.UI widgets and UnityEngine.Events (headless: nothing is drawn; state and events only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> FListeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => FListeners.Add(call);
		public void Invoke()
		{
			foreach (var l in FListeners.ToArray())
				try { l(); } catch (Exception e) { Engine.LogException(e); }
		}
	}

	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> FListeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => FListeners.Add(call);
		public void Invoke(T0 arg0)
		{
			foreach (var l in FListeners.ToArray())
				try { l(arg0); } catch (Exception e) { Engine.LogException(e); }
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		internal override bool NeedsRectTransform => true;
	}

	public class Image : Graphic
	{
		float FFillAmount = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get => FFillAmount; set => FFillAmount = Mathf.Clamp01(value); }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;

		// Estimated layout: each character 0.6 font sizes wide, each line 1.2 high, wrapped at the rect's width.
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (var line in (text ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.6f;
			}
		}

		public float preferredHeight
		{
			get
			{
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (var line in (text ?? "").Split('\n'))
				{
					float w = line.Length * fontSize * 0.6f;
					lines += width > 0f && w > width ? (int)Math.Ceiling(w / width) : 1;
				}
				return lines * fontSize * 1.2f;
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
		internal override bool NeedsRectTransform => true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		internal override Component CloneComponent()
		{
			var b = (Button)base.CloneComponent();
			b.onClick = new ButtonClickedEvent();
			return b;
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		string FText = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public int characterLimit { get; set; }

		// Setting the text truncates it to characterLimit and fires onValueChanged when it changed.
		public string text
		{
			get => FText;
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == FText) return;
				FText = v;
				onValueChanged.Invoke(v);
			}
		}

		internal override Component CloneComponent()
		{
			var f = (InputField)base.CloneComponent();
			f.onValueChanged = new OnChangeEvent();
			return f;
		}
	}

	public class Shadow : Behaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow { }
}
