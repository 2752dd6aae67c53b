/*
 * Holds a confirm/cancel dialog that is found by object name and cached as a singleton. Show
 * stretches the panel over its parent, keeping the top edge below the ad height, and moves it to
 * the front. It also stores the two callbacks and fills the message and OK text from menu texts 39
 * and 38. Either button plays the click sound from TTitle_Manger, runs its stored callback if one
 * is set, then hides the dialog. Escape goes through the cancel path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

//----------------------------------------------------------------------------
/// <summary>
/// 解鎖關卡視窗
/// </summary>
public class TUnlocked_Level_Window : MonoBehaviour
{
    /// <summary>
    ///當成單件物件
    /// </summary>
    private static TUnlocked_Level_Window FInstance = null;
    /// <summary>
    /// 單件物件
    /// </summary>
    public static TUnlocked_Level_Window Instance
    {
        get
        {
            if (FInstance == null)
            {
                if (FInstance == null)
                {
                    // The window is found by object name and cached. The result stays null if no
                    // object matches.
                    FInstance = THelper.Get_Component<TUnlocked_Level_Window>("Unlocked_Level_Window", false);
                }
                return FInstance;
            }
            return FInstance;
        }
    }

    /// <summary>
    /// 開啟中視窗
    /// </summary>
    public static bool Is_Active
    {
        get
        {
            // This reads only the cached field, so it reports false until the window has been
            // looked up.
            if (FInstance == null) return false;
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
            FInstance = THelper.Get_Component<TUnlocked_Level_Window>("Unlocked_Level_Window", false);
            if (FInstance == null) return;
        }
        FInstance.gameObject.SetActive(false);
    }


    // 自己的矩型轉換
    private RectTransform FSelf_RectTransform = null;

    // 取消按鈕
    Button Cancel_Button = null;
    // 確定按鈕
    Button OK_Button = null;
    // 確定按鈕文字
    Text OK_Button_Text = null;

    Text Message_Text = null;

    // 表格群
    RectTransform Content_Group = null;

    // 取消按鈕回呼函數
    System.Action FCancel_callback;
    // 確定按鈕回呼函數
    System.Action FOK_callback;
    //---------------------------

    /// <summary>
    /// 喚起執行方法 1. 最先被執行
    /// </summary>
    void Awake()
    {
        FSelf_RectTransform = this.GetComponent<RectTransform>();

        //------------------------------------
        Cancel_Button = THelper.GetChild_Component<Button>(gameObject, "Cancel_Button");
        // The callback runs before Hide, so a callback that calls Show again has the dialog hidden
        // straight afterwards.
        Cancel_Button.onClick.AddListener(delegate ()
        {
            THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
            // 如果取消回呼函數有設定
            if (FCancel_callback != null)
                FCancel_callback();

            Hide();
        });

        //------------------------------------
        OK_Button = THelper.GetChild_Component<Button>(gameObject, "OK_Button");
        OK_Button.onClick.AddListener(delegate ()
        {
            THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
            // 如果確定回呼函數有設定
            if (FOK_callback != null)
                FOK_callback();

            Hide();
        });

        // 取得確定按鈕文字
        OK_Button_Text = THelper.GetChild_Component<Text>(gameObject, "OK_Button_Text");


        // 取得訊息文字
        Message_Text = THelper.GetChild_Component<Text>(gameObject, "Message_Text");

        // 取得表格群
        Content_Group = THelper.GetChild_Component<RectTransform>(gameObject, "Content_Group");
    }

    /// <summary>
    /// 喚起執行方法 2.
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// 每幀更新
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape takes the full cancel path, including the sound and the callback. Update only
            // runs while the window is active.
            Cancel_Button.onClick.Invoke();
        }
    }

    /// <summary>
    /// 當物件關閉時
    /// </summary>
    public void OnDestroy()
    {
        // Clearing the cache makes the next Instance call look the window up again instead of
        // returning a destroyed object.
        FInstance = null;
    }


    /// <summary>
    /// 顯示方法
    /// </summary>
    /// <param name="_ok_callback">OK按鈕進入</param>
    /// <param name="_cancel_callback">取消按鈕進入</param>

    public void Show(System.Action _ok_callback = null, System.Action _cancel_callback = null)
    {
        RectTransform theRect = this.gameObject.GetComponent<RectTransform>();
        theRect.anchorMax = new Vector2(1, 1);
        theRect.anchorMin = new Vector2(0, 0);
        // The top edge sits AD_Height units below the parent's top. For example, an AD_Height of
        // 100 leaves a 100-unit strip for the ad.
        theRect.offsetMax = new Vector2(0, -THelper.AD_Height);
        theRect.offsetMin = new Vector2(0, 0);
        // 把此物件放到最上層
        theRect.SetAsLastSibling();

        // 設定回呼函數
        FCancel_callback = _cancel_callback;
        // Omitted arguments are null, which clears any callbacks left from the previous Show.
        FOK_callback = _ok_callback;
        Message_Text.text = TText_Datas.Instance.Get_Menu_Text(39);
        OK_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(38);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 隱藏方法
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

}
