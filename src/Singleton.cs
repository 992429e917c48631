using UnityEngine;

/// <summary>
/// A behaviour with one instance: Instance finds the object holding T, or makes one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<T>();
				if(_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
