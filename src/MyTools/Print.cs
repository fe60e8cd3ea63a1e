using UnityEngine;

namespace MyTools {
	public class Print : MonoBehaviour {

		/// <summary>
		/// Both write to Unity's console.
		/// </summary>
		public static void LogError(string info){
			Debug.LogError(info);
		}

		public static void Log(string info){
			Debug.Log(info);
		}
	}
}
