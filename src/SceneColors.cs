/*
 * Colours the scene: each frame blends base top, bottom and sprite colours toward the alert
 * palette by a pulsing amount and writes them to shader properties. The base colours start from a
 * palette entry chosen by the hour and drift to a new entry after TransitionToScheme.
 */
using UnityEngine;
using System;

public class SceneColors : MonoBehaviour {
	private const float MIN_LERP = .5f;

	public Material sceneMaterial;

	public Renderer spriteRenderer;
	private Material spriteMaterial;

	public ColorTriplet alertPalette;
	public ColorTriplet[] palette;
	private Color envColorTop;
	private Color envColorBottom;
	private Color spriteColor;

	private Color targetColorTop;
	private Color targetColorBottom;
	private Color targetColorSprite;


	private Color topColor;
	private Color bottomColor;

	private int currTripletIndex;
	public int defaultIndex;

	public float alertLevel;
	private float currAlertLerp;
	private float incAlertLerp = 2f;

	private float currTransitionLerp = 2f;
	private float incTransitionLerp = 0.015f;

	void Awake(){
		spriteMaterial = spriteRenderer.sharedMaterial;

		int currentHour = DateTime.Now.Hour;

		if(defaultIndex > 0){
			currentHour = defaultIndex;
		}

		// Hour 18 with four palette entries gives floor(0.75 × 4) = 3; a positive defaultIndex
		// replaces the hour, not the index.
		int index = Mathf.FloorToInt((float)currentHour/24 * palette.Length);		// round down

		SetScheme(index);
	}
	
	// Update is called once per frame
	void Update () {
		LerpTransition();
		LerpAlert();

		sceneMaterial.SetColor("_TopColor", Color.Lerp(envColorTop, alertPalette.TopColor, currAlertLerp));
		sceneMaterial.SetColor("_BottomColor", Color.Lerp(envColorBottom, alertPalette.BottomColor, currAlertLerp));

		spriteMaterial.SetColor("_Color", Color.Lerp(spriteColor, alertPalette.SpriteColor, currAlertLerp));
	}

	private void LerpTransition(){
		if(currTransitionLerp > 1.0f){		// scheme has yet to change
			return;
		}

		// Each step lerps from the already-moved colour by a growing t, so colours near the target
		// quickly, while t needs about 67 seconds of scaled time (1 / 0.015) to pass 1.
		currTransitionLerp += incTransitionLerp * Time.deltaTime;
		envColorTop = Color.Lerp(envColorTop, targetColorTop, currTransitionLerp);
		envColorBottom = Color.Lerp(envColorBottom, targetColorBottom, currTransitionLerp);
		spriteColor = Color.Lerp(spriteColor, targetColorSprite, currTransitionLerp);
	}

	private void LerpAlert(){
		// Above 0.33 the blend enters at MIN_LERP on the first frame, whichever way incAlertLerp
		// points, then bounces between 0.5 and 1 at 2 per second; otherwise the alert tint is
		// removed.
		if(alertLevel > .33f){
			currAlertLerp += incAlertLerp * Time.deltaTime;
			if(currAlertLerp > 1.0f){
				currAlertLerp = 1.0f;
				incAlertLerp = -incAlertLerp;
			} else if(currAlertLerp < MIN_LERP){
				currAlertLerp = MIN_LERP;
				incAlertLerp = -incAlertLerp;
			}
		} else {
			currAlertLerp = 0.0f;
		}
	}

	public void SetScheme(int index = 1){
		currTripletIndex = index;

		envColorTop = palette[index].TopColor;
		envColorBottom = palette[index].BottomColor;
		spriteColor = palette[index].SpriteColor;

		topColor = envColorTop;
		bottomColor = envColorBottom;
	}

	public void TransitionToScheme(int index = -1){		// -1 means next
		if(index == -1){
			// -1 advances to the next entry, wrapping to 0 past the end; a request for the current
			// index is ignored.
			index = currTripletIndex + 1;
			if(index >= palette.Length){
				index = 0;
			}
		}

		if(index != currTripletIndex){
			currTripletIndex = index;

			targetColorTop = palette[index].TopColor;
			targetColorBottom = palette[index].BottomColor;
			targetColorSprite = palette[index].SpriteColor;
			currTransitionLerp = 0.0f;
		}
	}
}
