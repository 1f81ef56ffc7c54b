/*
 * Watches a ScrollRect on the same object while it is dragged. Each drag frame checks whether the
 * content is pulled past the top or bottom by more than _threshold and fires the matching
 * callback. At drag end it fires the top callback, the bottom callback, or DragEnd, and then
 * EndDragEvent in every case. Every callback is optional.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 列表拖过顶部或底部时的事件，与ScrollRect在同一物体上
/// </summary>
public class UI_ScrollChangeEvent : MonoBehaviour, IDragHandler, IEndDragHandler {

	/// <summary>
	/// The threshold is in the content's anchored-position units.
	/// </summary>
	public float _threshold = 150;

	public Action DownDragOver;
	public Action UpDragOver;
	public Action DownDragEnd;
	public Action UpDragEnd;
	public Action DragEnd;
	public Action OnDragEvent;
	public Action EndDragEvent;

	ScrollRect _scroll;
	RectTransform _view;

	void Awake () {
		_scroll = GetComponent<ScrollRect> ();
		_view = GetComponent<RectTransform> ();
	}

	public void OnDrag (PointerEventData eventData)
	{
		// Top is checked first, so at most one of the two edge callbacks fires per call.
		if (IsOverTop ()) {
			if (DownDragOver != null)
				DownDragOver ();
		} else if (IsOverBottom ()) {
			if (UpDragOver != null)
				UpDragOver ();
		}
		if (OnDragEvent != null)
			OnDragEvent ();
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (IsOverTop ()) {
			if (DownDragEnd != null)
				DownDragEnd ();
		} else if (IsOverBottom ()) {
			if (UpDragEnd != null)
				UpDragEnd ();
		} else {
			if (DragEnd != null)
				DragEnd ();
		}
		if (EndDragEvent != null)
			EndDragEvent ();
	}

	/// <summary>
	/// 下拉超过顶部
	/// </summary>
	bool IsOverTop ()
	{
		// A y below -150 means the content has been pulled down more than 150 past its start; for
		// example, y = -200 counts as over the top.
		return _scroll.content.anchoredPosition.y < -_threshold;
	}

	/// <summary>
	/// 上拉超过底部
	/// </summary>
	bool IsOverBottom ()
	{
		// For content 1000 tall in a view 800 tall, max is 200, so y > 350 is over the bottom.
		// When the content is shorter than the view, max is clamped to 0.
		float max = _scroll.content.sizeDelta.y - _view.sizeDelta.y;
		if (max < 0) {
			max = 0;
		}
		return _scroll.content.anchoredPosition.y > max + _threshold;
	}
}
