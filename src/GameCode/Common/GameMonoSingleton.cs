/*
 * Holds one static instance per type argument: Awake copies the serialized InstanceTarget,
 * Instance searches the scene if that is still null, and OnDestroy clears it.
 */
using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 游戏单例基类
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class GameMonoSingleton<T> : GameBaseObject where T : MonoBehaviour {
		public T InstanceTarget;
		private static T instance;

		private void Awake() {
			instance = InstanceTarget;
		}

		/// <summary>
		/// 获取实例
		/// </summary>
		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}
		private void OnDestroy() {
			instance = null;
		}
	}
}
