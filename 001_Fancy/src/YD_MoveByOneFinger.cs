/*
 * Moves a UI element by the drag delta, converted from screen pixels to canvas units. A drag is
 * ignored while isStop is set or while more than one finger is down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Fancy;

/// <summary>
/// 单指拖动移动物体
/// </summary>
public class YD_MoveByOneFinger : MonoBehaviour, IDragHandler {

	public bool isStop;

	RectTransform rectTransform;

	CanvasScaler canvasScaler;

	void Awake () {
		rectTransform = GetComponent<RectTransform> ();
		canvasScaler = GetComponentInParent<CanvasScaler> ();
	}

	public void OnDrag (PointerEventData eventData)
	{
		// With two fingers down, the rotate and scale scripts handle the gesture instead.
		if (isStop || Input.touchCount > 1) {
			return;
		}
		// 屏幕像素换算成UI坐标
		Vector2 delta = Utilities.ScreenPointToUIPoint (eventData.delta, canvasScaler) - Utilities.ScreenPointToUIPoint (Vector2.zero, canvasScaler);
		rectTransform.anchoredPosition += delta;
	}
}
