/*
 * Turns a one-finger drag on a sticker's handle into combined scaling and rotation of the selected
 * sticker. OnPointerDown records the touch's distance and angle from the parent sticker's anchored
 * position, in canvas units. Each OnDrag compares the new distance and angle with the stored ones
 * and passes the differences to the selected sticker's Scale and Rotate with source 2. isHandling
 * stays true from pointer down until Update sees no touches, and StickerController reads it to
 * hold the sticker in place meanwhile.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fancy
{
	public class StickerScaleHandler : MonoBehaviour,
                                        IPointerDownHandler,
	                                    IDragHandler
	{
		#region Memeber Variables

		RectTransform parent;

		float lastMagnitude;

		float lastRadian;

		UnityEngine.UI.CanvasScaler canvasScaler;

		bool _isHandling;

		#endregion

		public bool isHandling {
			get {
				return _isHandling;
			}
		}

		#region Unity methods

		// Use this for initialization
		void Start ()
		{
			parent = this.transform.parent as RectTransform;
			canvasScaler = GameObject.FindObjectOfType<UnityEngine.UI.CanvasScaler> ();
		}

		// Update is called once per frame
		void Update ()
		{
			ResetHandlingFlagWhenNeeded ();
		}

		#endregion

		#region IPointerDownHandler implementation

		public void OnPointerDown (PointerEventData eventData)
		{
			_isHandling = true;

			Vector2 positionInUIPoints = Utilities.ScreenPointToUIPoint (eventData.position, canvasScaler);
			lastMagnitude = Vector2.Distance (parent.anchoredPosition, positionInUIPoints);
			lastRadian = Mathf.Atan2 (positionInUIPoints.y - parent.anchoredPosition.y, positionInUIPoints.x - parent.anchoredPosition.x);
		}

		#endregion

		#region IDragHandler implementation

		public void OnDrag (PointerEventData eventData)
		{
			if (eventData.clickCount == 1) {
				Vector2 positionInUIPoints = Utilities.ScreenPointToUIPoint (eventData.position, canvasScaler);
				
				float magnitude = Vector2.Distance (parent.anchoredPosition, positionInUIPoints);
				float magnitudeDelta = magnitude - lastMagnitude;
				lastMagnitude = magnitude;
				Scale (magnitudeDelta);
				
				float radian = Mathf.Atan2 (positionInUIPoints.y - parent.anchoredPosition.y, positionInUIPoints.x - parent.anchoredPosition.x);
				float radianDelta = radian - lastRadian;
				lastRadian = radian;
				// Radians become degrees: a change of 0.1 rotates by about 5.73 degrees.
				Rotate (radianDelta * 180.0f / 3.1415926f);
			}
		}

		#endregion

		#region private methods

		void Scale (float delta)
		{
			// The distance change is scaled by screen width: 10 units on a 1080-pixel-wide screen
			// adds about 9.26 to the sticker's size.
			float d = delta * 1000.0f / Screen.width;
			LuBanController.instance.stickersContainer.selectedSticker.Scale (d, 2);
		}

		void Rotate (float delta)
		{
			LuBanController.instance.stickersContainer.selectedSticker.Rotate (delta, 2);
		}

		void ResetHandlingFlagWhenNeeded ()
		{
			if (isHandling && Input.touchCount == 0)
				this._isHandling = false;
		}

		#endregion
	}
}
