using GameCode.Common;

namespace GameCode.Status {
	/// <summary>
	/// 绑定游戏逻辑的状态类
	/// </summary>
	/// <typeparam name="T">游戏逻辑类型</typeparam>
	public class GameLogicStatus<T> : GameStatus where T : GameLogic<T> {
		//所属的游戏逻辑
		private T currentLogic;

		/// <summary>
		/// 所属的游戏逻辑
		/// </summary>
		protected T logic {
			get {
				return currentLogic;
			}
		}

		/// <summary>
		/// 创建绑定游戏逻辑的状态
		/// </summary>
		/// <param name="name">游戏状态名称</param>
		/// <param name="owner">所属的游戏逻辑</param>
		public GameLogicStatus(string name, T owner) : base(name) {
			// Every method below forwards to this logic, so it must not be null.
			currentLogic = owner;
		}

		/// <summary>
		/// 开启一个计时器，执行一次
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="time">计时器的时间</param>
		/// <param name="over">计时器的回调</param>
		public void OpenTimerOnce(int index, float time, GameAction over) {
			// Slots are indexes on the owning logic. Opening on a used index replaces that timer
			// without running its callback.
			currentLogic.OpenTimerOnce(index, time, over);
		}
		/// <summary>
		/// 增加计时器时间
		/// </summary>
		/// <param name="index">计时器的下标</param>
		/// <param name="add">增加的时间</param>
		public void AddTime(int index, float add) {
			currentLogic.AddTime(index, add);
		}
		/// <summary>
		/// 开启一个计时器，可以循环执行
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="time">计时器的时间</param>
		/// <param name="over">计时器的回调</param>
		public void OpenTimerLoop(int index, float time, GameAction over) {
			currentLogic.OpenTimerLoop(index, time, over);
		}
		/// <summary>
		/// 暂停计时器的计时
		/// </summary>
		/// <param name="index">计时器的下标</param>
		public void PauseTimer(int index) {
			currentLogic.PauseTimer(index);
		}
		/// <summary>
		/// 获取计时器
		/// </summary>
		/// <param name="index">计时器的下标</param>
		/// <returns></returns>
		public GameBaseObject.Timer GetTimer(int index) {
			// Returns null for a slot that was never opened or has already closed.
			return currentLogic.GetTimer(index);
		}
		/// <summary>
		/// 继续计时器的计时
		/// </summary>
		/// <param name="index">计时器的下标</param>
		public void ContinueTimer(int index) {
			currentLogic.ContinueTimer(index);
		}
		/// <summary>
		/// 状态转移
		/// </summary>
		/// <param name="status">要切换的状态</param>
		/// <param name="entry">进入状态传递的参数</param>
		/// <param name="update">更新状态传递的参数</param>
		/// <param name="leave">离开状态传递的参数</param>
		public void ChangeStatus(GameStatus status, object entry = null, object update = null, object leave = null) {
			// The logic returns false when the target has the same Name as the current state. That
			// result is not passed on here.
			currentLogic.ChangeStatus(status, entry, update, leave);
		}
		/// <summary>
		/// 判断游戏逻辑的当前状态是否为指定状态
		/// </summary>
		/// <param name="status">要比较的状态</param>
		/// <returns></returns>
		public bool EqualsStatus(GameStatus status) {
			// GameStatus does not override Equals, so this compares references, while ChangeStatus
			// compares names. It throws before the logic's first InitStatus.
			return currentLogic.CurrentStatus.Equals(status);
		}
	}
}
