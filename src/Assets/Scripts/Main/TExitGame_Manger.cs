using UnityEngine;

/// <summary>
/// Exit Game 管理児
/// </summary>
public class TExitGame_Manger : MonoBehaviour
{
    private void Start()
    {
        THelper.Exit();
    }

    private void Update()
    {
    }
}
