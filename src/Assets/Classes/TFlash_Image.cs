using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 閃爍的圖片。
/// </summary>
public class TFlash_Image : MonoBehaviour
{
	private Image	FSelf_Image;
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
		if (FSelf_Image == null)
		{
			FSelf_Image = GetComponent<Image>();
		}
		Color _color = FSelf_Image.color;
		_color.a = _alpha;
		FSelf_Image.color = _color;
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
