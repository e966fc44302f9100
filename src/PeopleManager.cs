/*
 * Spawns pooled men and girls onto a shared path on alternating sides, parents them under this
 * object, and sends celebrate, stop, resume and shoot commands to whichever people are currently
 * its active children. A coroutine spaces spawns with a shrinking interval, and hit splatters are
 * pooled particle systems returned after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeopleManager : MonoBehaviour {
	public int maxPeople;
	public int peoplePoolCount;
	public float minSpawnTime;
	public float maxSpawnTime;
	public float decreaseTime;

	[SerializeField] private PeopleController mManPrefab;
	[SerializeField] private PeopleController mGirlPrefab;
	[SerializeField] private ParticleSystem mParticlePrefab;

	private PeopleController newPerson;

	private bool activatePeople;
	public float spawnTime;

	private bool mSpawnedOnRightSide;

	private Vector3 offScreen = new Vector3(1000, 1000, 0);

	private Transform[] mPath;
	private PeopleController[] myPeople;

	private ParticleSystem newParticles;

	private WaitForSeconds waitToDestroyParticles = new WaitForSeconds(1f);

	private Vector3 offsetPos = new Vector3();
	private float maxOffset = 1.25f;

	void Awake(){
		mPath = GameObject.Find("PeoplePath").GetComponentsInChildren<Transform>();

		ObjectPoolExtensions.CreatePool<PeopleController>(mManPrefab, peoplePoolCount);
		ObjectPoolExtensions.CreatePool<PeopleController>(mGirlPrefab, peoplePoolCount);
		ObjectPoolExtensions.CreatePool<ParticleSystem>(mParticlePrefab, 3);		
	}

	#region COROUTINES
	private IEnumerator SpawnOnTime(){
		while(true){
			yield return new WaitForSeconds(spawnTime * Random.Range(.8f, 1.2f));
			
			// Each cycle shortens the interval; once it drops below the minimum, that cycle spawns
			// nobody, the interval resets to 75% of the way from min to max, and the minimum
			// shrinks toward a 1.25 floor. With min 2, max 4 and step 0.5, spawns follow intervals
			// of 3.5, 3, 2.5 and 2, then 1.5 triggers the reset to 3.5 and min becomes 1.5.
			spawnTime -= decreaseTime;

			if(spawnTime < minSpawnTime){
				spawnTime = minSpawnTime + .75f * (maxSpawnTime - minSpawnTime);

				minSpawnTime -= decreaseTime;

				if(minSpawnTime < 1.25f){
					minSpawnTime = 1.25f;
				}
			} else {
				SpawnPerson();
			}
			
		}
	}

	private IEnumerator DestroyParticles(ParticleSystem me){
		yield return waitToDestroyParticles;

		ObjectPoolExtensions.Recycle<ParticleSystem>(me);
	}
	#endregion

	public void Init () {
		mSpawnedOnRightSide = Random.Range(0, 100) > 50;

		spawnTime = maxSpawnTime;
	}

	#region PUBLIC INTERFACE
	
	public void Celebrate(){
		myPeople = gameObject.transform.GetComponentsInChildren<PeopleController>();
		foreach(PeopleController person in myPeople){
			person.Celebrate();
		}
		
		StopSpawning();
	}

	public void Resume(){
		myPeople = gameObject.transform.GetComponentsInChildren<PeopleController>();
		
		foreach(PeopleController person in myPeople){
			person.StartMoving();
		}
		
		StartSpawning();
	}

	public void Stop(){
		myPeople = gameObject.transform.GetComponentsInChildren<PeopleController>();
		
		foreach(PeopleController person in myPeople){
			person.StopMoving();
		}
		
		StopSpawning();
	}

	public void ShootAt(Vector3 playerPos){
		myPeople = gameObject.transform.GetComponentsInChildren<PeopleController>();
		
		foreach(PeopleController person in myPeople){
			offsetPos.Set( Random.Range(-maxOffset, maxOffset), Random.Range(-maxOffset, maxOffset), 0);
			person.StartShootAnim(playerPos + offsetPos);
		}
	}
	
	public void SpawnPerson(){
		// childCount counts everything parented here, which is how maxPeople caps the crowd.
		if(transform.childCount < maxPeople){
			// Range(1, 100) yields 1–99, so 49 of 99 values give a man.
			if(Random.Range(1, 100) > 50){
				newPerson = ObjectPoolExtensions.Spawn<PeopleController>(mManPrefab, offScreen);
			} else {
				newPerson = ObjectPoolExtensions.Spawn<PeopleController>(mGirlPrefab, offScreen);
			}
			
			newPerson.SetPath(mPath, mSpawnedOnRightSide);
			newPerson.transform.parent = transform;
			
			mSpawnedOnRightSide = !mSpawnedOnRightSide;
		}
	}
	
	public void StartSpawning(bool spawnOneNow = false){
		if(spawnOneNow){
			SpawnPerson();
		}
		
		// Started by name so that StopSpawning can stop it by the same name.
		StartCoroutine("SpawnOnTime");
	}
	
	public void StopSpawning(){
		StopCoroutine("SpawnOnTime");
	}

	public void ShowSplatter(Vector3 pos, Vector2 dir){
		newParticles = ObjectPoolExtensions.Spawn<ParticleSystem>(mParticlePrefab, pos);

		// The angle comes from the reversed hit direction; a direction of (1, 0) gives 180°.
		float theta = Mathf.Rad2Deg * Mathf.Atan2(-dir.y , -dir.x);
		newParticles.transform.rotation = Quaternion.Euler(-theta,90,0);
		
		// Clear drops particles left from this instance's previous use before replaying.
		newParticles.Clear();
		newParticles.Play();
		
		StartCoroutine("DestroyParticles", newParticles);
	}

	#endregion
}
