using GameCode.Common;

namespace GameCode.Status {
	//游戏状态基类
	/// <summary>
	/// 游戏状态类
	/// </summary>
	public class GameStatus {

		/// <summary>
		/// 当前状态名称
		/// </summary>
		public string currentName;
		/// <summary>
		/// 更新方法的参数
		/// </summary>
		public object UpdateParams;
		/// <summary>
		/// 初始化方法
		/// </summary>
		public GameAction<GameStatus, object> OnEntry = GameEvent<GameStatus, object>.CreateEvent();
		/// <summary>
		/// 更新方法
		/// </summary>
		public GameAction<object> OnUpdate = GameEvent<object>.CreateEvent();
		/// <summary>
		/// 销毁方法
		/// </summary>
		public GameAction<GameStatus, object> OnLeave = GameEvent<GameStatus, object>.CreateEvent();

		/// <summary>
		/// 状态名
		/// </summary>
		public string Name {
			get { return currentName; }
		}

		/// <summary>
		/// 创建游戏状态
		/// </summary>
		/// <param name="name">游戏状态名称</param>
		public GameStatus(string name) {
			// Entry, Update and Leave call their hooks directly. The hooks default to empty
			// delegates so they can run before anything is assigned.
			currentName = name;
		}

		/// <summary>
		/// 进入状态
		/// </summary>
		/// <param name="from">从哪个状态进入</param>
		/// <param name="paras">进入时传递的参数</param>
		public virtual void Entry(GameStatus from, object paras) {
			OnEntry(from, paras);
		}
		/// <summary>
		/// 更新游戏状态
		/// </summary>
		/// <param name="paras">每次更新传入的参数</param>
		public virtual void Update(object paras) {
			OnUpdate(paras);
		}
		/// <summary>
		/// 离开状态
		/// </summary>
		/// <param name="next">离开后向哪个状态转换</param>
		/// <param name="paras">离开状态时传递的参数</param>
		public virtual void Leave(GameStatus next, object paras) {
			OnLeave(next, paras);
		}

		/// <summary>
		/// Returns Name, so logs show the state name.
		/// </summary>
		public override string ToString() {
			return Name;
		}
	}
}
