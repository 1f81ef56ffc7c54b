/*
 * Popup for sharing a created hero. Show instantiates its Resources prefab under the given parent
 * and stores the two caller callbacks; each button runs at most one callback, then destroys the
 * dialog.
 */
using UnityEngine;
using System;

/// <summary>
/// 创建武将分享弹出框
/// </summary>
public class DialogHeroEdit : MonoBehaviour
{

    private Action SaveOutEvent;
    private Action OutEvent;

    // 唯一实例
    private static DialogHeroEdit self;

    void Awake()
    {
        self = this;
    }

    public static void Show(Transform parent,Action saveOutEvent,Action outEvent)
    {
        // Show needs a prefab at this Resources path carrying a DialogHeroEdit component,
        // otherwise the next two lines throw.
        var item = Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogHeroEdit") as GameObject, parent, false);
        var comp = item.GetComponent<DialogHeroEdit>();
        comp.SetContent(saveOutEvent, outEvent);
    }

    void SetContent(Action saveOutEvent, Action outEvent)
    {
        SaveOutEvent = saveOutEvent;
        OutEvent = outEvent;
    }

    /// <summary>
    /// 关闭当前窗口
    /// </summary>
    public void Btn_Clance()
    {
        DeleThis();
    }

    /// <summary>
    /// 立即发布卡
    /// </summary>
    public void Btn_Out()
    {
        // A null callback is skipped, and the dialog still closes.
        OutEvent?.Invoke();
        DeleThis();
    }

    /// <summary>
    /// 保存在我的创作
    /// </summary>
    public void Btn_SaveOut()
    {
        SaveOutEvent?.Invoke();
        DeleThis();
    }

    void DeleThis()
    {
        Destroy(gameObject);
    }

}
