using UnityEngine;

/// <summary>
/// 退出确认
/// </summary>
public static class QuitTip
{
    /// <summary>
    /// Opens the confirm dialog from Resources under the first Canvas; confirming calls
    /// Application.Quit.
    /// </summary>
    public static void Show()
    {
        DialogConfirm.Show(Resources.Load(Configuration.DialogConfirm), Object.FindObjectOfType<Canvas>().transform, "确定要退出游戏吗？", Application.Quit);
    }
}
