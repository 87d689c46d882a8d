/*
 * When the component starts, keeps Target alive across scene loads and then raises
 * DontDestroyRunOK, so handlers must subscribe before Start.
 */
using System;
using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 不销毁物体
	/// </summary>
	public class GameDontDestroyOnLoad : MonoBehaviour {
		public GameObject Target;

		public event Action DontDestroyRunOK;

		private void Start() {
			DontDestroyOnLoad(Target);
			if (DontDestroyRunOK != null) {
				DontDestroyRunOK();
			}
		}
	}
}
