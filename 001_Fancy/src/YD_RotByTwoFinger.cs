/*
 * Each frame with exactly two touches, it measures the angle of the line from the first touch to
 * the second. It then rotates the object about z by the change in that angle since the previous
 * frame.
 */
using UnityEngine;

/// <summary>
/// 双指转动旋转物体
/// </summary>
public class YD_RotByTwoFinger : MonoBehaviour {

	float lastAngle;

	bool isRotating;

	void Update () {
		if (Input.touchCount == 2) {
			Vector2 v = Input.GetTouch (1).position - Input.GetTouch (0).position;
			// Atan2 gives radians in -π..π, so the angle is in -180..180 degrees.
			float angle = Mathf.Atan2 (v.y, v.x) * 180.0f / 3.1415926f;
			if (isRotating) {
				float delta = angle - lastAngle;
				// 跨过±180度时取较小的转角
				if (delta > 180) {
					delta -= 360;
				} else if (delta < -180) {
					delta += 360;
				}
				transform.Rotate (0, 0, delta, Space.Self);
			}
			lastAngle = angle;
			// The first two-finger frame only records the angle and does not rotate.
			isRotating = true;
		} else {
			isRotating = false;
		}
	}
}
