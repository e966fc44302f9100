/*
 * Moves an object back and forth along an iTween path: percent advances by speed per second and
 * reverses at either end, and whenever x changes the object faces its travel direction by turning
 * 0° or 180° about y.
 */
using UnityEngine;

public class PathFollowing : MonoBehaviour {
	public float speed;
	public float percent;	//val, between 0-1
	public bool isMoving;
	private Transform[] path;
	private Transform me;
	
	private Vector3 newPos;
	private Vector3 oldPos;
	private Vector3 rot;
    
	public void PutOnPath(Transform[] _path, float _perc = 0){
		path = _path;
		percent = _perc;
		isMoving = true;

		newPos = new Vector3();
	}
	
	void Update(){
		if(isMoving){
			percent += speed * Time.deltaTime;
			if(percent <= 0){
				percent = 0f;
				speed = -speed;
			}else if(percent >= 1f){
				percent = 1f;
				speed = -speed;
			}
			newPos = iTween.PointOnPath(path, percent);
			transform.position = newPos;
			
			if(newPos.x != oldPos.x && speed != 0f){
				rot.z = 0f;
				rot.y = speed > 0f ?  0f : 180f;
				transform.rotation = Quaternion.Euler(rot);
			}
			
			oldPos = newPos;
		} 
	}
}
