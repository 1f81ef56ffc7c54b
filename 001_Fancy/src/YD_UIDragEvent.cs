/*
 * Handles click and drag on the head image, with _hasHead choosing the behaviour. Without a head,
 * a click fires clickEvent and drags do nothing. With a head, clicks do nothing; a drag start
 * fires newHeadEvent once if isNewHead is set, then beginDragEvent, and a drag end fires
 * endDragEvent. SetChange turns the three gesture scripts on this object on or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 头像的点击和拖拽事件，并控制头像的手势开关
/// </summary>
public class YD_UIDragEvent : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler {

	public Action beginDragEvent;
	public Action endDragEvent;
	public Action clickEvent;
	public Action newHeadEvent;

	/// <summary>
	/// It is cleared by the first drag start after being set, so newHeadEvent fires only once per
	/// new head.
	/// </summary>
	internal bool isNewHead;

	/// <summary>
	/// 是否有头像
	/// </summary>
	bool _hasHead;

	public void SetHeadEventTrue ()
	{
		_hasHead = true;
	}

	public void SetHeadEventFalse ()
	{
		_hasHead = false;
	}

	/// <summary>
	/// 停止头像的移动、旋转、缩放
	/// </summary>
	public void SetStopChange ()
	{
		SetChange (false);
	}

	/// <summary>
	/// 恢复头像的移动、旋转、缩放
	/// </summary>
	public void SetStartChange ()
	{
		SetChange (true);
	}

	void SetChange (bool enable)
	{
		// All three gesture components must be on this object. When disabled, they get no Update
		// and no event-system drag calls.
		GetComponent<YD_MoveByOneFinger> ().enabled = enable;
		GetComponent<YD_RotByTwoFinger> ().enabled = enable;
		GetComponent<YD_ScaleByTwoFingers> ().enabled = enable;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// 没有头像时点击去拍照
		if (!_hasHead) {
			if (clickEvent != null)
				clickEvent ();
		}
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		if (!_hasHead) {
			return;
		}
		// The new-head event fires before beginDragEvent on that same drag.
		if (isNewHead) {
			isNewHead = false;
			if (newHeadEvent != null)
				newHeadEvent ();
		}
		if (beginDragEvent != null)
			beginDragEvent ();
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (!_hasHead) {
			return;
		}
		if (endDragEvent != null)
			endDragEvent ();
	}
}
