/*
 * Pools ten effect objects per kind under one camera object, plus a single confetti object, and
 * shows them at world positions on request. Awake collects the child effects by numbered name, and
 * Start and Show hide them all. Each Display call reuses the first inactive member of its pool and
 * does nothing when all ten are busy. Delayed firework and pick-item effects are queued as timers
 * that Update counts down before calling the immediate overloads. Fire effects are shown with zero
 * duration and stay until Clear_Fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TFX_Camera : MonoBehaviour
{
    /// <summary>
    /// A pending delayed effect. Type must be "PickItem" or "Fire_Work" to be shown, because Update
    /// drops any other value without showing anything.
    /// </summary>
    private class TFX_Timer
    {
        public float Delay_Time;
        public Vector3 Position;
        public string Type;

    }

    private static TFX_Camera FInstance;

    public static TFX_Camera Instance
    {
        get
        {
            if (FInstance == null)
            {
                FInstance = THelper.Get_Component<TFX_Camera>("FX_Camera");
            }

            return FInstance;
        }
    }

    /// <summary>
    /// Reads the cached instance without a lookup, so it reports false until Instance or Off has
    /// found the object.
    /// </summary>
    public static bool Is_Active
    {
        get
        {
            if (FInstance == null)
                return false;

            return FInstance.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Looks the object up if needed and returns quietly when no FX_Camera exists.
    /// </summary>
    public static void Off()
    {
        if (FInstance == null)
        {
            FInstance = THelper.Get_Component<TFX_Camera>("FX_Camera");

            if (FInstance == null)
                return;
        }

        FInstance.gameObject.SetActive(false);
    }
        
    private GameObject Confetti_FX;
    /// <summary>
    /// Awake fills each ten-slot pool from children indexed 0 to 9. Firework names use an
    /// underscore suffix, and the other kinds use a parenthesised index.
    /// </summary>
    private TFX_Object[] FX_Firework_ary = new TFX_Object[10];
    private TFX_Object[] FX_UI_Press_ary = new TFX_Object[10];
    private TFX_Object[] FX_PickItem_ary = new TFX_Object[10];
    private TFX_Object[] FX_Fire_ary = new TFX_Object[10];
    private TFX_Object[] FX_AirExplode_ary = new TFX_Object[10];

    /// <summary>
    /// Filled by the two-argument Display overloads and emptied by Update.
    /// </summary>
    List<TFX_Timer> FFX_Timer_List = new List<TFX_Timer>();
    

    void Awake()
    {
        Confetti_FX = THelper.GetChild_GameObject(gameObject, "Confetti_FX");
        for (int iA = 0; iA < FX_Firework_ary.Length; iA++)
            FX_Firework_ary[iA] = THelper.GetChild_Component<TFX_Object>(gameObject, string.Format("FX_Firework_{0}", iA));
        for (int iA = 0; iA < FX_UI_Press_ary.Length; iA++)
            FX_UI_Press_ary[iA] = THelper.GetChild_Component<TFX_Object>(gameObject, string.Format("FX_UI_Press ({0})", iA));
        for (int iA = 0; iA < FX_PickItem_ary.Length; iA++)
            FX_PickItem_ary[iA] = THelper.GetChild_Component<TFX_Object>(gameObject, string.Format("FX_PickItem ({0})", iA));
        for (int iA = 0; iA < FX_Fire_ary.Length; iA++)
            FX_Fire_ary[iA] = THelper.GetChild_Component<TFX_Object>(gameObject, string.Format("FX_Fire ({0})", iA));
        for (int iA = 0; iA < FX_AirExplode_ary.Length; iA++)
            FX_AirExplode_ary[iA] = THelper.GetChild_Component<TFX_Object>(gameObject, string.Format("FX_AirExplode ({0})", iA));
    }

    // Use this for initialization
    void Start()
    {
        Clear();
    }

    // Update is called once per frame
    void Update()
    {
        if (FFX_Timer_List.Count > 0)
        {
            TFX_Timer tItem;
            // Walks backwards so RemoveAt does not shift the entries still to be visited.
            for (int iA = FFX_Timer_List.Count - 1; iA >= 0; iA--)
            {
                tItem = FFX_Timer_List[iA];
                tItem.Delay_Time -= Time.deltaTime;

                // Clamping to zero lets the exact equality test below fire on the frame the delay
                // runs out. For a 0.5 s delay at about 0.016 s per frame, that is roughly the 32nd
                // frame.
                if (tItem.Delay_Time < 0f)
                    tItem.Delay_Time = 0f;
                if (tItem.Delay_Time == 0f)
                {
                    switch (tItem.Type)
                    {
                        case "PickItem":
                            Display_PickItem(tItem.Position);
                            break;
                        case "Fire_Work":
                            Display_Fire_Work_FX(tItem.Position);
                            break;
                    }
                    // The timer is removed even if the pool had no free slot, so a delayed effect
                    // is never retried.
                    FFX_Timer_List.RemoveAt(iA);
                }
            }
        }
    }


    /// <summary>
    /// Queued timers are left in place, so a delayed effect can still appear after Clear.
    /// </summary>
    public void Clear()
    {
        Confetti_FX.gameObject.SetActive(false);
        for (int iA = 0; iA < FX_Firework_ary.Length; iA++)
            FX_Firework_ary[iA].Hide();
        for (int iA = 0; iA < FX_UI_Press_ary.Length; iA++)
            FX_UI_Press_ary[iA].Hide();
        for (int iA = 0; iA < FX_PickItem_ary.Length; iA++)
            FX_PickItem_ary[iA].Hide();
        for (int iA = 0; iA < FX_AirExplode_ary.Length; iA++)
            FX_AirExplode_ary[iA].Hide();

        Clear_Fire();
    }

    public void Show()
    {
        Clear();
        gameObject.SetActive(true);
    }


    public void Display_Confetti_FX(bool _flag)
    {
        Confetti_FX.gameObject.SetActive(_flag);
    }

    // 폭꽃 

    public void Display_Fire_Work_FX(Vector3 _vec, float _delay)
    {
        // A zero or negative delay shows the effect at once instead of queueing it.
        if (_delay > 0f)
        {
            FFX_Timer_List.Add(new TFX_Timer() {Delay_Time = _delay, Position = _vec, Type = "Fire_Work" });
        }
        else
        {
            Display_Fire_Work_FX(_vec);
        }
    }
    public void Display_Fire_Work_FX(Vector3 _vec)
    {
        // Takes the first inactive firework and shows it for 5 seconds. With all ten active, the
        // request is lost.
        for (int iA = 0; iA < FX_Firework_ary.Length; iA++)
        {
            if (FX_Firework_ary[iA].gameObject.activeSelf == false)
            {
                FX_Firework_ary[iA].Show(_vec, 5f);
                break;
            }
        }
    }


    public void Display_UI_Press_FX(Vector3 _vec)
    {
        for (int iA = 0; iA < FX_UI_Press_ary.Length; iA++)
        {
            if (FX_UI_Press_ary[iA].gameObject.activeSelf == false)
            {
                FX_UI_Press_ary[iA].Show(_vec, 3f);
                break;
            }
        }
    }


    public void Display_PickItem(Vector3 _vec, float _delay)
    {
        if (_delay > 0f)
        {
            FFX_Timer_List.Add(new TFX_Timer() { Delay_Time = _delay, Position = _vec, Type = "PickItem" });
        }
        else
        {
            Display_PickItem(_vec);
        }
    }
    public void Display_PickItem(Vector3 _vec)
    {
        for (int iA = 0; iA < FX_PickItem_ary.Length; iA++)
        {
            if (FX_PickItem_ary[iA].gameObject.activeSelf == false)
            {
                FX_PickItem_ary[iA].Show(_vec, 1f);
                break;
            }
        }
    }


    /// <summary>
    /// Returns the fire effect so the caller can hide it later. Null means all ten were busy.
    /// </summary>
    public TFX_Object Display_Fire(Vector3 _vec)
    {
        TFX_Object tFX_Object = null;

        for (int iA = 0; iA < FX_Fire_ary.Length; iA++)
        {
            if (FX_Fire_ary[iA].gameObject.activeSelf == false)
            {
                tFX_Object = FX_Fire_ary[iA];
                // A zero duration makes TFX_Object skip its countdown, so this fire stays until
                // Hide, Clear_Fire or Clear.
                tFX_Object.Show(_vec, 0);
                break;
            }
        }

        return tFX_Object;
    }
    
    /// <summary>
    /// Shows an air explosion for 5 seconds and returns it, or returns null when the pool is full.
    /// </summary>
    public TFX_Object Display_AirExplode(Vector3 _vec)
    {
        TFX_Object tFX_Object = null;

        for (int iA = 0; iA < FX_AirExplode_ary.Length; iA++)
        {
            if (FX_AirExplode_ary[iA].gameObject.activeSelf == false)
            {
                tFX_Object = FX_AirExplode_ary[iA];
                tFX_Object.Show(_vec, 5f);
                break;
            }
        }

        return tFX_Object;
    }

    public void Clear_Fire()
    {
        for (int iA = 0; iA < FX_Fire_ary.Length; iA++)
            FX_Fire_ary[iA].Hide();
    }
}
