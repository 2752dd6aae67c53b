/*
 * Shows a UI image stretched over its parent, plays its Animation and hides it again after a fixed
 * delay. Show sets the layout, restarts the animation, loads the countdown and activates the
 * object; Update counts the delay down and deactivates the object when it runs out; Hide
 * deactivates it at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logo 顯示児
/// </summary>
public class TAuto_Anime_Image : MonoBehaviour
{
    private Animation FSelf_Animation;
    private float FAction_Time0 = 3.0f;
    private float FAction_Time1;

    private void Awake()
    {
        FSelf_Animation = GetComponent<Animation>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // A zero timer means no countdown is running.
        if (FAction_Time1 > 0)
        {
            FAction_Time1 -= Time.deltaTime;

            if (FAction_Time1 < 0)
            {
                FAction_Time1 = 0;

                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 開啟显示屏幕
    /// </summary>
    public void Show()
    {
        RectTransform Img_RectT = gameObject.GetComponent<RectTransform>();
        Img_RectT.anchorMax = new Vector2(1f, 1f);
        Img_RectT.anchorMin = new Vector2(0f, 0f);
        // The top edge sits THelper.AD_Height below the parent's top, and the bottom edge sits 80
        // units above the parent's bottom.
        Img_RectT.offsetMax = new Vector2(0f, -THelper.AD_Height);
        Img_RectT.offsetMin = new Vector2(0f, 80f);

        FSelf_Animation.enabled = false;
        FSelf_Animation.enabled = true;
        FSelf_Animation.Play();
        // This loads the 3-second countdown that Update spends.
        FAction_Time1 = FAction_Time0;
        
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 关闭显示屏幕
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
