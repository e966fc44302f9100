using UnityEngine;
using System;

/// <summary>
/// One colour scheme: the background gradient's top and bottom, and the sprites' tint.
/// </summary>
[Serializable]
public class ColorTriplet {
	public Color TopColor;
	public Color BottomColor;
	public Color SpriteColor;
}
