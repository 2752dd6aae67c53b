// Stand-in for the Mathfx helper (Unify wiki Mathfx with Penner's easing equations), all f(start, end, value 0..1).
using System;

public static class Mathfx
{
	private const float BackOvershoot = 1.70158f;

	public static float Lerp(float start, float end, float value)
	{
		return start + (end - start) * value;
	}

	public static float easeInBack(float start, float end, float value)
	{
		float t = value;
		return start + (end - start) * t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
	}

	public static float easeOutBack(float start, float end, float value)
	{
		float t = value - 1f;
		return start + (end - start) * (t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f);
	}

	public static float easeOutBounce(float start, float end, float value)
	{
		float t = value;
		float k;
		if (t < 1f / 2.75f) k = 7.5625f * t * t;
		else if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; k = 7.5625f * t * t + 0.75f; }
		else if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; k = 7.5625f * t * t + 0.9375f; }
		else { t -= 2.625f / 2.75f; k = 7.5625f * t * t + 0.984375f; }
		return start + (end - start) * k;
	}

	public static float easeOutExpo(float start, float end, float value)
	{
		if (value >= 1f) return end;
		return start + (end - start) * (1f - MathF.Pow(2f, -10f * value));
	}

	// Elastic: period p, phase shift s = p/4 (amplitude equal to the change).
	public static float easeInElastic(float start, float end, float value)
	{
		if (value <= 0f) return start;
		if (value >= 1f) return end;
		const float p = 0.3f;
		float t = value - 1f;
		return start - (end - start) * MathF.Pow(2f, 10f * t) * MathF.Sin((t - p / 4f) * (2f * MathF.PI) / p);
	}

	public static float easeOutElastic(float start, float end, float value)
	{
		if (value <= 0f) return start;
		if (value >= 1f) return end;
		const float p = 0.3f;
		float t = value;
		return end + (end - start) * MathF.Pow(2f, -10f * t) * MathF.Sin((t - p / 4f) * (2f * MathF.PI) / p);
	}

	public static float easeInOutElastic(float start, float end, float value)
	{
		if (value <= 0f) return start;
		if (value >= 1f) return end;
		const float p = 0.3f * 1.5f;
		float t = value * 2f - 1f;
		float wave = MathF.Sin((t - p / 4f) * (2f * MathF.PI) / p);
		if (t < 0f) return start - 0.5f * (end - start) * MathF.Pow(2f, 10f * t) * wave;
		return end + 0.5f * (end - start) * MathF.Pow(2f, -10f * t) * wave;
	}
}
