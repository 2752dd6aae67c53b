/*
 * Shows a single-line message popup on the Canvas, sized to its text. Show picks a font size from
 * an estimated text width, sets the text, and either plays an entrance animation or, if already
 * open, restarts a text fade. The background width is resized on the next Update. Hide fades and
 * enlarges the window before disabling it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TInfo_Window : MonoBehaviour
{
    private static TInfo_Window FInstance;

    public static TInfo_Window Instance
    {
        get
        {
            if (FInstance == null)
            {
                GameObject tObject = THelper.Get_GameObject("Canvas");
                FInstance = THelper.GetChild_Component<TInfo_Window>(tObject, "Info_Window");

                // With no Info_Window under Canvas, a copy of the Resources prefab is created and
                // parented there.
                if (FInstance == null)
                {
                    TInfo_Window tOrigin = Resources.Load<TInfo_Window>("Window/Info_Window");
                    FInstance = GameObject.Instantiate<TInfo_Window>(tOrigin);
                    FInstance.gameObject.transform.SetParent(tObject.transform);
                    FInstance.gameObject.transform.localScale = Vector3.one;
                    FInstance.name = "Info_Window";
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
                return false;

            return FInstance.gameObject.activeSelf;
        }
    }

    public static void Off()
    {
        if (FInstance == null)
        {
            GameObject tObject = THelper.Get_GameObject("Canvas");
            FInstance = THelper.GetChild_Component<TInfo_Window>(tObject, "Info_Window");
            if (FInstance == null)
                return;
        }

        FInstance.gameObject.SetActive(false);
    }


    private RectTransform FSelf_RectTransform;
    private Text Info_Text;
    private Image Info_Text_Image;

    /// <summary>
    /// Set by Show so that the next Update, which runs only while the window is active, widens the
    /// background for the new text.
    /// </summary>
    private bool FUpdate_Flag;

    void Awake()
    {
        FSelf_RectTransform = GetComponent<RectTransform>();
        Info_Text = THelper.GetChild_Component<Text>(gameObject, "Info_Text");
        Info_Text_Image = THelper.GetChild_Component<Image>(gameObject, "Info_Text_Image");
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (FUpdate_Flag == true)
        {
            FUpdate_Flag = false;
            // Background width is the text's preferred width plus 48 at font size 80, or plus 64
            // at the smaller size. Height is kept.
            Info_Text_Image.rectTransform.sizeDelta = new Vector2(Info_Text.preferredWidth + (Info_Text.fontSize == 80 ? 48 : 64), Info_Text_Image.rectTransform.sizeDelta.y);
        }
    }

    void LateUpdate()
    {
    }

    public void Show(string _info)
    {
        FUpdate_Flag = true;
        FSelf_RectTransform.anchorMax = new Vector2(1, 1);
        FSelf_RectTransform.anchorMin = new Vector2(0, 0);

        FSelf_RectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        FSelf_RectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        int tCheckLength = 0;
        char[] ChArray = _info.ToCharArray();

        // Non-ASCII characters count double, so "Hello" scores 5 and gets size 80, while ten
        // non-ASCII letters score 20 and get size 64.
        foreach (char c in ChArray)
        {
            if (c < 128) //ASCII 문자집합은 1바이트
                tCheckLength += 1;
            else tCheckLength += 2;
        }

        if (tCheckLength < 18)
            Info_Text.fontSize = 80;
        else
            Info_Text.fontSize = 64;

        Info_Text.text = _info;

        if (gameObject.activeSelf == false)
        {
            Info_Text.color = Color.white;

            LeanTween.alpha(FSelf_RectTransform, 0f, 0f);
            LeanTween.alpha(FSelf_RectTransform, 1f, 0.5f);

            gameObject.transform.localScale = Vector3.one * 2f;
            LeanTween.scale(FSelf_RectTransform, Vector3.one * 1f, 0.5f).setEaseOutElastic();

            gameObject.SetActive(true);

        }
        else
        {
            // Stopping running tweens keeps a half-finished entrance or Hide from completing after
            // the new message is set. Alpha and scale are then snapped to normal.
            LeanTween.cancel(FSelf_RectTransform);
            LeanTween.alpha(FSelf_RectTransform, 1f, 0f);
            gameObject.transform.localScale = Vector3.one;

            LeanTween.alphaText(Info_Text.rectTransform, 0f, 0f);
            LeanTween.alphaText(Info_Text.rectTransform, 1f, 0.5f);
        }

        FSelf_RectTransform.SetAsLastSibling();
    }

    public void Hide()
    {
        if (gameObject.activeSelf == false)
            return;

        // The object is disabled only when the 0.25 s fade completes, so it stays active while
        // fading out.
        LeanTween.alpha(FSelf_RectTransform, 0f, 0.25f).setOnComplete(delegate ()
        {
            gameObject.SetActive(false);
        });

        LeanTween.scale(FSelf_RectTransform, Vector3.one * 2f, 0.25f);
    }
}
