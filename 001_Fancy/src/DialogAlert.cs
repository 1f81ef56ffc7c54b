/*
 * Shows an alert with a title and content. The dialog is either an object that already exists,
 * moved under a given parent, or a new instance from a prefab placed under the first Canvas found.
 * The close button destroys the whole dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框，点击按钮关闭
/// </summary>
public class DialogAlert : MonoBehaviour
{
    public Text _title_tx;
    public Text _content_tx;

    /// <summary>
    /// 把已创建的提示框放到parent下显示
    /// </summary>
    public static void Show(Object dialogInstance, Transform parent, string title, string content)
    {
        // dialogInstance must be a GameObject that carries a DialogAlert.
        var go = dialogInstance as GameObject;
        // Passing false keeps the dialog's local layout rather than its world position.
        go.transform.SetParent(parent, false);
        var comp = go.GetComponent<DialogAlert>();
        comp._title_tx.text = title;
        comp._content_tx.text = content;
    }

    public static void Show(Object dialogInstance, Transform parent, string content)
    {
        Show(dialogInstance, parent, "提示", content);
    }

    /// <summary>
    /// 用预制体创建提示框，放在第一个Canvas下
    /// </summary>
    public static void Show(GameObject prefab, string title, string content)
    {
        // FindObjectOfType returns the first active Canvas found, with no guaranteed order among
        // several.
        Show(Instantiate(prefab), FindObjectOfType<Canvas>().transform, title, content);
    }

    public void Btn_Close()
    {
        Destroy(gameObject);
    }
}
