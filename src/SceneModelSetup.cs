using UnityEngine;

/// <summary>
/// Holds a material and two texture slots that are set in the Inspector.
/// </summary>
public class SceneModelSetup : MonoBehaviour {
	public Material myMaterial;
	public Texture lowResTexture;
	public Texture hiResTexture;
	
	void Awake(){
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
