/*
 * Keeps the shadow under the bird's x at its own fixed height, and removes it on slow phones.
 */
using UnityEngine;

public class BirdShadowScript : MonoBehaviour {
	
	Transform bird;
	Vector3 pos;
	
	void Start()
	{
		bird = GameObject.Find("Bird").transform;
		pos = transform.position;
		
		GameManager mGameMgr = GameObject.FindObjectOfType<GameManager>();
		
		if (mGameMgr.isSlowPhone)
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	void Update () 
	{
		pos.x = bird.position.x;
		transform.position = pos;
	}
}
