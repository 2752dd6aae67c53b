/*
 * Shows a flag sprite chosen by a country code, loading each sprite from Resources once and
 * sharing it through a static cache across all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TFlag_Image : MonoBehaviour
{
    public string Country_Code
    {
        get
        {
            return FCountry_Code;
        }
        set
        {
            // Codes are stored lower-case, so "KR" and "kr" share one cache entry. Null becomes an
            // empty string.
            if (value != null)
                FCountry_Code = value.ToLower();
            else
                FCountry_Code = string.Empty;

            // Before Awake has run the image is null, so only the code is stored and no sprite is
            // loaded.
            if (FSelf_Image)
            {
                Sprite tSprite;
                if (Flags_Sprite_List.TryGetValue(FCountry_Code, out tSprite) == true)
                {
                    FSelf_Image.sprite = tSprite;
                }
                else
                {
                    // 처음이
                    tSprite = Resources.Load<Sprite>("flags/" + FCountry_Code.ToLower());
                    // A failed load is not cached, so it is retried next time. It also leaves the
                    // previous sprite in place, and the object is still activated.
                    if (tSprite != null)
                    {
                        Flags_Sprite_List.Add(FCountry_Code, tSprite); // 다음 부터는 저장된 Dictionary 에서 불러온다.
                        FSelf_Image.sprite = tSprite;
                    }
                }
                gameObject.SetActive(true);
            }
        }
    }


    private static Dictionary<string, Sprite> Flags_Sprite_List = new Dictionary<string, Sprite>();
    private string FCountry_Code;
    private Image FSelf_Image;


    void Awake()
    {
        FSelf_Image = GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Hiden()
    {
        gameObject.SetActive(false);
    }
}
