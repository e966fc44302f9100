using UnityEngine;
using System;

/// <summary>
/// A scene transition effect. It covers the screen, calls mid, uncovers it and calls finish.
/// </summary>
public abstract class TransitionFX : MonoBehaviour {
	public abstract void Init(Action mid, Action finish);

	public abstract void SetLoc(float x, float y);

	public abstract void StartFx();
}
