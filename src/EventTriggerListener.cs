using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a pointer going down or up on a UI object to delegates that take that object, so a script
/// can react to a button being held rather than clicked.
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onDown;
	public VoidDelegate onUp;

	/// <summary>
	/// The listener on the object, added the first time it is asked for.
	/// </summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null) listener = go.AddComponent<EventTriggerListener>();
		return listener;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null) onDown(gameObject);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (onUp != null) onUp(gameObject);
	}
}
