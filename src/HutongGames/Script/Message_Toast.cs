/*
 * Shows short toast messages one at a time on the Canvas, creating the panel from a Resources
 * prefab when none is found. Add_Toast shows a toast at once if the panel is idle and queues it
 * otherwise; Show also queues when called while the panel is active. A small state machine in
 * Update slides and scales the panel in from above, holds it for the requested time, slides it
 * out, then hides it, runs the finish callback and starts the next queued toast. Music is paused
 * while a toast is up and resumed on hiding or Off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TMessage_Toast : MonoBehaviour {
	public class TToast_Data
	{
		public string Message;
		public System.Action Finish_callback;
		public float  Display_time = 5.0f;
	}

	private static   TMessage_Toast  FInstance = null;
	
	public static TMessage_Toast Instance
	{
		get
		{
			if (FInstance == null)
			{
				GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
				FInstance = THelper.GetChild_Component<TMessage_Toast>(LCanvas, "Message_Toast");
				if (FInstance == null)
				{
					// Fallback: instantiate the prefab at Window/Message_Toast, parent it to the
					// Canvas, reset its scale and leave it inactive until Show.
					TMessage_Toast LMessage_Toast = Resources.Load<TMessage_Toast>("Window/Message_Toast");
					FInstance = (TMessage_Toast)Instantiate(LMessage_Toast);
					FInstance.gameObject.transform.SetParent(LCanvas.transform);
					FInstance.gameObject.transform.localScale = Vector3.one;
					FInstance.gameObject.SetActive(false);
					FInstance.name = "Message_Toast";
				}
			}
			return FInstance;
		}
	}
	
	public static bool Is_Active
	{
		get
		{
			if (FInstance == null)
			{
				return false;
			}
			else
			{
				return FInstance.gameObject.activeSelf;
			}
		}
	}
	
	/// <summary>
	/// Resumes music only if a toast was showing. It does not run the finish callback or start the
	/// queue.
	/// </summary>
	public static void Off()
	{
		if (FInstance == null)
		{
			GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
			FInstance = THelper.GetChild_Component<TMessage_Toast>(LCanvas, "Message_Toast");
			if (FInstance == null)
			{
				return;
			}
		}
		if (FInstance.gameObject.activeSelf)
		{
			THelper.UnpauseMusic();
		}
		FInstance.gameObject.SetActive(false);
	}

	/// <summary>
	/// Created on the first Add_Toast call; Hiden checks it for null before reading it.
	/// </summary>
	private static Queue<TToast_Data> FToast_Queue = null;
	public static void Add_Toast(string _str, System.Action _finish_callback = null, float _display_time = 5.0f)
	{
		if (FToast_Queue == null)
		{
			FToast_Queue = new Queue<TToast_Data>();
		}
		if (Instance.gameObject.activeSelf == false)
		{
			Instance.Show(_str, _finish_callback, _display_time);	
		}
		else
		{
			FToast_Queue.Enqueue(new TToast_Data(){Message = _str, Finish_callback = _finish_callback, Display_time = _display_time });
		}
	}
	public AudioClip Show_audioClip;
	////////////////////////////////////////////////////////////////////////////////
	RectTransform FSelf_RectTransform;
	Text Message_Text;
	Image FSelf_Image;
	Color FDefault_Color;
	
	void Awake()
	{
		// Collects every child Text and Image once for fading. The panel's own colour is kept so
		// FaderColor can restore its RGB with a new alpha.
		FInstance = this;
		FSelf_Image = this.GetComponent<Image>();
		FDefault_Color = FSelf_Image.color;
		Message_Text = THelper.GetChild_Component<Text>(this.gameObject, "Message_Text", true);
		FSelf_RectTransform = this.GetComponent<RectTransform>();
		FText_ary = transform.GetComponentsInChildren<Text>();
		FText_Color_ary = new Color[FText_ary.Length];
		
		for (int i = 0; i < FText_Color_ary.Length; i++)
		{
			FText_Color_ary[i] = FText_ary[i].color;
		}
		
		FImage_ary = transform.GetComponentsInChildren<Image>();
		FImage_Color_ary = new Color[FImage_ary.Length];
		
		for (int i = 0; i < FImage_Color_ary.Length; i++)
		{
			FImage_Color_ary[i] = FImage_ary[i].color;
		}
		
	}

	void OnDestroy () {
		FInstance = null;
	}
	float FScreen_Rate = 1;
	// Use this for initialization
	void Start () {
		// Scale against a 1280-pixel-tall reference. The off-screen start y is Screen.height / 2 *
		// rate + 240 (integer halving): a 1920-high screen gives rate 1.5 and y = 960 * 1.5 + 240
		// = 1680.
		FScreen_Rate = Screen.height / 1280.0f;
	}
	enum TGameState 
	{
		None,
		DisplayIn,
		Display,
		DisplayOut,
		Hiden
	};
	TGameState FNext_GameState;
	TGameState FGameState;
	float FNext_Delay;
	float FDisplay_Time;
	float FShow_Time;
	/// <summary>
	/// Schedules a change to _state after delay seconds, which Update applies once the delay
	/// reaches 0. Passing None also clears the current state at once.
	/// </summary>
	private void Next(TGameState _state, float delay = 0.0f)
	{
		FNext_Delay     = delay;
		FNext_GameState = _state;
		if (_state == TGameState.None)
		{
			FGameState = TGameState.None;
		}
	}
	
	// Update is called once per frame
	
	void Update () 
	{
		if (FNext_Delay > 0)
		{
			FNext_Delay -= Time.deltaTime;
			if (FNext_Delay < 0)
			{
				FNext_Delay = 0;
			}
		}
		
		// DisplayIn and DisplayOut start a one-second animation timer. Entering Display schedules
		// DisplayOut after FShow_Time, the hold time given to Show. Entering Hiden resumes music
		// and hides the panel.
		if (FNext_Delay == 0 && FNext_GameState != TGameState.None)
		{
			FGameState = FNext_GameState;
			FNext_GameState = TGameState.None;
			
			switch (FGameState)
			{
			case TGameState.DisplayIn:
				FDisplay_Time = 1;
				break;
			case TGameState.Display:
				Next(TGameState.DisplayOut, FShow_Time);
				break;
			case TGameState.DisplayOut:
				FDisplay_Time = 1;
				break;
			case TGameState.Hiden:
				THelper.UnpauseMusic();
				Hiden();
				break;
			}
		}
		
		switch (FGameState)
		{
		case TGameState.DisplayIn:
			if (FDisplay_Time > 0)
			{
				FDisplay_Time -= Time.deltaTime;
				if (FDisplay_Time < 0)
				{
					FDisplay_Time = 0;
				}
				// Progress runs from 0 to 1 over one second. Position eases with
				// Mathfx.easeOutBack from the off-screen y to 0, scale shrinks from 2 to 1 and
				// alpha rises from 0 to 1. Halfway through, the scale is 1.5.
				FSelf_RectTransform.anchoredPosition = Vector2.Lerp(new Vector2(0, Screen.height / 2 * FScreen_Rate + 240), Vector2.zero, Mathfx.easeOutBack(0, 1, 1 - FDisplay_Time / 1.0f));
				FSelf_RectTransform.transform.localScale = Vector3.one * Mathf.Lerp(2, 1, 1 - FDisplay_Time / 1.0f);
				FaderColor(1-FDisplay_Time / 1.0f);
				if (FDisplay_Time == 0)
				{
					Next(TGameState.Display);
				}
			}
			break;
		case TGameState.Display:
			break;
		case TGameState.DisplayOut:
			if (FDisplay_Time > 0)
			{
				FDisplay_Time -= Time.deltaTime;
				if (FDisplay_Time < 0)
				{
					FDisplay_Time = 0;
				}
				// The mirror of the entry animation: eased with easeInBack back to the off-screen
				// y, scale growing from 1 to 2 and alpha falling to 0.
				FSelf_RectTransform.anchoredPosition = Vector2.Lerp(Vector2.zero,new Vector2(0, Screen.height / 2 * FScreen_Rate + 240), Mathfx.easeInBack(0, 1, 1 - FDisplay_Time / 1.0f));
				FSelf_RectTransform.transform.localScale = Vector3.one * Mathf.Lerp(1, 2, 1 - FDisplay_Time / 1.0f);
				FaderColor(FDisplay_Time / 1.0f);
				if (FDisplay_Time == 0)
				{
					Next(TGameState.Hiden);
				}
			}
			break;
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////
	private System.Action FFinish_callback;
	public  void Show(string  _str, System.Action _finish_callback = null, float _display_time = 5.0f)
	{
		// A toast requested while one is already showing is passed to the queue through Add_Toast.
		if (this.gameObject.activeSelf == true)
		{
			Add_Toast(_str, _finish_callback, _display_time);
			return;
		}

		FFinish_callback = _finish_callback;
		FShow_Time = _display_time;
		THelper.PauseMusic();
		// Zero keeps the panel still until Update enters DisplayIn and sets the timer to 1.
		FDisplay_Time = 0;
		Message_Text.text = _str;
		THelper.PlaySound(Show_audioClip);
		FSelf_RectTransform.anchoredPosition = new Vector3(0, Screen.height / 2 * FScreen_Rate + 240, 0);
		FSelf_RectTransform.SetAsLastSibling();
		this.gameObject.SetActive(true);
		Next(TGameState.DisplayIn);
	}
	
	public void Hiden()
	{
		// Deactivates before running the callback, so a toast requested inside the callback starts
		// at once. The queue is then popped only if the panel is still inactive.
		this.gameObject.SetActive(false);
		if (FFinish_callback != null)
		{
			FFinish_callback();
		}
		if (FToast_Queue != null && FToast_Queue.Count > 0 && this.gameObject.activeSelf == false)
		{
			TToast_Data LToast_Data = FToast_Queue.Dequeue();
			Show(LToast_Data.Message, LToast_Data.Finish_callback, LToast_Data.Display_time);
		}
	}
	Text[] FText_ary;
	Color[] FText_Color_ary;
	Image[] FImage_ary;
	Color[] FImage_Color_ary;

	/// <summary>
	/// Sets alpha _t on every collected Text and Image, keeping their RGB, then gives the panel's
	/// own image its colour from Awake with that alpha.
	/// </summary>
	private void FaderColor(float _t)
	{
		Color LColor;
		for (int i = 0; i < FText_ary.Length; i++)
		{
			LColor = FText_ary[i].color;
			LColor.a = _t;
			FText_ary[i].color = LColor;
		}
		
		for (int i = 0; i < FImage_ary.Length; i++)
		{
			LColor = FImage_ary[i].color;
			LColor.a = _t;
			FImage_ary[i].color = LColor;
		}
		
		LColor = FDefault_Color;
		LColor.a = _t;
		FSelf_Image.color = LColor;
	}
}
