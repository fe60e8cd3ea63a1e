using UnityEngine;

namespace MyTools {
	public class Print : MonoBehaviour {

		/// <summary>
		/// Both methods discard their argument, so calls do nothing.
		/// </summary>
		public static void LogError(string info){
		}

		public static void Log(string info){
		}
	}
}
