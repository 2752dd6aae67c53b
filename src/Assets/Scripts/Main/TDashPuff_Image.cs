/*
 * Loops the Image through Sprite_Ary at ten frames per second, using real time, so Time.timeScale
 * does not slow or pause it.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// TDashPuff_Image 顯示児
/// </summary>
public class TDashPuff_Image : MonoBehaviour
{
    private Image FSelf_Image;
    public Sprite[] Sprite_Ary;

    private int FIndex = -1;

    private void Awake()
    {
        FSelf_Image = GetComponent<Image>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Here is a worked example: at 1.26 s, 12.6 rounds to 13, and with 4 sprites that gives
        // index 1.
        int _index = Mathf.RoundToInt(Time.realtimeSinceStartup / 0.10f) % Sprite_Ary.Length;
        // The sprite is only reassigned when the index changes.
        if (FIndex != _index)
        {
            FIndex = _index;
            FSelf_Image.sprite = Sprite_Ary[FIndex];
        }
    }

    /// <summary>
    /// 開啟显示屏幕
    /// </summary>
    public void Show()
    {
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
