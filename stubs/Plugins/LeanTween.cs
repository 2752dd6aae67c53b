// Stand-in for the LeanTween plug-in (scale/alpha/alphaText/cancel of a RectTransform), run over the engine's simulated frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
	internal RectTransform rectTransform;
	internal float time;
	internal float passed;
	internal Action<float> apply;
	internal Func<float, float> ease = t => t;
	internal Action onComplete;
	internal bool done;

	public LTDescr setEaseOutElastic()
	{
		ease = t => Mathfx.easeOutElastic(0f, 1f, t);
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		if (time <= 0f) onComplete();	// already applied
		else this.onComplete = onComplete;
		return this;
	}

	// Advances by dt; true when finished.
	internal bool Advance(float dt)
	{
		passed += dt;
		float t = passed >= time ? 1f : passed / time;
		apply(t >= 1f ? 1f : ease(t));
		return t >= 1f;
	}
}

// Like the real asset, the tween engine is a MonoBehaviour on a hidden "~LeanTween" object.
public class LeanTween : MonoBehaviour
{
	private static LeanTween FInstance;
	private static readonly List<LTDescr> FTweens = new List<LTDescr>();

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		Vector3 from = rectTrans.localScale;
		return Push(rectTrans, time, t => rectTrans.localScale = from + (to - from) * t);
	}

	// Alpha of the Image and Text components on the object and its children; starts from the object's own Image.
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		Image own = rectTrans.GetComponent<Image>();
		float from = own != null ? own.color.a : 1f;
		return Push(rectTrans, time, t =>
		{
			float a = from + (to - from) * t;
			foreach (Image image in rectTrans.GetComponentsInChildren<Image>(true)) image.color = WithAlpha(image.color, a);
			foreach (Text text in rectTrans.GetComponentsInChildren<Text>(true)) text.color = WithAlpha(text.color, a);
		});
	}

	public static LTDescr alphaText(RectTransform rectTrans, float to, float time)
	{
		Text own = rectTrans.GetComponent<Text>();
		float from = own != null ? own.color.a : 1f;
		return Push(rectTrans, time, t =>
		{
			float a = from + (to - from) * t;
			foreach (Text text in rectTrans.GetComponentsInChildren<Text>(true)) text.color = WithAlpha(text.color, a);
		});
	}

	// Drops the object's tweens without completing them.
	public static void cancel(RectTransform rectTrans)
	{
		foreach (LTDescr d in FTweens)
			if (d.rectTransform == rectTrans) d.done = true;
		FTweens.RemoveAll(d => d.rectTransform == rectTrans);
	}

	private static Color WithAlpha(Color c, float a)
	{
		c.a = a;
		return c;
	}

	private static LTDescr Push(RectTransform rectTrans, float time, Action<float> apply)
	{
		LTDescr d = new LTDescr { rectTransform = rectTrans, time = time, apply = apply };
		if (time <= 0f)
		{
			apply(1f);
			d.done = true;
			return d;
		}
		if (FInstance == null)
		{
			FTweens.Clear();	// tweens of a world that Engine.Reset destroyed
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			FInstance = go.AddComponent<LeanTween>();
		}
		FTweens.Add(d);
		return d;
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		foreach (LTDescr d in FTweens.ToArray())
		{
			if (d.done) continue;	// cancelled by an earlier tween's callback
			if (d.rectTransform == null) { d.done = true; continue; }
			if (!d.Advance(dt)) continue;
			d.done = true;
			if (d.onComplete != null) d.onComplete();
		}
		FTweens.RemoveAll(d => d.done);
	}
}
