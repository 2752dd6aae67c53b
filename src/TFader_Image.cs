/*
 * Drives a full-screen overlay image on the Canvas for fade transitions and a short flash. FaderIn
 * raises the image alpha from 0 to 1, then runs a callback or loads a scene. FaderOut lowers it
 * from 1 to 0, disables the object and runs its callback, and Shake_Red fades a translucent white
 * away and disables it. Each effect is a coroutine timed with Time.realtimeSinceStartup, so it
 * advances regardless of Time.timeScale, and it sets IsBusy while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TFader_Image : MonoBehaviour
{
    private static TFader_Image FInstance;

    /// <summary>
    /// Searches for the Fader_Image child under Canvas. Awake also sets the instance directly.
    /// </summary>
    public static TFader_Image Instance
    {
        get
        {
            if (FInstance == null)
            {
                GameObject tObject = THelper.Get_GameObject("Canvas");
                FInstance = THelper.GetChild_Component<TFader_Image>(tObject, "Fader_Image");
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
            FInstance = THelper.GetChild_Component<TFader_Image>(tObject, "Fader_Image");
            if (FInstance == null)
                return;
        }

        FInstance.gameObject.SetActive(false);
    }

    /// <summary>
    /// True while any of the three coroutines is running. Each sets the flag at its start and
    /// clears it at its end.
    /// </summary>
    public bool IsBusy
    {
        get { return FBuys_Flag; }
    }

    public AudioClip FaderIn_AudioClip;
    public AudioClip FaderOut_AudioClip;


    private bool FBuys_Flag;

    private Image FSelf_Image;
    /// <summary>
    /// Color read from the Image in Awake. Its RGB is kept, while every fade and Mask_On overwrite
    /// its alpha.
    /// </summary>
    private Color FDefault_Color;


    void Awake()
    {
        FInstance = this;
        FSelf_Image = GetComponent<Image>();
        FDefault_Color = FSelf_Image.color;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Clearing the static reference makes Instance search again instead of returning a destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        FInstance = null;
    }

    // Update is called once per frame
    void Update()
    {
    }
        

    /// <summary>
    /// Covers the screen fully opaque at once, with no coroutine and no change to IsBusy.
    /// </summary>
    public void Mask_On()
    {
        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        // Anchors at the corners with zero offsets make the rect fill its parent.
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        tRectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        // The last sibling draws above the other children of the same parent.
        tRectTransform.SetAsLastSibling();

        FDefault_Color.a = 1f;
        FSelf_Image.color = FDefault_Color;
        gameObject.SetActive(true);
    }

    
    public void FaderIn(float _time, string _scene_name = null)
    {
        // An overlay that is already showing counts as faded in, so the fade is skipped and the
        // scene loads at once.
        if (gameObject.activeSelf == true)
        {
            if (string.IsNullOrEmpty(_scene_name) == false)
                SceneManager.LoadScene(_scene_name);

            return;
        }

        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        tRectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        tRectTransform.SetAsLastSibling();
        gameObject.SetActive(true);
        StartCoroutine(OnCoroutine_FaderIn(_time, delegate ()
        {
            if (string.IsNullOrEmpty(_scene_name) == false)
                SceneManager.LoadScene(_scene_name);
        }));
    }    
    public void FaderIn(float _time, Action _callback = null)
    {
        if (gameObject.activeSelf == true)
        {
            // As with the scene overload, an active overlay runs the callback immediately without
            // fading.
            if (_callback != null)
                _callback();
            return;
        }

        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        tRectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        tRectTransform.SetAsLastSibling();
        gameObject.SetActive(true);
        StartCoroutine(OnCoroutine_FaderIn(_time, delegate ()
        {
            if (_callback != null)
                _callback();
        }));
    }
    public IEnumerator OnCoroutine_FaderIn(float _time, Action _callback)
    {
        FBuys_Flag = true;
        // Start time in real seconds. With _time 0.5, a frame at 0.25 s gives alpha 0.5.
        float tTime = Time.realtimeSinceStartup;
        while (true)
        {
            float tTime2 = Time.realtimeSinceStartup - tTime;

            Debug.Log(tTime2);

            // Clamping makes the last frame land exactly on _time, so alpha ends at 1 and the
            // equality check below ends the loop.
            if (tTime2 >= _time)
                tTime2 = _time;

            FDefault_Color.a = tTime2 / _time;
            FSelf_Image.color = FDefault_Color;

            if (tTime2 == _time)
                break;

            yield return new WaitForEndOfFrame();
        }

        FBuys_Flag = false;
        _callback();
    }



    public void Shake_Red(float _time)
    {
        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        tRectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        tRectTransform.SetAsLastSibling();

        FSelf_Image.color = new Color(1f, 1f, 1f, 0.75f);
        gameObject.SetActive(true);

        StartCoroutine(OnCoroutine_Shake_Red(_time));
    }
    public IEnumerator OnCoroutine_Shake_Red(float _time)
    {
        FBuys_Flag = true;
        float tTime = Time.realtimeSinceStartup;
        while (true)
        {
            float tTime2 = Time.realtimeSinceStartup - tTime;

            if (tTime2 >= _time)
                tTime2 = _time;

            // The last argument falls from 1 to 0 as elapsed time goes from 0 to _time.
            FSelf_Image.color = new Color(1f, 1f, 1f, Mathfx.easeInBack(0.75f, 0f, 1f - tTime2 / _time));

            if (tTime2 == _time)
                break;

            yield return new WaitForEndOfFrame();
        }

        // Unlike FaderIn, both Shake_Red and FaderOut disable the overlay when they finish.
        gameObject.SetActive(false);
        FBuys_Flag = false;
    }


    /// <summary>
    /// Fades from the image's current RGB at full alpha down to transparent. The callback runs
    /// after the object is disabled.
    /// </summary>
    public void FaderOut(float _time, Action _callback = null)
    {
        RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
        tRectTransform.anchorMax = new Vector2(1, 1);
        tRectTransform.anchorMin = new Vector2(0, 0);

        tRectTransform.offsetMax = new Vector2(0, 0); // 우측 상단
        tRectTransform.offsetMin = new Vector2(0, 0); // 좌측 하단

        tRectTransform.SetAsLastSibling();
        gameObject.SetActive(true);

        StartCoroutine(OnCoroutine_FaderOut(_time, delegate ()
        {
            if (_callback != null)
                _callback();
        }));
    }
    public IEnumerator OnCoroutine_FaderOut(float _time, Action _callback)
    {
        FBuys_Flag = true;
        float tTime = Time.realtimeSinceStartup;
        while (true)
        {
            float tTime2 = Time.realtimeSinceStartup - tTime;

            if (tTime2 >= _time)
                tTime2 = _time;

            FDefault_Color.a = 1f - tTime2 / _time;
            FSelf_Image.color = FDefault_Color;

            if (tTime2 == _time)
                break;

            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
        FBuys_Flag = false;

        _callback();
    }
}
