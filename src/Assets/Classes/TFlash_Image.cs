/*
 * Blinks a Graphic while Show(true) is in effect: Update toggles alpha between 1 and 0.25 every
 * half second, and Show(false) leaves it fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 閃爍的圖片(文字也用它)。
/// </summary>
public class TFlash_Image : MonoBehaviour
{
	private Graphic	FSelf_Graphic;
	private bool	FFlash_Flag;

	void Update()
	{
		if (FFlash_Flag)
		{
			Set_Alpha(Mathf.RoundToInt(Time.time / 0.5f) % 2 == 0 ? 1f : 0.25f);
		}
	}

	private void Set_Alpha(float _alpha)
	{
		if (FSelf_Graphic == null)
		{
			FSelf_Graphic = GetComponent<Graphic>();
		}
		Color _color = FSelf_Graphic.color;
		_color.a = _alpha;
		FSelf_Graphic.color = _color;
	}

	public void Show(bool _flash)
	{
		FFlash_Flag = _flash;
		Set_Alpha(1f);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
