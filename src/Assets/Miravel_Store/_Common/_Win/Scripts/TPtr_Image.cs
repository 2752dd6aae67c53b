/*
 * Places and sizes this frame to match a given button by copying its anchored position and size,
 * then shows it.
 */
using UnityEngine;

//选中格子的指示框
public class TPtr_Image : MonoBehaviour {
	public void Show(TMd_Button _btn)
	{
		RectTransform _rt = _btn.GetComponent<RectTransform>();
		RectTransform _self_rt = GetComponent<RectTransform>();
		_self_rt.anchoredPosition = _rt.anchoredPosition;
		_self_rt.sizeDelta = _rt.sizeDelta;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
