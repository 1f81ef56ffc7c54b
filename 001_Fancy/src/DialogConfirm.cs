/*
 * Instantiates the confirm prefab under a parent, sets its text and stores the callback. Sure runs
 * the callback and then destroys the dialog; Cancel only destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认框，确定时执行回调，任一按钮都关闭
/// </summary>
public class DialogConfirm : MonoBehaviour
{
    public Text _content_tx;

    private Action SureEvent;

    public static void Show(UnityEngine.Object prefab, Transform parent, string content, Action sure)
    {
        var item = Instantiate(prefab, parent, false) as GameObject;
        var comp = item.GetComponent<DialogConfirm>();
        comp._content_tx.text = content;
        comp.SureEvent = sure;
    }

    /// <summary>
    /// 确定
    /// </summary>
    public void Btn_Sure()
    {
        // The callback runs while the dialog still exists. QuitTip, for example, passes
        // Application.Quit here.
        SureEvent();
        Destroy(gameObject);
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void Btn_Cancel()
    {
        Destroy(gameObject);
    }
}
