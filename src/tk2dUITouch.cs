/*
 * Value type holding a copy of one touch's phase, finger id, position, movement and time since the
 * last change. It is filled either from a Unity Touch or from separate values, and its properties
 * are set only by the constructors. ToString joins the fields with commas in that order.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public const int MOUSE_POINTER_FINGER_ID = 9999;

	public TouchPhase phase {get; private set;}
	public int fingerId {get; private set;}
	public Vector2 position {get; private set;}
	public Vector2 deltaPosition {get; private set;}
	public float deltaTime {get; private set;}

	public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;		
	}

	public tk2dUITouch(Touch touch)
	{
		this.phase = touch.phase;
		this.fingerId = touch.fingerId;
		this.position = touch.position;
		this.deltaPosition = touch.deltaPosition;
		this.deltaTime = touch.deltaTime;		
	}

	public override string ToString()
	{
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;		
	}
}
