/*
 * In Awake, gives the shared material its high-resolution texture when the screen is taller than
 * 1150 pixels, and its low-resolution texture otherwise.
 */
using UnityEngine;

public class MultiResolution : MonoBehaviour {

    public Material mMaterial;
    public Texture hiResTexture;
    public Texture lowResTexture;
	
	void Awake() {

        bool isHiRes = Screen.height > 1150;

        if (isHiRes)
        {
            mMaterial.mainTexture = hiResTexture;
        }
        else {
            mMaterial.mainTexture = lowResTexture;
        }

    }

    void Start()
    {

       
    }

    void Update()
    {

    }
    
}
