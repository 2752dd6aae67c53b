/*
 * Drives one life indicator made of four child images. The base image stays shown, a second image
 * pops in by scaling, and a pair fades and twists apart. ShowIn and ShowOut set the starting state
 * and arm a shared 0.5 second timer, which starts after an optional delay. Update then plays the
 * animation chosen by the sign of FShow_Flag and clears the flag when it is done. Display_Flag
 * reports the intended state at once, while Busy_Flag stays true until the delayed animation
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TLife_Image : MonoBehaviour {
	//选中格子的座位
	private RectTransform	FSelf_RectTransform;
	private Image			Life_Image0;
	private Image			Life_Image1;
	private Image			Life_Image2;
	private Image			Life_Image3;
	//过多久后显示，为0表示立刻显示
	private float			FDelay_Time;
	//如果为负数，表示闪烁的显示中
	private int				FShow_Flag;
	private float			FShow_Time1;
	/// <summary>
	/// Length in seconds of every show or hide animation; Update divides by it, so it must stay
	/// above zero.
	/// </summary>
	private float			FShow_Time0 = 0.5f;
	private bool			FDisplay_Flag;
	//根据外框的大小，更新内部图片显示
	private bool			FUpdate_Size_Flag = true;
	//========================================================
	//外部函数定义区
	//========================================================
	//声明函数的入口
	void Awake()
	{
		FSelf_RectTransform = GetComponent<RectTransform>();
		Life_Image0 = THelper.GetChild_Component<Image>(gameObject, "Life_Image0", true);
		Life_Image1 = THelper.GetChild_Component<Image>(gameObject, "Life_Image1", true);
		Life_Image2 = THelper.GetChild_Component<Image>(gameObject, "Life_Image2", true);
		Life_Image3 = THelper.GetChild_Component<Image>(gameObject, "Life_Image3", true);
	}
	
	// Use this for initialization
	void	Start()
	{
		Life_Image0.color = new Color(0,0,0,1);
		Life_Image0.gameObject.SetActive(true);
		Life_Image1.gameObject.SetActive(false);
		Life_Image2.gameObject.SetActive(false);
		Life_Image3.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void	Update()
	{
		//把大小控制改为异步模式，因为Awake的时候，才初始化的形状，尺寸信息其实并没有更新，所以需要打个地占位
		if (FUpdate_Size_Flag)
		{
			FUpdate_Size_Flag = false;
			// Each image becomes a square of the shorter side, so a 100x80 frame gives 80x80
			// images, and the fading pair moves down by half that side.
			float	_value = (FSelf_RectTransform.sizeDelta.x < FSelf_RectTransform.sizeDelta.y) ? FSelf_RectTransform.sizeDelta.x : FSelf_RectTransform.sizeDelta.y;
			Life_Image0.rectTransform.sizeDelta = Life_Image1.rectTransform.sizeDelta = Life_Image2.rectTransform.sizeDelta = Life_Image3.rectTransform.sizeDelta = new Vector2(_value,_value);
			Life_Image2.rectTransform.anchoredPosition = Life_Image3.rectTransform.anchoredPosition = new Vector2(0,- _value /2);
		}
		// Nothing animates while a delay is pending; the return makes the animation start on the
		// frame after the delay runs out.
		if (FDelay_Time > 0)
		{
			FDelay_Time -= Time.deltaTime;
			if (FDelay_Time < 0)
			{
				FDelay_Time = 0;
				// Only the pop-in spawns the pickup effect, placed at the world position flattened
				// to z = 0.
				if (FShow_Flag > 0)
				{
					Vector3	v0 = transform.position;
					v0.z = 0;
					TFX_Camera.Instance.Display_PickItem(v0);
				}
			}
			return;
		}
		if (FShow_Flag != 0)
		{
			FShow_Time1 -= Time.deltaTime;
			if (FShow_Time1 < 0)
			{
				FShow_Time1 = 0;
			}
			// Progress runs from 0 to 1; with 0.25 s left of 0.5 s it is 0.5.
			float	_time = 1f - FShow_Time1 / FShow_Time0;
			if (FShow_Flag < 0)
			{
				Life_Image2.color = new Color(1,1,1,1-_time);
				Life_Image3.color = new Color(1,1,1,1-_time);
				Life_Image2.transform.localRotation = Quaternion.Euler(0, 0,Mathfx.Lerp(0,60f,_time));
				Life_Image3.transform.localRotation = Quaternion.Euler(0, 0,Mathfx.Lerp(0,-60f,_time));
			}
			else
			{
				Life_Image1.transform.localScale = Vector3.one * Mathfx.easeOutExpo(0,1,_time);

			}
			// FShow_Time1 was clamped to exactly 0 above, so this test fires once, when the
			// animation ends.
			if (FShow_Time1 == 0)
			{
				if (FShow_Flag < 0)
				{
					Life_Image2.gameObject.SetActive(false);
					Life_Image3.gameObject.SetActive(false);
				}
				FShow_Flag = 0;
			}
		}
	}
	public bool	Display_Flag
	{
		get
		{
			return FDisplay_Flag;
		}
	}
	public bool	Busy_Flag
	{
		get
		{
			return FShow_Flag != 0;
		}
	}
	public void ShowIn(float _delay)
	{
		// Display_Flag flips at once, even though the visible change may still be waiting for the
		// delay.
		FDisplay_Flag = true;
		FDelay_Time = _delay;
		FShow_Flag = 1;
		FShow_Time1 = FShow_Time0;
		
		Life_Image1.gameObject.SetActive(true);
		// Starts at zero scale so the easeOutExpo growth in Update begins from nothing.
		Life_Image1.transform.localScale = Vector3.zero;
		Life_Image2.gameObject.SetActive(false);
		Life_Image3.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	public void ShowHide()
	{
		// Stops any pending animation and hides the three animated images, but keeps the object
		// and the base image active.
		FShow_Flag = 0;
		FDisplay_Flag = false;
		FDelay_Time = 0;
		FShow_Time1 = 0;
		Life_Image1.gameObject.SetActive(false);
		Life_Image2.gameObject.SetActive(false);
		Life_Image3.gameObject.SetActive(false);
	}
	public void ShowOut(float _delay)
	{
		FDisplay_Flag = false;
		FDelay_Time = _delay;
		FShow_Flag = -1;
		FShow_Time1 = FShow_Time0;
		
		Life_Image1.gameObject.SetActive(false);
		Life_Image2.gameObject.SetActive(true);
		Life_Image3.gameObject.SetActive(true);
		// Colour and rotation are reset so a repeated fade-out starts fully visible and upright.
		Life_Image2.color = new Color(1,1,1,1);
		Life_Image3.color = new Color(1,1,1,1);
		Life_Image2.transform.localScale = Vector3.one;
		Life_Image3.transform.localScale = Vector3.one;
		Life_Image2.transform.localRotation = Quaternion.Euler(0, 0,0);
		Life_Image3.transform.localRotation = Quaternion.Euler(0, 0,0);
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Deactivating the object also halts Update, so the leftover delay sits unused until ShowIn or
	/// ShowOut overwrites it.
	/// </summary>
	public void Hide()
	{
		FDisplay_Flag = false;
		FShow_Flag = 0;
		gameObject.SetActive(false);
	}
}
