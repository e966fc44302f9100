/*
 * Spawns pooled droppings and bullets, caps how many of each are live, launches them with physics
 * impulses and gives each a sorting index that cycles, so newer projectiles draw in rotating
 * order. Init recycles everything and switches trail renderers on or off from the game manager's
 * slow-phone flag.
 */
using UnityEngine;
using System.Collections.Generic;

/// Manges projectiles (shit and bullets). Since they are pooled, there is not really much to do other than checking
/// which phone we're running on.
public class ProjectileManager : MonoBehaviour {
	private const string sortingLayer = "Projectiles";

	public int maxShitCount;
	public int maxBulletCount;
	public ShitController shitPrefab;
	public BulletController bulletPrefab;
	public float shitForceMult;

	private ShitController newShit;
	private BulletController newBullet;

	private int nextSortingIndex;

	private GameManager gameMgr;

	private Vector3 forceVector = new Vector3();

	void Awake(){
		// Pools are pre-filled with 10 of each, regardless of the max counts.
		ObjectPoolExtensions.CreatePool<ShitController>(shitPrefab, 10);
		ObjectPoolExtensions.CreatePool<BulletController>(bulletPrefab, 10);
		gameMgr = GameObject.FindObjectOfType<GameManager>();
	}

	private int GetNextSortingIndex(){
		++nextSortingIndex;

		// Indices cycle up to the combined cap; with caps of 5 and 5, the call after the one
		// returning 10 wraps to 1.
		if(nextSortingIndex > maxShitCount + maxBulletCount){
			nextSortingIndex = 1;
		}

		return nextSortingIndex;
	}

	public void Init(){
		ObjectPoolExtensions.RecycleAll<ShitController>(shitPrefab);
		ObjectPoolExtensions.RecycleAll<BulletController>(bulletPrefab);

		nextSortingIndex = 1;

		List<ShitController> allShit = ObjectPoolExtensions.GetPooled<ShitController>(shitPrefab);
		foreach(ShitController shit in allShit){
			shit.GetComponent<TrailRenderer>().enabled = ! gameMgr.isSlowPhone;
		}


		List<BulletController> allBullets = ObjectPoolExtensions.GetPooled<BulletController>(bulletPrefab);
		foreach(BulletController bullet in allBullets){
			bullet.GetComponent<TrailRenderer>().enabled = ! gameMgr.isSlowPhone;
		}
	}

	#region PUBLIC INTERFACE

	// Bound to bird Fart button
	public void DropShit(BirdController bird){
		if(ObjectPoolExtensions.CountSpawned<ShitController>(shitPrefab) < maxShitCount){
			newShit = ObjectPoolExtensions.Spawn<ShitController>(shitPrefab, bird.position);

			newShit.body.AddForce(bird.velocity * shitForceMult, ForceMode2D.Impulse);
			newShit.transform.parent = transform;

			// Adds 90° to the heading, so a straight-down velocity (angle -90°) gives zero
			// rotation.
			newShit.transform.rotation = Quaternion.Euler(0f, 0f, 90f + Mathf.Rad2Deg*Mathf.Atan2(bird.velocity.y, bird.velocity.x));

			newShit.SetRenderOrder(GetNextSortingIndex());
		}
	}

	public void ShootBullet(Vector3 srcPos, Vector3 tgtPos, float force, string name){
		if(ObjectPoolExtensions.CountSpawned<BulletController>(bulletPrefab) < maxBulletCount){
			// The source is raised half a unit; with that point at (0, 0.5) and a target at (3,
			// 4.5), the direction (3, 4) normalizes to (0.6, 0.8) and is scaled by force.
			srcPos.y += .5f;

			forceVector = tgtPos - srcPos;
			forceVector.Normalize();
			forceVector *= force;
			
			newBullet = ObjectPoolExtensions.Spawn<BulletController>(bulletPrefab, srcPos);
			newBullet.mBody.AddForce(forceVector, ForceMode2D.Impulse);
			newBullet.transform.parent = transform;

			newBullet.SetRenderOrder(GetNextSortingIndex());

			newBullet.SetSprite(name);
		}
	}

	#endregion
}
