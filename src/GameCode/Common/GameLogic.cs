using GameCode.Scene;
using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 游戏逻辑
	/// </summary>
	public abstract class GameLogic<T> : GameMonoSingleton<T>, IGameAction where T : MonoBehaviour {
		/// <summary>
		/// 封装回调，调用进入事件
		/// </summary>
		public GameAction OnEntryCallBack = GameEvent.CreateEvent();

		/// <summary>
		/// 封装回调，更新调用事件
		/// </summary>
		public GameAction OnUpdateCallBack = GameEvent.CreateEvent();

		/// <summary>
		/// 封装回调，调用离开事件
		/// </summary>
		public GameAction OnLeaveCallBack = GameEvent.CreateEvent();

		/// <summary>
		/// 进入状态
		/// </summary>
		protected abstract void OnEntry();

		/// <summary>
		/// 离开状态
		/// </summary>
		protected abstract void OnLeave();

		/// <summary>
		/// 工作状态
		/// </summary>
		protected abstract void OnUpdate();

		/// <summary>
		/// Unity calls this Awake instead of the private one in GameMonoSingleton, so Instance
		/// comes from its FindObjectOfType fallback.
		/// </summary>
		private void Awake() {
			RegisterAction();
		}

		private void OnDestroy() {
			UnRegisterAction();
			// Runs after listeners are removed.
			OnLeave();
			OnLeaveCallBack.Invoke();
		}

		private void Start() {
			OnEntry();
			OnEntryCallBack.Invoke();
		}

		/// <summary>
		/// Timers tick first, so a timer callback can change state before that state updates this
		/// frame.
		/// </summary>
		private void Update() {
			TimerUpdate();
			StatusUpdate();
			OnUpdate();
			OnUpdateCallBack.Invoke();
		}

		/// <summary>
		/// 添加事件监听
		/// </summary>
		public virtual void RegisterAction() {
			
		}

		/// <summary>
		/// 移除事件监听
		/// </summary>
		public virtual void UnRegisterAction() {
			
		}
	}
	
}
