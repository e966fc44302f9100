using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools of instances by prefab. Recycled instances wait inactive under one scene object; when a
/// scene load destroys it, the next CreatePool starts every pool afresh.
/// </summary>
public static class ObjectPoolExtensions {
	private static GameObject poolRoot;
	private static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	private static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	public static void CreatePool<T>(T prefab, int count) where T : Component {
		if(!poolRoot){
			poolRoot = new GameObject("ObjectPool");
			pooled.Clear();
			spawned.Clear();
		}

		List<GameObject> list = Pool(prefab.gameObject);
		for(int i = list.Count; i < count; i++){
			GameObject obj = Object.Instantiate(prefab.gameObject) as GameObject;
			obj.transform.parent = poolRoot.transform;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	/// <summary>
	/// Reuses a pooled instance or makes a new one, places it and activates it.
	/// </summary>
	public static T Spawn<T>(T prefab, Vector3 position) where T : Component {
		List<GameObject> list = Pool(prefab.gameObject);
		GameObject obj;
		if(list.Count > 0){
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			obj.transform.parent = null;
			obj.transform.position = position;
			obj.SetActive(true);
		} else {
			obj = Object.Instantiate(prefab.gameObject, position, prefab.transform.rotation) as GameObject;
		}

		spawned[obj] = prefab.gameObject;
		return obj.GetComponent<T>();
	}

	public static void Recycle<T>(T obj) where T : Component {
		obj.gameObject.Recycle();
	}

	/// <summary>
	/// Deactivates a spawned instance and puts it back under the pool; anything else is destroyed.
	/// </summary>
	public static void Recycle(this GameObject obj){
		GameObject prefab;
		if(!spawned.TryGetValue(obj, out prefab)){
			Object.Destroy(obj);
			return;
		}

		spawned.Remove(obj);
		obj.SetActive(false);
		obj.transform.parent = poolRoot.transform;
		Pool(prefab).Add(obj);
	}

	public static void RecycleAll<T>(T prefab) where T : Component {
		foreach(KeyValuePair<GameObject, GameObject> pair in new List<KeyValuePair<GameObject, GameObject>>(spawned)){
			if(pair.Value == prefab.gameObject){
				pair.Key.Recycle();
			}
		}
	}

	public static List<T> GetPooled<T>(T prefab) where T : Component {
		List<T> list = new List<T>();
		foreach(GameObject obj in Pool(prefab.gameObject)){
			list.Add(obj.GetComponent<T>());
		}
		return list;
	}

	/// <summary>
	/// Counts the instances out of the pool now.
	/// </summary>
	public static int CountSpawned<T>(T prefab) where T : Component {
		int count = 0;
		foreach(GameObject p in spawned.Values){
			if(p == prefab.gameObject){
				count++;
			}
		}
		return count;
	}

	private static List<GameObject> Pool(GameObject prefab){
		List<GameObject> list;
		if(!pooled.TryGetValue(prefab, out list)){
			list = new List<GameObject>();
			pooled[prefab] = list;
		}
		return list;
	}
}
