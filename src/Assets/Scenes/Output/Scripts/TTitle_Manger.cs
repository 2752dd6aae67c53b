/*
 * Runs the title scene as a small state machine. Start closes every known window and picks a login
 * step. Next only records a pending state and a delay, and Update runs that state's work once the
 * delay reaches zero, for example by sending a request through a client while the busy window is
 * shown. Replies come back through the shared TEventArgs hub into OnEventArgs, which queues the
 * matching Ret_ state, so a request and its reply always run on different frames. The button
 * handlers set TPlay_Game_Window's Level and queue Req_Play_Game. Its reply either opens the play
 * window or shows a memo and reloads the title data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

/// <summary>
/// Player遊戲主控
/// </summary>
public class TTitle_Manger : MonoBehaviour {
    /// <summary>
    /// 遊戲狀態
    /// </summary>
    enum TGameState {
        /// <summary>
        /// None means nothing is pending in FNext_GameState, so Update skips its work while the
        /// pending state is None.
        /// </summary>
        None,
        /// <summary>
        /// 請求登入
        /// </summary>
        Req_Login,
        /// <summary>
        /// 返回登入
        /// </summary>
        Ret_Login,
        /// <summary>
        /// 請求配置資料
        /// </summary>
        Req_Title_Data,
        /// <summary>
        /// 返回配置資料
        /// </summary>
        Ret_Title_Data,
        /// <summary>
        /// 請求關卡分頁資料
        /// </summary>
        Req_Level_Page_Data,
        /// <summary>
        /// 請求開始遊戲
        /// </summary>
        Req_Play_Game,
        /// <summary>
        /// 返回開始遊戲
        /// </summary>
        Ret_Play_Game
    }

    /// <summary>
    /// 單件
    /// </summary>
    static TTitle_Manger FInstance = null;
    /// <summary>
    /// 單件物件
    /// </summary>
    public static TTitle_Manger Instance {
        get {
            if (FInstance == null){
                // The lookup is lazy and searches the loaded scene by type. FindObjectOfType only
                // returns active objects, so this can return null while nothing is cached and the
                // manager is inactive.
                FInstance = GameObject.FindObjectOfType<TTitle_Manger>();
            }
            return FInstance;
        }
    }

    /// <summary>
    /// 自己的主控視窗是否已經開啟
    /// </summary>
    public static bool Is_Active {
        get {
            // This reads only the cached field, so it reports false until Instance or Off has
            // found the object.
            if (FInstance == null)
                return false;
            return FInstance.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 關掉這個主控
    /// </summary>
    public static void Off()
    {
        // 關閉遊戲視窗
        if (FInstance == null)
        {
            // When nothing is cached, the manager is looked up by its object name instead. If that
            // lookup fails, Off does nothing.
            FInstance = THelper.Get_Component<TTitle_Manger>("Title_Manger", false);
            if (FInstance == null)
                return;
        }
        FInstance.gameObject.SetActive(false);
    }


    /// <summary>
    /// 點擊聲音
    /// </summary>
    public AudioClip Click_AudioClip;

    // 遊戲狀態
    TGameState FNext_GameState = TGameState.None;
    /// <summary>
    /// FGameState is the state whose work last ran. FNext_GameState is the state that Update will
    /// run next.
    /// </summary>
    TGameState FGameState = TGameState.None;
    /// <summary>
    /// Seconds left before the pending state runs. It is clamped so it ends at exactly 0.
    /// </summary>
    float FNext_Delay = 0;

    void Awake() {
    }

    // Use this for initialization
    void Start() {

        // 請求讀取廣告可用否
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            // initialize
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
        THelper.Init_Admob_InterstitialAd();

        // 淡入畫面
        TFader_Image.Instance.Mask_On();

        // 設定幀率在30
        THelper.Screen_FrameRate = 30;

        // 加入事件回報中心
        TEventArgs.OnEventArgs += OnEventArgs;


        // 關閉所有視窗

        TPause_Game_Window.Off();
        // Each Off call finds and caches its window if needed and then deactivates it, so every
        // window starts hidden whatever its saved scene state.
        TOptions_Window.Off();
        TMemo_Window.Off();
        TMessage_Toast.Off();
        TFX_Camera.Off();
        TInfo_Window.Off();
        TStar_Score_Window.Off();
        TLevels_Window.Off();
        TBusy_Window.Off();
        TLeaderBoard_Window.Off();
        TUnlocked_Level_Window.Off();
        TPlay_Game_Window.Off();
        TLevels_Page_Window.Off();
        TMemo_Window.Off();
        TExChange_Accout_Window.Off();
        TLevels_Page_Window.Off();
        TEditor_Window.Off();
        TGameOver_Window.Off();


        // If the player is already logged in, the login request is skipped and Ret_Login is queued
        // directly.
        if (TSend_Cmd.Is_Login()) {
            Next(TGameState.Ret_Login);
        } else {
            TBusy_Window.Instance.Show();
            Next(TGameState.Req_Login);
        }



    }
    void OnDestroy() {
        // Unsubscribing stops the static hub from calling into a destroyed manager.
        TEventArgs.OnEventArgs -= OnEventArgs;
    }

    /// <summary>
    /// Nothing runs here. A second call before Update fires replaces both the pending state and the
    /// delay, so only the last one runs. For example, Next(Req_Title_Data, 0.5) followed within 0.5
    /// s by Next(Ret_Login) runs only Ret_Login, on the next frame. Queuing None clears the pending
    /// step and also resets FGameState.
    /// </summary>
    void Next(TGameState _state, float delay = 0) {
        FNext_Delay = delay;
        FNext_GameState = _state;

        // 如果新狀態是遊戲初始化的話
        if (_state == TGameState.None)
            FGameState = TGameState.None;

    }



    /// <summary>
    /// Server and purchase events only queue states or show dialogs here. The queued work runs in
    /// the following Update.
    /// </summary>
    void OnEventArgs(TEventArgs e) {
        switch (e.ID)
        {
            // 返回登入
            case TEventArgs.IDs.Ret_Login:
                Next(TGameState.Ret_Login);
                break;


            case TEventArgs.IDs.Ret_Title_Data:
                Next(TGameState.Ret_Title_Data);
                break;

            case TEventArgs.IDs.Ret_Disconnect:
                TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(1),
                    TText_Datas.Instance.Get_Menu_Text(2), () => {
                        // Confirming the disconnect memo starts a one-second fade that is given
                        // "ExitGame".
                        TFader_Image.Instance.FaderIn(1, "ExitGame");
                });
                break;

            case TEventArgs.IDs.Ret_Buy_Item:
                            // 買到東西
                            string _message = string.Empty;
                            // An unknown or missing Item_Type leaves the message empty, and the
                            // toast is still shown.
                            switch (e.Get<string>("Item_Type"))
                            {
                                case "Remove_AD":
                                    _message = TText_Datas.Instance.Get_Menu_Text(29);
                                    break;

                                // 免費取消廣告
                                case "Free_Remove_AD":
                                    _message = TText_Datas.Instance.Get_Menu_Text(30);
                                    break;

                                // 免費獲得提示
                                case "Free_Hints":
                                    _message = TText_Datas.Instance.Get_Menu_Text(31);
                                    break;
                                default:
                                    break;
                            }
                            // When the toast (the last argument is 5) calls back, the hint count
                            // is refreshed on whichever of the levels window and the play window
                            // is open.
                            TMessage_Toast.Instance.Show(_message,
                                () =>
                                {
                                    if (TLevels_Window.Instance.gameObject.activeSelf)
                                    {
                                        TLevels_Window.Instance.Hints_Button_Text.text = string.Format("{0}", TUsers.Instance.Hints);
                                        // A duration of 0 snaps the button to 1.5 scale. The next
                                        // tween then eases it back to 1 over one second.
                                        LeanTween.scale(TLevels_Window.Instance.Hints_Button.GetComponent<RectTransform>(),
                                    Vector3.one * 1.5f,
                                    0);
                                        LeanTween.scale(TLevels_Window.Instance.Hints_Button.GetComponent<RectTransform>(),
                                        Vector3.one * 1f,
                                        1).setEaseOutElastic();
                                    }


                                    if (TPlay_Game_Window.Instance.gameObject.activeSelf)
                                    {
                                        TPlay_Game_Window.Instance.Hints_Button_Text.text = string.Format("{0}", TUsers.Instance.Hints);
                                        LeanTween.scale(TPlay_Game_Window.Instance.Hints_Button.GetComponent<RectTransform>(),
                                    Vector3.one * 1.5f,
                                    0);
                                        LeanTween.scale(TPlay_Game_Window.Instance.Hints_Button.GetComponent<RectTransform>(),
                                        Vector3.one * 1f,
                                        1).setEaseOutElastic();

                                        // 檢查下一個提示可否使用
                                        if (TGame_Manger.Instance.Next_Use_Hint())
                                        {
                                            // 扣除用戶提示
                                            TUsers.Instance.Hints--;

                                            // 向伺服端請求更新提示
                                            TTitle_Client.Instance.Req_Use_Hint();
                                        }
                                    }

                                }, 5);

                break;


            case TEventArgs.IDs.Ret_Play_Game:
                            Next(TGameState.Ret_Play_Game);
                break;
        }
    }

    /// <summary>
    /// 更新遊戲主控
    /// </summary>
    void Update() {
        // 更新等待時間
        if (FNext_Delay > 0)
        {
            // Without the clamp below, the delay would overshoot below zero, the == 0 test would
            // never pass, and the pending state would never run.
            FNext_Delay -= Time.deltaTime;
            if (FNext_Delay < 0)
                FNext_Delay = 0;
        }

        if (FNext_Delay == 0 && FNext_GameState != TGameState.None) {
            // The pending state is cleared before the switch, so a Next call inside a case queues
            // a new step instead of being wiped out.
            FGameState = FNext_GameState;
            FNext_GameState = TGameState.None;
            var _camera = Camera.main;
            switch (FGameState) { 
            case TGameState.Req_Login:

                // 已經登入
                    if (TSend_Cmd.Is_Login()) {
                        Next(TGameState.Ret_Login);
                    } else {
                        TBusy_Window.Instance.Show();
                        TClient.Instance.Req_Login();
                    }
                    break;

                // 返回登入
                case TGameState.Ret_Login:
                    // 顯示Admob廣告
                    THelper.Show_AdMob_Banner();
                    // With no delay, the title data request runs on the next frame.
                    Next(TGameState.Req_Title_Data);
                    break;

                // 請求配置資料
                case TGameState.Req_Title_Data:
                    TBusy_Window.Instance.Show();
                    // The busy window stays up until Ret_Title_Data hides it.
                    TTitle_Client.Instance.Req_Title_Data();
                    break;


                // 返回配置資料
                case TGameState.Ret_Title_Data:
                    TBusy_Window.Instance.Hide();

                    // 淡出畫面
                    TFader_Image.Instance.FaderOut(1, null);

                THelper.PlayMusic("Bgm/Title", 2, 2, true);
                TLevels_Window.Instance.Show();

                    break;

                // 請求關卡分頁資料
                case TGameState.Req_Level_Page_Data:
                    // The page number comes from the static TLevels_Window.Select_Page.
                    TTitle_Client.Instance.Req_Level_Page_Data(
                        TLevels_Window.Select_Page);
                    break;


                // 請求開始遊戲
                case TGameState.Req_Play_Game:
                TBusy_Window.Instance.Show();
                TLevels_Page_Window.Off();
                // The level comes from TPlay_Game_Window.Instance.Level, which every caller sets
                // before queuing this state.
                TTitle_Client.Instance.Req_Play_Game(TPlay_Game_Window.Instance.Level);
                    break;

                // 返回開始遊戲
                case TGameState.Ret_Play_Game:

                    // 把忙碌視窗關掉
                    TBusy_Window.Instance.Hide();
                    // Empty level data counts as no playable level. Confirming the memo closes the
                    // levels window and the memo, then reloads the title data, whose reply shows
                    // the levels window again.
                    if (string.IsNullOrEmpty(TPlay_Game_Window.Instance.Level_Data)) {
                        TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(37),
                            TText_Datas.Instance.Get_Menu_Text(38), () => {
                                TLevels_Window.Off();
                                TMemo_Window.Off();
                                Next(TGameState.Req_Title_Data);
                            } );
                    } else {
                        TLevels_Window.Instance.Hide();
                        // 把玩遊戲視窗打開
                        TPlay_Game_Window.Instance.Show();
                    }
                    break;
        }
        }



    }


    public void OnClick_Level_Button(int _level) {
        THelper.PlaySound(Click_AudioClip);
        TLevel_Data theData = TLevel_Datas.Instance.Get_Level_Data(_level);

        // Admin users choose between the editor (Mode_Flag 1) and normal play (Mode_Flag 0). All
        // other users always get 0.
        if (TUsers.Instance.Admin_Flag) {
            TMemo_Window.Instance.Show("編輯或是遊戲？", "編輯", 
                () => {
                    TEditor_Window.Mode_Flag = 1;
                    TPlay_Game_Window.Instance.Level = _level;
                    Next(TGameState.Req_Play_Game);
                    TMemo_Window.Off();
                }, "遊戲",
                () => {
                    TEditor_Window.Mode_Flag = 0;
                    TPlay_Game_Window.Instance.Level = _level;
                    Next(TGameState.Req_Play_Game);
                    TMemo_Window.Off();
                });
        } else {
            TEditor_Window.Mode_Flag = 0;
            TPlay_Game_Window.Instance.Level = _level;
            Next(TGameState.Req_Play_Game);
        }
    }


    public void OnClick_Play_Button() {
        THelper.PlaySound(Click_AudioClip);

        // The play button always requests level 0.
        TPlay_Game_Window.Instance.Level = 0;
        Next(TGameState.Req_Play_Game);
    }

    public void OnNext_Req_Title_Data() {
        // The play window is closed first, because the Ret_Title_Data reply reopens the levels
        // window.
        TPlay_Game_Window.Off();
        Next(TGameState.Req_Title_Data);
    }

    public void OnNext_Req_Play_Game(int _level) {
        TPlay_Game_Window.Instance.Level = _level;
        Next(TGameState.Req_Play_Game);
    }

    /// <summary>
    /// Locked level buttons go through the same play request, with no click sound.
    /// </summary>
    public void OnClick_Locked_Level_Button(int _level)
    {
        TPlay_Game_Window.Instance.Level = _level;
        Next(TGameState.Req_Play_Game);
    }

}
