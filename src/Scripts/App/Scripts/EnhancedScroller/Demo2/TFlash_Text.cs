using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 閃爍的文字。
/// </summary>
public class TFlash_Text : MonoBehaviour
{
	private Text	FSelf_Text;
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
		if (FSelf_Text == null)
		{
			FSelf_Text = GetComponent<Text>();
		}
		Color _color = FSelf_Text.color;
		_color.a = _alpha;
		FSelf_Text.color = _color;
	}

	public void Show(bool _flash)
	{
		FFlash_Flag = _flash;
		Set_Alpha(1f);
		gameObject.SetActive(true);
	}
}
