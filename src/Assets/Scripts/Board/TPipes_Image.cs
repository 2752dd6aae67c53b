/*
 * Displays one board tile as a UI image. Its sprite comes from one of three sprite arrays, with an
 * optional lock overlay and four edge glow children. Show copies placement and size from a button
 * and scales the children to match. Shake_Down, Shake_Up and Display_Bomber only arm timers.
 * Update then plays them in priority order: a pending delay first, then the bomber burst, then the
 * shake and fall, then the entry bounce. Both the bomber burst and the end of the fall deactivate
 * the tile through Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class TPipes_Image : MonoBehaviour {
	//选中格子的座位
	public Sprite[]	Pipes_Sprite_ary0;
	public Sprite[]	Pipes_Sprite_ary1;
	public Sprite[]	Pipes_Sprite_ary2;
	private RectTransform	FSelf_RectTransform;
	private Image			FSelf_Image;
	private Image			Locked_Image;
	//======
	private int				FSpr_Type;
	private int				FSpr_No;
	//如果为1，表是锁定
	private int				FLocked_Flag;
	//外框光效
	private TDashPuff_Image	DashPuff_Image0;
	private TDashPuff_Image	DashPuff_Image1;
	private TDashPuff_Image	DashPuff_Image2;
	private TDashPuff_Image	DashPuff_Image3;
	//隐藏光效依赖时间
	private float			FDashPuff_Hide_Time;
	
	//用于下坠时的震动效果
	//下坠模式的时候，如果为1是先震动，2是下掉
	private int				FShake_Down_Flag;
	/// <summary>
	/// Total and remaining seconds of the current shake-down phase: 0.25 for the shake and 3 for
	/// the fall.
	/// </summary>
	private float			FShake_Down_Time0;
	private float			FShake_Down_Time1;
	//Anchors的临时存储器，因为要震动
	private Vector2			FAnchoredPosition;

	//用于进场与消失时U的变动
	private float			FShake_Up_Time0;
	/// <summary>
	/// FShake_Up_Time0 is never cleared. Once Shake_Up has run, Update keeps reaching its block
	/// and, with the remaining time at zero, resets the scale to one each frame.
	/// </summary>
	private float			FShake_Up_Time1;

	//用于炸弹
	private float			FBomber_Time0;
	/// <summary>
	/// Length of the bomber burst and the time left in it; a positive remainder marks the tile as
	/// exploding.
	/// </summary>
	private float			FBomber_Time1;
	//如果为0，说明暂时不需要显示震动
	private float			FDelay_Time;

	//用于下坠的
	private Vector2			FFallDown_Pos = Vector3.zero;

	//========================================================
	//外部函数定义区
	//========================================================
	public int Spr_Type
	{
		get
		{
			return FSpr_Type;
		}
		set
		{
			FSpr_Type = value;
			Update_Sprite();
		}
	}
	public int Spr_No
	{
		get
		{
			return FSpr_No;
		}
		set
		{
			FSpr_No = value;
			Update_Sprite();
		}
	}
	public int Locked_Flag
	{
		get
		{
			return FLocked_Flag;
		}
		set
		{
			FLocked_Flag = value;
			Update_Sprite();
		}
	}
	/// <summary>
	/// Setting Spr_Type, Spr_No or Locked_Flag calls this, so the sprite and lock overlay follow
	/// the last values written.
	/// </summary>
	void	Update_Sprite()
	{
        switch (FSpr_Type)
        {
        case 1:
                FSelf_Image.sprite = Pipes_Sprite_ary1[FSpr_No];
                break;
        case 2:
                FSelf_Image.sprite = Pipes_Sprite_ary2[FSpr_No];
                break;
        default:
                FSelf_Image.sprite = Pipes_Sprite_ary0[FSpr_No];
                break;
        }
		// Sprite number 12 never shows the lock overlay, whatever the lock flag says.
		if (FSpr_No == 12)
		{
			Locked_Image.gameObject.SetActive(false);
		}
		else Locked_Image.gameObject.SetActive(FLocked_Flag == 1);
	}
	//声明函数的入口
	void Awake()
	{
		FSelf_Image = GetComponent<Image>();
		FSelf_RectTransform = GetComponent<RectTransform>();
		DashPuff_Image0 = THelper.GetChild_Component<TDashPuff_Image>(gameObject, "DashPuff_Image (0)", true);
		DashPuff_Image1 = THelper.GetChild_Component<TDashPuff_Image>(gameObject, "DashPuff_Image (1)", true);
		DashPuff_Image2 = THelper.GetChild_Component<TDashPuff_Image>(gameObject, "DashPuff_Image (2)", true);
		DashPuff_Image3 = THelper.GetChild_Component<TDashPuff_Image>(gameObject, "DashPuff_Image (3)", true);
		Locked_Image = THelper.GetChild_Component<Image>(gameObject, "Locked_Image", true);
	}
	
	// Use this for initialization
	void	Start()
	{
		// Edge glows start hidden; Show clears them again each time the tile is reused.
		DashPuff_Image0.Hide();
		DashPuff_Image1.Hide();
		DashPuff_Image2.Hide();
		DashPuff_Image3.Hide();
	}
	
	// Update is called once per frame
	void	Update()
	{
		//如果是消失状态瞬间改变类型为火箭，那么延缓前，2秒，在这里需要进行一次持续性显示
		if (FDelay_Time > 0)
		{
			FDelay_Time -= Time.deltaTime;
			if (FDelay_Time <= 0)
			{
				FDelay_Time = 0;
			}
			// Only a pending bomber jitters during the delay, by up to 5 units each way around the
			// stored position, and it snaps back on the frame the delay ends. A pending shake-down
			// waits still.
			if (FBomber_Time1 > 0)
			{
				if (FDelay_Time == 0)
				{
					FSelf_RectTransform.anchoredPosition = FAnchoredPosition;
				}
				else
				{
					FSelf_RectTransform.anchoredPosition = FAnchoredPosition + new Vector2(UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f));
				}
			}
			return;
		}
		float	_value = 0;
		//消失状态
		if (FBomber_Time1 > 0)
		{
			FBomber_Time1 -= Time.deltaTime;
			if (FBomber_Time1 < 0)
			{
				FBomber_Time1 = 0;
			}
			// Progress from 0 to 1 over 0.25 s drives the fade to transparent and the elastic
			// growth from 1 to 1.5 times.
			_value = 1f - FBomber_Time1 / FBomber_Time0;
			//sprite 0
			FSelf_Image.color = new Color(1,1,1,1-_value);
			transform.localScale = Vector3.one * Mathfx.easeInOutElastic(1,1.5f,_value);
			if (FBomber_Time1 == 0)
			{
				TFX_Object	_tfx_object = TFX_Camera.Instance.Display_AirExplode(transform.position);
				if (_tfx_object != null)
					_tfx_object.GetComponent<TScaleParticles>().Init(FSelf_RectTransform.sizeDelta.x/256);
				Hide();
			}
			// Returning here keeps the shake-down and bounce blocks from touching an exploding
			// tile.
			return;
		}
		//下降状态
		if (FShake_Down_Flag > 0)
		{
			FShake_Down_Time1 -= Time.deltaTime;
			if (FShake_Down_Time1 < 0)
			{
				FShake_Down_Time1 = 0;
			}
			_value = 1f - FShake_Down_Time1 / FShake_Down_Time0;
			//这部分是震动模式
			if (FShake_Down_Flag == 1)
			{
				FSelf_RectTransform.anchoredPosition = FAnchoredPosition + new Vector2(UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f));
				//当震动结束的时候，进入下降状态
				if (FShake_Down_Time1 == 0)
				{
					// After the shake, the tile switches to sprite set 0 and starts a 3 s fall.
					// The fall direction is tilted from straight down by a whole number of degrees
					// from -30 to 29. The glows go out after a random 0.1 to 0.5 s.
					FDashPuff_Hide_Time = UnityEngine.Random.Range(0.1f,0.5f);
					Spr_Type = 0;
					FShake_Down_Flag = 2;
					FShake_Down_Time0 = FShake_Down_Time1 = 3f;
					FFallDown_Pos = Quaternion.Euler(0,0,UnityEngine.Random.Range(-30,30)) * new Vector3(0,-1f,0);
				}
			}
			else if (FShake_Down_Flag == 2)
			{				
				FSelf_RectTransform.anchoredPosition = FSelf_RectTransform.anchoredPosition + FFallDown_Pos;
				// The step grows by 20% every frame, so the tile accelerates: steps of 1, 1.2 and
				// 1.44 move it 3.64 units in three frames.
				FFallDown_Pos = FFallDown_Pos + FFallDown_Pos * 0.2f;
				//过度效果完成后隐藏
				if (FShake_Down_Time1 == 0)
				{
					FShake_Down_Flag = 0;
					Hide();
				}
			}
			//延缓后，隐藏外框光效
			if (FDashPuff_Hide_Time > 0)
			{
				FDashPuff_Hide_Time -= Time.deltaTime;
				if (FDashPuff_Hide_Time <= 0)
				{
					Spr_Type = 0;
					DashPuff_Flag0 = false;
					DashPuff_Flag1 = false;
					DashPuff_Flag2 = false;
					DashPuff_Flag3 = false;
					FDashPuff_Hide_Time = 0;
				}
			}
		}
		if (FShake_Up_Time0 > 0)
		{
			FShake_Up_Time1 -= Time.deltaTime;
			if (FShake_Up_Time1 <= 0)
			{
				FShake_Up_Time1 = 0;
			}
			_value = 1f - FShake_Up_Time1 / FShake_Up_Time0;
            // Scale settles from 1.25 back to 1 with an elastic ease over 0.5 s.
            transform.localScale = Vector3.one * Mathfx.easeOutElastic(1.25f,1f,_value);
			if (FShake_Up_Time1 == 0)
			{
                transform.localScale = Vector3.one;
			}
		}
	}
	public void Shake_Down(float _delay)
	{
		FDelay_Time = _delay;
		// The rest position is captured here, and the shake jitters around it. The fall then
		// starts from wherever the last shake frame left the tile.
		FAnchoredPosition = FSelf_RectTransform.anchoredPosition;
		FShake_Down_Flag = 1;
		FShake_Down_Time0 = FShake_Down_Time1 = 0.25f;
	}
	public void Shake_Up(float _delay)
	{
		//如果没有被隐藏，那么就使用动画的方式进场
		FDelay_Time = _delay;
		FShake_Up_Time0 = FShake_Up_Time1 = 0.5f;
        // Scale jumps to 1.25 at once, so the tile stays enlarged through the delay before Update
        // eases it back.
        transform.localScale = Vector3.one * 1.25f;
	}
	public void Show(TMd_Button _btn, int _spr_no, int _locked_flag, int _spr_type)
	{
		// Position and size are copied from the button so the tile covers it exactly. Child sizes
		// below are given for a 256-unit tile and scaled by the button's size.
		RectTransform	rect = _btn.GetComponent<RectTransform>();
		FSelf_RectTransform.anchoredPosition = rect.anchoredPosition;
		FSelf_RectTransform.sizeDelta = rect.sizeDelta;
		//scale
		FSelf_RectTransform.localScale = new Vector3(1,1,1);
		//DashPuff_Image0
		RectTransform	_imageRect = DashPuff_Image0.GetComponent<RectTransform>();
		// For a 128x128 button each glow is 64x32 and sits 80 units from the centre: top, right,
		// bottom and left in turn.
		_imageRect.sizeDelta = new Vector2(128 * rect.sizeDelta.x/256,64 * rect.sizeDelta.y/256);
		_imageRect.anchoredPosition = new Vector2(0,160 * rect.sizeDelta.y/256);
		//DashPuff_Image1
		_imageRect = DashPuff_Image1.GetComponent<RectTransform>();
		_imageRect.sizeDelta = new Vector2(128 * rect.sizeDelta.x/256,64 * rect.sizeDelta.y/256);
		_imageRect.anchoredPosition = new Vector2(160 * rect.sizeDelta.x/256,0);
		//DashPuff_Image2
		_imageRect = DashPuff_Image2.GetComponent<RectTransform>();
		_imageRect.sizeDelta = new Vector2(128 * rect.sizeDelta.x/256,64 * rect.sizeDelta.y/256);
		_imageRect.anchoredPosition = new Vector2(0,-160 * rect.sizeDelta.y/256);
		//DashPuff_Image3
		_imageRect = DashPuff_Image3.GetComponent<RectTransform>();
		_imageRect.sizeDelta = new Vector2(128 * rect.sizeDelta.x/256,64 * rect.sizeDelta.y/256);
		_imageRect.anchoredPosition = new Vector2(-160 * rect.sizeDelta.x/256,0);
		//Locked_Image
		RectTransform	lockedRect = Locked_Image.GetComponent<RectTransform>();
		lockedRect.sizeDelta = new Vector2(64 * rect.sizeDelta.x/256,64 * rect.sizeDelta.y/256);
		//Set_Data
		//部分参数需要单独更新，主要是会引发一些函数
		FLocked_Flag = _locked_flag;
		FSpr_No = _spr_no;
		FSpr_Type = _spr_type;
		Update_Sprite();
		//Data
		FSelf_Image.color = new Color(1,1,1,1);
		//标记
		DashPuff_Flag0 = false;
		DashPuff_Flag1 = false;
		DashPuff_Flag2 = false;
		DashPuff_Flag3 = false;
		// Colour was reset to opaque above because a bomber burst ends fully transparent; the
		// glows are cleared before the tile is activated.
		base.gameObject.SetActive(true);
	}
	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
	public void Display_Bomber(float _delay)
	{
		FDelay_Time = _delay;
		// Arms a 0.25 s burst. The stored position is where the delay jitter centres and where the
		// tile snaps back.
		FBomber_Time1 = FBomber_Time0 = 0.25f;
		FAnchoredPosition = FSelf_RectTransform.anchoredPosition;
	}
	public bool DashPuff_Flag0
	{
		get
		{
			// Each glow flag reads its child's own active state, and writing the flag calls that
			// child's Show or Hide.
			return DashPuff_Image0.gameObject.activeSelf;
		}
		set
		{
			if (value)
			{
				DashPuff_Image0.Show();
			}
			else
			{
				DashPuff_Image0.Hide();
			}
		}
	}
	public bool	DashPuff_Flag1
	{
		get
		{
			return DashPuff_Image1.gameObject.activeSelf;
		}
		set
		{
			if (value)
			{
				DashPuff_Image1.Show();
			}
			else
			{
				DashPuff_Image1.Hide();
			}
		}
	}
	public bool DashPuff_Flag2
	{
		get
		{
			return DashPuff_Image2.gameObject.activeSelf;
		}
		set
		{
			if (value)
			{
				DashPuff_Image2.Show();
			}
			else
			{
				DashPuff_Image2.Hide();
			}
		}
	}
	public bool DashPuff_Flag3
	{
		get
		{
			return DashPuff_Image3.gameObject.activeSelf;
		}
		set
		{
			if (value)
			{
				DashPuff_Image3.Show();
			}
			else
			{
				DashPuff_Image3.Hide();
			}
		}
	}
}
