using UnityEngine;

/// <summary>
/// Makes a target width or height visible. It sets orthographicSize on orthographic cameras and
/// moves perspective cameras along z.
/// </summary>
public class CameraFitter : MonoBehaviour {
        
    // constructor params
    public float	targetViewWidth ;
    public float	targetViewHeight;
    
    // fit to either the height or the width ( not both )
    public bool 	autoFit;                            // auto fit to width or height?
    public bool	    fitHeight;                          // the determined direction to fit to (default is width)

    /////////////////////////////////////////////
    // init

    void Awake () {

        if ( autoFit) {

            // Aspect is width over height. A 9:16 portrait screen (0.5625) fits the width, and 3:4
            // (0.75) fits the height.
            fitHeight = camera.aspect > 0.7f;

            if ( fitHeight ) {
               
                FitHeight( targetViewHeight );
            } else {
                FitWidth(targetViewWidth);
            }

        }
    }

    /////////////////////////////////////////////
    // funcs

    public void FitWidth ( float w = 0) {

        // if it's orthographic
        if ( camera.orthographic ) {
            // The orthographic branch ignores w and uses targetViewWidth and targetViewHeight.
            FitOrthoWidth ();
        }

        // if it's not
        else {
            FitPerspectiveWidth (w);
        }

    }

    public void FitHeight ( float h = 0) {

        // if it's orthographic
        if (camera.orthographic) {

            // simply set size to "target half height"
            camera.orthographicSize = 0.5f * h;

        } else {
            FitPerspectiveHeight (h);
        }
    }

    public float GetVisibleWidth () {
        return camera.aspect * GetVisibleHeight();
    }

    public float GetVisibleHeight () {

        // see: http://answers.unity3d.com/questions/443894/unity-orthographiccamera-and-fieldofview.html
        return -2 * transform.position.z * Mathf.Tan (0.5f * camera.fieldOfView * Mathf.Deg2Rad);
    }

    public void PerspectiveFitRect( Rect rect ) {

        float rectAspect = rect.width / rect.height;
        float newFocalLength;

        // depending on if the target is wider than it is taller
        if (rectAspect > camera.aspect) {

            // fit based on width
            newFocalLength = GetFocalLengthForWidth(rect.width);

        }
        else {

            // fit based on height
            newFocalLength = GetFocalLengthForHeight(rect.height);

        }

        // The helpers return a negative z, so the camera lands in front of the rect's plane.
        transform.position = new Vector3(rect.center.x, rect.center.y, newFocalLength);

    }

    /////////////////////////////////////////////
    // helpers

    private float GetFocalLengthForWidth( float w = 0) {

        // Zero means use targetViewWidth.
        if ( w == 0 ) {
            w = targetViewWidth;
        }

        float frustumHeight = w / camera.aspect;
        // w 10 at aspect 0.5 needs height 20, which with a 60° FOV puts the camera at z ≈ -17.32.
        return (-0.5f * frustumHeight / Mathf.Tan(0.5f * camera.fieldOfView * Mathf.Deg2Rad));


    }

    private float GetFocalLengthForHeight(float h = 0)
    {

        if (h == 0)
        {
            h = targetViewHeight;
        }

        return (-0.5f * h / Mathf.Tan(0.5f * camera.fieldOfView * Mathf.Deg2Rad));


    }



    private void FitOrthoWidth() {

        float targetAspect = targetViewWidth / targetViewHeight;
        float aspect = camera.aspect / targetAspect;

        // For a 10×20 target (aspect 0.5) on a 0.5625 screen, size ≈ 8.89, which shows exactly 10
        // units of width.
        camera.orthographicSize = 0.5f * targetViewHeight / aspect;

    }

    private void FitPerspectiveWidth( float width = 0 ) {

        var focalLength = GetFocalLengthForWidth( width );
        transform.position = new Vector3(transform.position.x, transform.position.y, focalLength);

    }

    private void FitPerspectiveHeight( float height  = 0) {
        
        var focalLength = GetFocalLengthForHeight(height);
        transform.position = new Vector3(transform.position.x, transform.position.y, focalLength);

    }
}
