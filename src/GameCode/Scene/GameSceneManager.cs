using GameCode.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameCode.Scene {
	/// <summary>
	/// 游戏场景管理
	/// </summary>
	public class GameSceneManager {

		/// <summary>
		/// 加载完毕回调
		/// </summary>
		public static event GameAction OnLoadCallBack = GameEvent.CreateEvent();
		/// <summary>
		/// 游戏场景板块直接的切换回调
		/// </summary>
		public static event GameAction<int, int> OnLoadOverCallBack = GameEvent<int, int>.CreateEvent();

		private static int last;
		private static int current;

		private static AsyncOperation loadOperation;

		/// <summary>
		/// 上一个场景的下标
		/// </summary>
		public static int Last {
			get {
				return last;
			}
		}
		/// <summary>
		/// 当前场景的下标
		/// </summary>
		public static int Current {
			get {
				return current;
			}
		}
		/// <summary>
		/// 获取当前场景编译的进度
		/// </summary>
		public static float Progress {
			get {
				// Throws before the first LoadAsync. After a synchronous Load it still reports the
				// last async operation.
				return loadOperation.progress;
			}
		}
		/// <summary>
		/// 初始化游戏场景
		/// </summary>
		public static void Init() {

		}
		/// <summary>
		/// 异步加载场景
		/// </summary>
		/// <param name="from">上一个场景的下标</param>
		/// <param name="to">要跳转的场景下标</param>
		public static void LoadAsync(int from, int to) {
			loadOperation = SceneManager.LoadSceneAsync(to);
			// from is stored as given, not read from current.
			last = from;
			current = to;
			// Fires right after the load is requested, not when it finishes. Unity completes even
			// LoadScene on a later frame.
			OnLoadCallBack();
		}
		/// <summary>
		/// 同步加载场景
		/// </summary>
		/// <param name="from">上一个场景的下标</param>
		/// <param name="to">要跳转的场景下标</param>
		public static void Load(int from, int to) {
			SceneManager.LoadScene(to);
			last = from;
			current = to;
			OnLoadCallBack();
		}
	}
}
