using UnityEngine;

namespace MyTools {
	/// <summary>
	/// Returns the scene's T, or puts one on a new GameObject named after T when the scene has none.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
		protected static T instance;
		public static T Instance(){
			if(instance == null){
				instance = FindObjectOfType<T>();
				if(instance == null){
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			
			return instance;
		}
	}
}
