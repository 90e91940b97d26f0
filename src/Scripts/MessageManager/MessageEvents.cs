/*
 * Defines a MonoBehaviour whose only member is a string constant whose value matches its own name.
 */
using UnityEngine;

public class MessageEvents : MonoBehaviour
{
    /// <summary>
    /// 刷新UI界面
    /// </summary>
    public const string UI_Refresh = "UI_Refresh";
}
