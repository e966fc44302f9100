using System;

/// <summary>
/// The bird's flight settings, set in the Inspector. Speeds are in degrees per second around the
/// circle.
/// </summary>
[Serializable]
public class BirdParams {
	public float DefaultBaseSpeed;
	public float MaxSpeedMult;
	public float AccelFactor;
	public float DiveToFlyMult;
	public float TouchInertia;
	public float NoTouchInertia;
	public float TurnSpeed;
	// Turns angular speed into the tangent velocity that droppings inherit.
	public float TangentToSpeed;
}
