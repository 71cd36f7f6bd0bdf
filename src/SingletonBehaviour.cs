using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one. Instance is found on first use, active or not, and
/// found again once that one is destroyed.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				Object[] found = Resources.FindObjectsOfTypeAll(typeof(T));
				instance = found.Length > 0 ? (T)found[0] : null;
			}
			return instance;
		}
	}
}
