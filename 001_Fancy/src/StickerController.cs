using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public delegate void StickerTouchDelegate (StickerController stc);

public delegate void StickerDeleteDelegate (StickerController stc);

/// <summary>
/// One placed sticker: its hints are visible only while it is selected, and touches and deletes go
/// to the delegates set by LuBanController.
/// </summary>
public class StickerController : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IDragHandler
{
	private bool _selected;

	public GameObject image;
	public GameObject[] hints;

	public Fancy.StickerScaleHandler scaleHandler;

	public StickerTouchDelegate touchDelegate;
	public StickerDeleteDelegate deleteDelegate;

	CanvasScaler canvasScaler;

	public bool selected {
		get { return _selected; }
		set { 
			_selected = value;
			// The hints, such as the close, flip and scale handles, show only while the sticker is
			// selected.
			HideHint (!_selected);
		}
	}

	// Use this for initialization
	void Start ()
	{
		canvasScaler = GetComponentInParent<CanvasScaler> ();
	}

	#region implemented abstract members of AbstractEventData

	public void OnCloseBtnClick ()
	{
		if (deleteDelegate != null) {
			deleteDelegate (this);
		}
	}

	public void OnReverseBtnClick ()
	{
		// Flips horizontally by negating the image's x scale; the root scale and rotation stay the
		// same.
		image.transform.localScale = new Vector3 (-image.transform.localScale.x, image.transform.localScale.y, image.transform.localScale.z);
	}

	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		if (touchDelegate != null) {
			touchDelegate (this);
		}
	}

	public void OnDrag (UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Screen pixels are turned into canvas units, as YD_MoveByOneFinger does.
		Shift (Fancy.Utilities.ScreenPointToUIPoint (eventData.delta, canvasScaler) - Fancy.Utilities.ScreenPointToUIPoint (Vector2.zero, canvasScaler));
	}

	#endregion

	/// <summary>
	/// Sets the sticker image.
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void SetStickerImage (Sprite sprite)
	{
		SetupTransformWithSprite (sprite);

		image.GetComponent<Image> ().sprite = sprite;
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public void Destroy ()
	{
		Destroy (gameObject);
	}


	/// <summary>
	/// Scale the specified delta.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public void Scale (float delta, int source = 0)
	{
		// Source 0 changes the uniform transform scale, clamped to 0.3..20. Sources 1 and 2 change
		// sizeDelta instead, clamped to 50..5000 and kept square.
		if (source == 0) {
            float value = delta + transform.localScale.x;

            if (value > 20.0f)
            {
                value = 20.0f;
            }

            if (value < 0.3f)
            {
                value = 0.3f;
            }

			transform.localScale = Vector3.one * value;
		} else if (source == 1) {
			RectTransform rt = transform as RectTransform;
			Vector2 sizeDelta = rt.sizeDelta + delta * Vector2.one;

            // Only x is tested, and both axes are then set to the limit; sizeDelta grows evenly,
            // so x and y stay equal.
            if (sizeDelta.x > 5000.0f)
            {
                sizeDelta.x = 5000;
                sizeDelta.y = 5000;
            }

            if (sizeDelta.x < 50.0f)
            {
                sizeDelta.x = 50;
                sizeDelta.y = 50;
            }

			rt.sizeDelta = sizeDelta;

			RectTransform imgtrans = image.transform as RectTransform;
			imgtrans.sizeDelta = sizeDelta;
		} else if (source == 2) {
			//let handler's operation's priority high

			RectTransform rt = transform as RectTransform;
			Vector2 sizeDelta = rt.sizeDelta + delta * Vector2.one;

			if (sizeDelta.x > 5000.0f) {
				sizeDelta.x = 5000;
				sizeDelta.y = 5000;
			}

			if (sizeDelta.x < 50.0f) {
				sizeDelta.x = 50;
				sizeDelta.y = 50;
			}

			rt.sizeDelta = sizeDelta;

			// The child image is resized together with the root so the hit area and the picture
			// match.
			RectTransform imgtrans = image.transform as RectTransform;
			imgtrans.sizeDelta = sizeDelta;
		}
	}

	/// <summary>
	/// Rotate the specified delta.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public void Rotate (float delta, int source = 0)
	{
		if (source == 0) {
			transform.localEulerAngles += new Vector3 (0, 0, delta);
		} else if (source == 1) {
			// A source-1 rotation is ignored while the scale handle is dragged, so two gestures do
			// not fight.
			if (!scaleHandler.isHandling) {
				transform.localEulerAngles += new Vector3 (0, 0, delta);
			}
		} else if (source == 2) {
			//let handler's operation's priority high
			transform.localEulerAngles += new Vector3 (0, 0, delta);
		}
	}

	/// <summary>
	/// Shift the specified delta.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public void Shift (Vector2 delta, int source = 0)
	{
		// Dragging moves the sticker only when the sticker panel is closed and the scale handle is
		// not in use.
		if (!scaleHandler.isHandling && LuBanController.instance.stickerSpritesPanelController.hide)
			((RectTransform)transform).anchoredPosition += delta;
	}

	/// <summary>
	/// Hides the hint.
	/// </summary>
	/// <param name="hide">If set to <c>true</c> hide.</param>
	void HideHint (bool hide)
	{
		foreach (GameObject g in hints) {
			g.SetActive (!hide);
		}
	}

	/// <summary>
	/// Fits the image to the sprite's aspect ratio, keeping the current longer side. For example, a
	/// 200x100 or 100x200 image with a 2:1 sprite becomes 200x100.
	/// </summary>
	void SetupTransformWithSprite (Sprite spr)
	{
		RectTransform rt = image.transform as RectTransform;
		float origin_x = Mathf.Max (rt.sizeDelta.x, rt.sizeDelta.y);
		if (spr.bounds.size.x > spr.bounds.size.y) {
			rt.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, origin_x);
			rt.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, origin_x * spr.bounds.size.y / spr.bounds.size.x);
		} else {
			rt.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, origin_x);
			rt.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, origin_x * spr.bounds.size.x / spr.bounds.size.y);
		}
	}
}
