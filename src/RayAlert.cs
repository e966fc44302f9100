/*
 * Holds normal and alert colours plus lerp settings for a ray; Start zeroes alertLevel and
 * currLerp and sets incLerp, and UpdateAlert has an empty body.
 */
using UnityEngine;

public class RayAlert : MonoBehaviour {

    public Color normalColor;
    public Color alertColor;

    public float alertLevel;

    public Color myColor;
    
    public float currLerp;
    public float incLerp;

    int cnt = 1;

    Material myMaterial;

    void Awake() {
        print("Ray awakes!");
    }

    void Start() {
        alertLevel = 0;
        currLerp = 0;
        incLerp = 2f;

        cnt++;
    }

    public void UpdateAlert() { }
}
