// Stands in for Unity's UI components (UnityEngine.UI). Nothing is drawn; the player's show prints what would be.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI;

public class CanvasScaler : MonoBehaviour
{
    public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    public float matchWidthOrHeight { get; set; }
}

public class Graphic : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public RectTransform rectTransform => transform as RectTransform;
    public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }

    public void SetNativeSize()
    {
        if (sprite)
            rectTransform.sizeDelta = sprite.rect.size;
    }
}

public class Text : Graphic
{
    private string _text = "";

    /// <summary>Null is kept as an empty text, as in Unity.</summary>
    public string text { get { return _text; } set { _text = value ?? ""; } }
}

public class InputField : MonoBehaviour
{
    private string _text = "";

    public string text { get { return _text; } set { _text = value ?? ""; } }
}

/// <summary>Takes the press, so a tap on it does not reach the handlers above it.</summary>
public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}

public class Button : Selectable, IPointerClickHandler
{
    public class ButtonClickedEvent : UnityEvent
    {
    }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
}

/// <summary>Moves its content while dragged; once let go the content goes back within its bounds.</summary>
public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private bool dragging;

    public RectTransform content { get; set; }

    public void OnBeginDrag(PointerEventData eventData) => dragging = true;
    public void OnEndDrag(PointerEventData eventData) => dragging = false;

    public void OnDrag(PointerEventData eventData)
    {
        if (content)
            content.anchoredPosition += eventData.delta / Canvas.ScaleOf(this);
    }

    private void LateUpdate()
    {
        if (dragging || !content)
            return;
        Vector2 p = content.anchoredPosition, room = content.sizeDelta - ((RectTransform)transform).sizeDelta;
        var to = new Vector2(Mathf.Clamp(p.x, -Mathf.Max(0, room.x), 0), Mathf.Clamp(p.y, 0, Mathf.Max(0, room.y)));
        if (to != p)
            content.anchoredPosition = to;
    }
}

public class GridLayoutGroup : MonoBehaviour
{
}
