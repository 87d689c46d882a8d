using GameCode.Common;
using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 游戏逻辑类
	/// </summary>
	public class GameBaseObject : MonoBehaviour {
		//游戏状态
		private Status.GameStatus current;
		//计时器
		private Timer[] timers;

		/// <summary>
		/// 当前状态
		/// </summary>
		public Status.GameStatus CurrentStatus { get{ return current;} }

		/// <summary>
		/// 生成状态
		/// </summary>
		/// <param name="name">状态名称</param>
		/// <param name="onEntry">进入状态方法</param>
		/// <param name="onUpdate">更新方法</param>
		/// <param name="onLeave">离开状态方法</param>
		protected Status.GameStatus CreateStatus(string name, GameAction<Status.GameStatus, object> onEntry = null, GameAction<object> onUpdate = null, GameAction<Status.GameStatus, object> onLeave = null) {
			Status.GameStatus status = new Status.GameStatus(name);
			if (onEntry != null)
				status.OnEntry = onEntry;
			if (onUpdate != null)
				status.OnUpdate = onUpdate;
			if (onLeave != null)
				status.OnLeave = onLeave;
			return status;
		}
		/// <summary>
		/// 初始化游戏状态
		/// </summary>
		/// <param name="status">首个状态</param>
		/// <param name="initParams">首个状态参数</param>
		protected void InitStatus(Status.GameStatus status, object initParams = null) {
			// The first Entry gets a new state named "INIT" as its source.
			current = status;
			current.Entry(new Status.GameStatus("INIT"), initParams);
		}

		/// <summary>
		/// 状态转移
		/// </summary>
		/// <param name="status">要切换的状态</param>
		/// <param name="entryParams">进入状态传递的参数</param>
		/// <param name="updateParams">更新状态传递的参数</param>
		/// <param name="leaveParams">离开状态传递的参数</param>
		/// <returns></returns>
		public bool ChangeStatus(Status.GameStatus status, object entryParams = null, object updateParams = null, object leaveParams = null) {
			//相同状态下不进行状态转换，直接返回false
			if (current.Name == status.Name)
				return false;
			//储存现状态
			Status.GameStatus old;
			// Order matters. Leave sees the new state as next, UpdateParams is set before Entry,
			// and Entry gets the old state. current must be set by InitStatus first. States are
			// compared by Name, so two objects with the same name count as one state.
			old = current;
			//离开当前状态
			current.Leave(status, leaveParams);
			//角色的状态为要转换的状态
			current = status;
			//传入参数
			current.UpdateParams = updateParams;
			//当前状态进入
			current.Entry(old, entryParams);
			//返回true
			return true;
		}
		/// <summary>
		/// 状态更新
		/// </summary>
		protected void StatusUpdate() {
			// The null check lets StatusUpdate run every frame before InitStatus.
			if (current != null)
				current.Update(current.UpdateParams);
		}

		/// <summary>
		/// 获取计时器
		/// </summary>
		/// <param name="index">获取计时器的下标</param>
		/// <returns></returns>
		public Timer GetTimer(int index) {
			// Throws if no timer array exists yet. An unused or closed slot gives null.
			return timers[index];
		}

		/// <summary>
		/// 创建时间计时器
		/// </summary>
		/// <param name="count">计时器的数量</param>
		public void CreateTimer(int count = 16) {
			// Replaces the array and drops every running timer. The default gives slots 0 to 15.
			timers = new Timer[count];
		}

		/// <summary>
		/// 生成计时器
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="time">计时器的时间</param>
		/// <param name="loop">该计时器是否可上限</param>
		/// <param name="callback">计时器的回调</param>
		/// <returns></returns>
		public Timer OpenTimer(int index, float time, bool loop, GameAction callback) {
			// Created lazily with 16 slots, so index must stay below the array length.
			if (timers == null)
				CreateTimer();
			Timer newTimer = new Timer(time, loop, callback);
			timers[index] = newTimer;
			return newTimer;
		}
		/// <summary>
		/// 开启一个计时器，执行一次
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="time">计时器的时间</param>
		/// <param name="callback">计时器的回调</param>
		public void OpenTimerOnce(int index, float time, GameAction callback) {
			OpenTimer(index, time, false, callback);
		}
		/// <summary>
		/// 开启一个计时器，可以循环执行
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="time">计时器的时间</param>
		/// <param name="callback">计时器的回调</param>
		public void OpenTimerLoop(int index, float time, GameAction callback) {
			OpenTimer(index, time, true, callback);
		}
		/// <summary>
		/// 增加计时器时间
		/// </summary>
		/// <param name="index">设置计时器的下标</param>
		/// <param name="add"></param>
		public void AddTime(int index, float add) {
			if (timers[index] != null)
				timers[index].AddTime(add);
		}

		/// <summary>
		/// 关闭计时器
		/// </summary>
		/// <param name="index">计时器的下标</param>
		public void CloseTimer(int index) {
			timers[index] = null;
		}
		/// <summary>
		/// 关闭所有计时器
		/// </summary>
		public void CloseAllTimer() {
			if (timers == null)
				return;
			for (int i = 0; i < timers.Length; i++) {
				CloseTimer(i);
			}
		}

		/// <summary>
		/// 设置计时器的最大时间
		/// </summary>
		/// <param name="index">计时器的下标</param>
		/// <param name="time">最大时间</param>
		public void SetMaxTime(int index, float time) {
			if (timers[index] != null)
				timers[index].SetMaxTime(time);
		}

		/// <summary>
		/// 暂停计时器的计时
		/// </summary>
		/// <param name="index">要暂停的计时器的下标</param>
		public void PauseTimer(int index) {
			if (timers[index] != null)
				timers[index].Pause = true;
		}
		/// <summary>
		/// 继续计时器的计时
		/// </summary>
		/// <param name="index">要继续的计时器的下标</param>
		public void ContinueTimer(int index) {
			if (timers[index] != null)
				timers[index].Pause = false;
		}

		/// <summary>
		/// 计时器更新方法
		/// </summary>
		protected void TimerUpdate() {
			if (timers == null)
				return;
			Timer cur;
			for (int i = 0; i < timers.Length; i++) {
				cur = timers[i];
				if (cur != null) {
					// Uses scaled Time.deltaTime, so timers stop while Time.timeScale is 0. A
					// one-shot slot is cleared right after its callback, unless the callback opened
					// a new timer there.
					if (!cur.Pause)
						if (cur.MinTime(Time.deltaTime) && timers[i] == cur)
							CloseTimer(i);
				}
			}
		}

		//计时器
		public class Timer {
			//是否暂停计时
			public bool Pause = false;
			//回调函数
			GameAction onCallBack = GameEvent.CreateEvent();
			//计时
			float time;
			//最大计时
			float maxTime;
			//循环判断
			private bool isLoop;

			/// <summary>
			/// 计时器当前计时
			/// </summary>
			public float Time {
				get {
					return time;
				}
			}
			/// <summary>
			/// 计时器的最大计时
			/// </summary>
			public float MaxTime {
				get {
					return maxTime;
				}
			}
			/// <summary>
			/// 计时器剩余计时
			/// </summary>
			public float TimeReveral {
				get {
					return time;
				}
			}
			/// <summary>
			/// 该计时器是否可循环
			/// </summary>
			public bool IsLoop {
				get {
					return isLoop;
				}
			}

			/// <summary>
			/// 创建一个计时器
			/// </summary>
			/// <param name="time">最大计时</param>
			/// <param name="cb">回调方法</param>
			public Timer(float time, bool loop, GameAction cb) {
				maxTime = time;
				// Counts down from maxTime toward 0.
				this.time = maxTime;
				onCallBack = cb;
				isLoop = loop;
				Pause = false;
			}
			/// <summary>
			/// 设置计时器的最大计时
			/// </summary>
			/// <param name="time">最大计时</param>
			public void SetMaxTime(float time) {
				// Changes only the clamp in AddTime and the value the next loop restarts from. The
				// current count is unchanged.
				maxTime = time;
			}
			/// <summary>
			/// 计时器减少计时方法
			/// </summary>
			/// <param name="deltaTime">Time.deltaTime</param>
			/// <returns></returns>
			public bool MinTime(float deltaTime) {
				// A timer whose count is already 0 or less never fires and never returns true, so
				// it stays in its slot.
				if (time > 0) {
					time -= deltaTime;
					if(time <= 0) {
						if (isLoop) {
							// Restarts at maxTime and drops the overshoot. For example, maxTime 1,
							// time 0.01 and delta 0.05 give -0.04, which becomes 1.
							time = maxTime;
							onCallBack();
							return false;
						} 
						onCallBack();
						return true;
					}else
						return false;
				} else
					return false;
			}
			/// <summary>
			/// 增加计时器的计时
			/// </summary>
			/// <param name="add"></param>
			public void AddTime(float add) {
				time += add;
				// Clamped at maxTime. A negative add lowers the count.
				if (time > maxTime)
					time = maxTime;
			}
		}
	}
}
