using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps copies of prefabs for reuse. Recycled copies wait as inactive children of the pool.
/// </summary>
public class ObjectPool : MonoBehaviour {
	/// <summary>
	/// The prefabs that get a batch of waiting copies at start and at each top-up.
	/// </summary>
	public GameObject[] startupPools;
	public int batchSize = 20;

	private static ObjectPool _instance;
	private Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
	private Dictionary<GameObject, List<GameObject>> _waiting = new Dictionary<GameObject, List<GameObject>>();

	void Awake() {
		_instance = this;
		CreateDynomitePools();
	}

	/// <summary>
	/// Adds another batch of waiting copies of each startup prefab.
	/// </summary>
	public static void CreateDynomitePools() {
		foreach(GameObject prefab in _instance.startupPools)
			for(int i = 0; i < _instance.batchSize; i++) {
				GameObject obj = Instantiate(prefab);
				_instance._prefabOf[obj] = prefab;
				Recycle(obj);
			}
	}

	/// <summary>
	/// How many copies are waiting.
	/// </summary>
	public int FindAllChild() {
		return transform.childCount;
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) {
		List<GameObject> waiting = _instance.Waiting(prefab);
		GameObject obj = null;
		while(obj == null && waiting.Count > 0) {
			obj = waiting[waiting.Count - 1];
			waiting.RemoveAt(waiting.Count - 1);
		}
		if(obj == null) {
			obj = Instantiate(prefab);
			_instance._prefabOf[obj] = prefab;
		}
		obj.transform.parent = null;
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Sends a copy back to wait; one already waiting stays as it is, and an object the pool did not
	/// make is destroyed.
	/// </summary>
	public static void Recycle(GameObject obj) {
		GameObject prefab;
		if(!_instance._prefabOf.TryGetValue(obj, out prefab)) {
			Destroy(obj);
			return;
		}
		List<GameObject> waiting = _instance.Waiting(prefab);
		if(waiting.Contains(obj)) return;
		obj.SetActive(false);
		obj.transform.parent = _instance.transform;
		waiting.Add(obj);
	}

	private List<GameObject> Waiting(GameObject prefab) {
		List<GameObject> waiting;
		if(!_waiting.TryGetValue(prefab, out waiting)) {
			waiting = new List<GameObject>();
			_waiting[prefab] = waiting;
		}
		return waiting;
	}
}

public static class ObjectPoolExtensions {
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
		return ObjectPool.Spawn(prefab, position, rotation);
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component {
		return ObjectPool.Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
	}

	public static void Recycle(this GameObject obj) {
		ObjectPool.Recycle(obj);
	}
}
