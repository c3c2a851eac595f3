/*
 * Lazily finds and caches one scene instance of T with FindObjectOfType, logging an error and
 * returning null when none exists; OnDestroy clears the cache only for that instance.
 */
using UnityEngine;

public class HLSingleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;
	public static T Instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;
				if(_instance == null)
				{
					Debug.LogError(typeof(T).Name + "not in scene!");
				}
			}
			return _instance;
		}
	}
	protected void OnDestroy()
	{
		if(_instance == this)
			_instance = null;
	}
	public static bool IsValid()
	{
		return _instance != null;
	}
}
