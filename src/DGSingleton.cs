/*
 * Gives each subclass one shared component, found in the scene or created on first access, that
 * survives scene loads.
 */
using UnityEngine;

public abstract class DGSingleton<T> : MonoBehaviour where T : DGSingleton<T>
{
	private static T _instance;
	public static T Instance
	{
		get
		{ 
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();

				if (!_instance)
				{
					_instance = new GameObject (typeof (T).ToString()).AddComponent<T> ();
				}
			}
			return _instance;
		}
	}

	public virtual void Awake()
	{
		// The first Awake claims the instance; later copies keep the existing one.
		if (_instance == null)
			_instance = this as T;

		DontDestroyOnLoad(gameObject);
	}

	void OnApplicationQuit () {
		_instance = null;
	}
}
