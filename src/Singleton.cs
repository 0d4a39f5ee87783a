using UnityEngine;

/// <summary>
/// Base of the scene's managers: Instance is the scene's one T.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance{
		get{
			// Found again once the old one is destroyed.
			if(instance == null){
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
