/*
 * Tells a tap from a drag on this element: each press clears the drag flag, any drag event sets
 * it, and on release onPointerUp is invoked only when no drag happened since the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class JokeBigPicEvent : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler {

	bool _isDrag;

	Transform _child;

	public Action onPointerUp;

	// Use this for initialization
	void Start () {
		_child = transform.GetChild (0);
	}

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		_isDrag = false;
	}



	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		
		if (!_isDrag) {
			if(onPointerUp != null)
				onPointerUp ();
		}
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		_isDrag = true;
	}
	#endregion

}
