/*
 * Each frame, clamps a dragged RectTransform's anchored position so an element smaller than the
 * screen stays fully on it and a larger one keeps covering it, then sets YD_MoveByOneFinger.isStop
 * by whether the element is scaled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UILimitPos : MonoBehaviour {

	private RectTransform rectTransform;

	private bool isdrag;

	float screenH;
	float screenW;
	float screenHalfH;
	float screenHalfW;

	Vector2 newVector2;

	YD_MoveByOneFinger ydMoveByOneFinger;

	void Awake()
	{
		ydMoveByOneFinger = GetComponent<YD_MoveByOneFinger> ();
	}

	// Use this for initialization
	void Start () {
		rectTransform = GetComponent<RectTransform> ();

		// Screen size in a reference space 1080 units wide, with height following the screen's
		// aspect, so a 1080x1920 screen gives screenH 1920 and screenHalfH 960.
		screenH = 1080 * ((float)Screen.height / (float)Screen.width);
		screenW = 1080;
		screenHalfH = screenH / 2;
		screenHalfW = screenW / 2;
	}

	// Update is called once per frame
	void Update () {

		// 拖拽X Y轴过界问题
		if (rectTransform) {

			newVector2 = rectTransform.anchoredPosition;
			// 上下
			float h = (rectTransform.sizeDelta.y * transform.localScale.y) / 2;
			// When half the scaled height h reaches half the screen, y is held in [halfH-h,
			// h-halfH] so no gap shows; with halfH 960, h 1200 keeps y in [-240, 240], while h 500
			// takes the else branch and keeps y in [-460, 460].
			if(h >= screenHalfH)
			{
				if (newVector2.y >= 0) {
					if (newVector2.y >= -screenHalfH+h) {
						newVector2 = new Vector2 (newVector2.x, -screenHalfH+h);
					} else {
					}
				} else {
					if (newVector2.y < screenHalfH-h) {
						newVector2 = new Vector2 (newVector2.x, screenHalfH-h);
					} else {

					}
				}
			}else
			{
				if (newVector2.y >= screenHalfH-h) {
					newVector2 = new Vector2 (newVector2.x, screenHalfH-h);
				}else{
					
				}

				if (newVector2.y < -screenHalfH+h) {
					newVector2 = new Vector2 (newVector2.x, -screenHalfH+h);
				} else {
					
				}
			}



			// The horizontal axis follows the same rule, using half the scaled width against the
			// 540-unit half width.
			float w = (rectTransform.sizeDelta.x * transform.localScale.x) / 2;
			if(w >= screenHalfW)
			{
				if (newVector2.x >= 0) {
					if (newVector2.x >= -screenHalfW+w) {
						newVector2 = new Vector2 (-screenHalfW+w, newVector2.y);
					} else {
					}
				} else {
					if (newVector2.x < screenHalfW-w) {
						newVector2 = new Vector2 (screenHalfW-w, newVector2.y);
					} else {

					}
				}
			}else
			{
				if (newVector2.x >= screenHalfW-w) {
					newVector2 = new Vector2 (screenHalfW-w, newVector2.y);
				}else{

				}

				if (newVector2.x < -screenHalfW+w) {
					newVector2 = new Vector2 (-screenHalfW+w, newVector2.y);
				} else {

				}
			}

			rectTransform.anchoredPosition = newVector2;

		}


		// Runs even without a RectTransform, and needs a YD_MoveByOneFinger on this object,
		// fetched in Awake.
		if (transform.localScale != Vector3.one) {
			ydMoveByOneFinger.isStop = false;
		} else {
			ydMoveByOneFinger.isStop = true;
		}		
	}
}
