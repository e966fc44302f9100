/*
 * Keeps the bird's orbit state. Each UpdateMotion call advances the angle by speed, turns the path
 * transform, and eases speed toward a target. While touching, the target moves by accel within
 * ±MaxSpeedMult times base speed. Otherwise the target is the base speed times diveSpeedMult in
 * the current direction, and the bird sprite slerps to face its heading.
 */
using UnityEngine;

public class BirdMotion : MonoBehaviour 
{
	private const float BottomAngle = 90;
	private const float TopAngle = 270;
	
	public float angle;
	public float accel;
	public float speed;
	public float baseSpeed;
	public float tgtSpeed;
	public float oldDirection;
	public float diveSpeedMult;
	
	public void Reset(BirdParams defaults)
	{
		speed = defaults.DefaultBaseSpeed;
		tgtSpeed = defaults.DefaultBaseSpeed;
		baseSpeed = defaults.DefaultBaseSpeed;
		
		// Random.Range on ints gives 1..99, so 49 of 99 outcomes start the bird going the other
		// way.
		if (Random.Range(1, 100) > 50)
		{
			speed = - speed;
			tgtSpeed = speed;
			baseSpeed = speed;
		}
		
		angle = transform.rotation.eulerAngles.z;
		diveSpeedMult = 1;
		accel = 0;
		oldDirection = speed;
	}
	
	public void UpdateMotion(BirdParams defaults, bool isTouch, Transform path, Transform birdTransform)
	{
		angle += speed*Time.smoothDeltaTime;
		
		// Wraps once per call, e.g. 365 becomes 5.
		if (angle > 360)
		{
			angle -= 360;
		}
		else if (angle < 0)
		{
			angle += 360;
		}
			
		path.rotation = Quaternion.Euler(0, 0, angle);
		
		//applying motion parameters
			
		baseSpeed = defaults.DefaultBaseSpeed; 
			
		if (isTouch)
		{
			tgtSpeed = Mathf.Clamp(tgtSpeed + accel*Time.smoothDeltaTime, - defaults.MaxSpeedMult*baseSpeed, defaults.MaxSpeedMult*baseSpeed);
		}
		else
		{
			tgtSpeed = baseSpeed*diveSpeedMult*(speed > 0 ? 1 : -1);
		}
			
		// The inertia values are per-frame lerp fractions and are not scaled by time.
		speed = Mathf.Lerp(speed, tgtSpeed, isTouch ? defaults.TouchInertia : defaults.NoTouchInertia);
		float dir = speed > 0 ? 180 : 0;
		birdTransform.localRotation = Quaternion.Slerp(birdTransform.localRotation, 
		                                               Quaternion.Euler(dir, 0, 0), defaults.TurnSpeed*Time.smoothDeltaTime);
	}
	
	
	public void Accelerate(float mult)
	{
		// Accel points along the current direction, so the target speed grows; Decelerate points
		// it against the direction.
		accel = speed < 0 ? -1 : +1;
		accel = accel*baseSpeed*mult;
	}
	
	public void Decelerate(float mult)
	{
		accel = speed > 0 ? -1 : +1;
		accel = accel*baseSpeed*mult;
	}
	
	public bool IsInDiveZone()
	{
		// True when moving positive with the angle between 90 and 270, or moving negative with the
		// angle outside that range.
		return (speed > 0 && angle > BottomAngle && angle < TopAngle || speed < 0 && (angle < BottomAngle || angle > TopAngle));
	}

}
