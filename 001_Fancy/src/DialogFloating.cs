/*
 * A floating tip that counts down 1.5 seconds of scaled game time in Update and then destroys its
 * own object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 浮动提示，1.5秒后自动消失
/// </summary>
public class DialogFloating : MonoBehaviour
{
    public Text _content_tx;

    /// <summary>
    /// The countdown is per instance, and it starts when the object is created.
    /// </summary>
    private float _time = 1.5f;

    public static void Show(Object prefab, Transform parent, string content)
    {
        var item = Instantiate(prefab, parent, false) as GameObject;
        var comp = item.GetComponent<DialogFloating>();
        comp._content_tx.text = content;
    }

    void Update()
    {
        _time -= Time.deltaTime;
        if (_time <= 0)
            Destroy(gameObject);
    }
}
