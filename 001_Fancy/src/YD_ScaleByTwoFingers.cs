/*
 * Scales the object by the ratio of two-finger distances between frames. For example, going from
 * 200 to 220 multiplies the scale by 1.1.
 */
using UnityEngine;

/// <summary>
/// 双指张合缩放物体
/// </summary>
public class YD_ScaleByTwoFingers : MonoBehaviour {

	float lastDistance;

	void Update () {
		if (Input.touchCount == 2) {
			float distance = Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position);
			// A zero marks the first two-finger frame, which only records the distance.
			if (lastDistance > 0) {
				transform.localScale = transform.localScale * (distance / lastDistance);
			}
			lastDistance = distance;
		} else {
			lastDistance = 0;
		}
	}
}
