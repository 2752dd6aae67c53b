/*
 * Runs the game-over dialog. Show resets it to a waiting state, stores the back and retry
 * callbacks, and starts two countdowns that Update advances each frame. One countdown may request
 * an interstitial ad through THelper, and the other reveals the buttons and images with sounds and
 * a bounce. Pressing either button runs its stored callback and then hides the window, and Escape
 * presses Back once it is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TGameOver_Window : MonoBehaviour
{
    private static TGameOver_Window FInstance;

    public static TGameOver_Window Instance
    {
        get
        {
            if (FInstance == null)
            {
                GameObject tObject = THelper.Get_GameObject("Canvas");
                FInstance = THelper.GetChild_Component<TGameOver_Window>(tObject, "GameOver_Window");
            }

            return FInstance;
        }
    }

    public static bool Is_Active
    {
        get
        {
            if (FInstance == null)
                return false;

            return FInstance.gameObject.activeSelf;
        }
    }

    public static void Off()
    {
        if (FInstance == null)
        {
            GameObject tObject = THelper.Get_GameObject("Canvas");
            FInstance = THelper.GetChild_Component<TGameOver_Window>(tObject, "GameOver_Window");
            if (FInstance == null)
                return;
        }

        FInstance.gameObject.SetActive(false);
    }

    public AudioClip Show_AudioClip;

    private RectTransform FSelf_RectTransform;
    private RectTransform Button_Group;
    private Button Back_Button;
    private Button Retry_Button;
    private Text Back_Button_Text;
    private Text Retry_Button_Text;

    private Image Mouse_Image;
    private Image BreakHeart_Image;

    private Image Waiting_Image;
    private Text Waiting_Image_Text;

    /// <summary>
    /// Set by every Show, replacing earlier callbacks. Null means the button only hides the window.
    /// </summary>
    private Action FBack_callback;
    private Action FRetry_callback;
    /// <summary>
    /// Seconds left before the ad request and before the buttons appear. Zero means idle.
    /// </summary>
    private float FAdmob_Delay_Time;
    private float FButton_Delay_Time;


    void Awake()
    {
        FSelf_RectTransform = GetComponent<RectTransform>();

        Button_Group = THelper.GetChild_Component<RectTransform>(gameObject, "Button_Group");
        Back_Button = THelper.GetChild_Component<Button>(gameObject, "Back_Button");
        Back_Button.onClick.AddListener(delegate ()
        {
            if (FBack_callback != null)
                FBack_callback();

            Hide();
        });
        Back_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Back_Button_Text");

        Retry_Button = THelper.GetChild_Component<Button>(gameObject, "Retry_Button");
        Retry_Button.onClick.AddListener(delegate ()
        {
            if (FRetry_callback != null)
                FRetry_callback();

            Hide();
        });
        Retry_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Retry_Button_Text");

        Mouse_Image = THelper.GetChild_Component<Image>(gameObject, "Mouse_Image");
        BreakHeart_Image = THelper.GetChild_Component<Image>(gameObject, "BreakHeart_Image");

        Waiting_Image = THelper.GetChild_Component<Image>(gameObject, "Waiting_Image");
        Waiting_Image_Text = THelper.GetChild_Component<Text>(gameObject, "Waiting_Image_Text");
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts only after the buttons are revealed, so it cannot skip the waiting period.
        if (Input.GetKeyDown(KeyCode.Escape) && Back_Button.gameObject.activeSelf)
        {
            Back_Button.onClick.Invoke();
        }

        // The ad is requested once, on the frame the value reaches zero. It is not requested at
        // all when Show left the value at zero.
        if (FAdmob_Delay_Time > 0f)
        {
            FAdmob_Delay_Time -= Time.deltaTime;

            if (FAdmob_Delay_Time < 0f)
                FAdmob_Delay_Time = 0f;
            if (FAdmob_Delay_Time == 0f)
            {
                THelper.Show_Admob_InterstitialAd(null);
            }
        }
        if (FButton_Delay_Time > 0f)
        {
            FButton_Delay_Time -= Time.deltaTime;

            if (FButton_Delay_Time < 0f)
                FButton_Delay_Time = 0f;
            if (FButton_Delay_Time == 0f)
            {
                Back_Button.gameObject.SetActive(true);
                Retry_Button.gameObject.SetActive(true);
                Waiting_Image.gameObject.SetActive(false);

                Mouse_Image.gameObject.SetActive(true);
                BreakHeart_Image.gameObject.SetActive(true);

                // Picks a random sneeze clip. Random.Range with int arguments excludes the upper
                // bound, so every index is valid for a non-empty array.
                THelper.PlaySound(TPlay_Game_Window.Instance.Girl_Sneeze_AudioClip_ary[UnityEngine.Random.Range(0, TPlay_Game_Window.Instance.Girl_Sneeze_AudioClip_ary.Length)]);
                THelper.PlaySound(TPlay_Game_Window.Instance.Show_Drop_Heart_AudioClip);

                // Starts larger and settles to normal size with an elastic ease over half a
                // second.
                Button_Group.transform.localScale = Vector3.one * 1.25f;
                LeanTween.scale(Button_Group, Vector3.one * 1f, 0.5f).setEaseOutElastic();
            }
        }
    }

    public void OnDestroy()
    {
        FInstance = null;
    }

    public void Show(Action _back_callback = null, Action _retry_callback = null)
    {
        Back_Button.gameObject.SetActive(false);
        Retry_Button.gameObject.SetActive(false);
        Waiting_Image.gameObject.SetActive(true);

        Mouse_Image.gameObject.SetActive(false);
        BreakHeart_Image.gameObject.SetActive(false);

        THelper.PlaySound(Show_AudioClip);

        // In mode 0 at level 10 or higher, the ad comes after 3 s and the buttons after 5 s.
        // Otherwise no ad is requested and the buttons come after 1 s.
        if (TEditor_Window.Mode_Flag == 0 && TPlay_Game_Window.Instance.Level >= 10)
        {
            FAdmob_Delay_Time = 3f;
            FButton_Delay_Time = 5f;
        }
        else
        {
            FAdmob_Delay_Time = 0f;
            FButton_Delay_Time = 1f;
        }

        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        // The top edge is lowered by THelper.AD_Height, leaving a strip at the top of the parent
        // uncovered.
        tRectTransform.offsetMax = new Vector2(0, -THelper.AD_Height); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        tRectTransform.SetAsLastSibling();
        FBack_callback = _back_callback;
        FRetry_callback = _retry_callback;
        Back_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(32);
        Retry_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(33);

        Waiting_Image_Text.text = TText_Datas.Instance.Get_Menu_Text(51);

        // The entrance plays only when the window was hidden. A repeat Show while visible just
        // resets its contents and timers.
        if (gameObject.activeSelf == false)
        {
            // A zero-length tween sets alpha to 0 at once before the half-second fade up.
            LeanTween.alpha(FSelf_RectTransform, 0f, 0f);
            LeanTween.alpha(FSelf_RectTransform, 1f, 0.5f);

            gameObject.transform.localScale = Vector3.one * 2f;
            LeanTween.scale(FSelf_RectTransform, Vector3.one * 1f, 0.5f).setEaseOutElastic();

            gameObject.SetActive(true);
        }

        // Each Show plays a random cry clip, whether or not the window was already open.
        THelper.PlaySound(TPlay_Game_Window.Instance.Girl_Cry_AudioClip_ary[UnityEngine.Random.Range(0, TPlay_Game_Window.Instance.Girl_Cry_AudioClip_ary.Length)]);

        FSelf_RectTransform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
