using UnityEngine;
using System;

/// <summary>
/// A circle round a point closes over the screen and opens again, in real time so that a paused or
/// slowed game doesn't slow it.
/// </summary>
public class FxCircle : TransitionFX {
	public float duration = .4f;	// seconds each way
	public float maxRadius = 2f;
	public float radius;

	private Action onMid;
	private Action onFinish;
	private bool isClosing;
	private bool isOpening;
	private float elapsed;
	private float lastTime;

	public override void Init(Action mid, Action finish){
		onMid = mid;
		onFinish = finish;
	}

	public override void SetLoc(float x, float y){
		transform.position = new Vector3(x, y, transform.position.z);
	}

	public override void StartFx(){
		isClosing = true;
		isOpening = false;
		elapsed = 0;
		radius = maxRadius;
		lastTime = Time.realtimeSinceStartup;
	}

	void Update(){
		if(!isClosing && !isOpening){
			return;
		}

		elapsed += Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		float t = Mathf.Clamp01(elapsed / duration);
		radius = maxRadius * (isClosing ? 1 - t : t);
		if(t < 1){
			return;
		}

		elapsed = 0;
		if(isClosing){
			isClosing = false;
			isOpening = true;
			onMid();
		} else {
			isOpening = false;
			onFinish();
		}
	}
}
