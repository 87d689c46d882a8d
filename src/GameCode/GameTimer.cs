using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameCode {
	/// <summary>
	/// 计时器
	/// </summary>
	public class GameTimer : MonoBehaviour {
		/// <summary>
		/// Registry of named timers. Timers opened with the mark "none" are never stored, so any
		/// number of unnamed ones can run at once.
		/// </summary>
		private static Dictionary<string, GameTimer> m_GameTimerDic;

		private float maxTime;

		private float currentTime;

		/// <summary>
		/// Kept apart from currentTime so OnSecondCallBack fires about once per second. It is reset
		/// to 0, not reduced by 1, so overshoot is dropped: 0.4 s frames give 0.4, 0.8, 1.2, then
		/// it fires and restarts at 0.
		/// </summary>
		private float oneSecondTime;

		private bool loop;

		private int loopCount;

		private bool ignoreTimeScale;

		private Action CallBack;

		public Action<float> OnSecondCallBack;

		private bool isOpen;

		private bool isPause;

		private string mark;

		private static Transform m_timerRoot;

		/// <summary>
		/// 开启一个定时器，执行一次
		/// </summary>
		/// <param name="time">持续时间</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenOnce(float time, Action func) {
			return Open("none", time, false, false, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，执行一次
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenOnce(string mark, float time, Action func) {
			return Open(mark, time, false, false, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，执行一次
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="ignoreTimeScale">是否忽略timescale变化</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenOnce(string mark, float time, bool ignoreTimeScale, Action func) {
			return Open(mark, time, ignoreTimeScale, false, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，执行一次
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="ignoreTimeScale">是否忽略timescale变化</param>
		/// <param name="autoStart">是否自动开始定时器</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenOnce(string mark, float time, bool ignoreTimeScale, bool autoStart, Action func) {
			return Open(mark, time, ignoreTimeScale, false, autoStart, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，循环执行
		/// </summary>
		/// <param name="time">持续时间</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenLoop(float time, Action func) {
			return Open("none", time, false, true, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，循环执行
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenLoop(string mark, float time, Action func) {
			return Open(mark, time, false, true, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，循环执行
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="ignoreTimeScale">是否忽略timescale变化</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenLoop(string mark, float time, bool ignoreTimeScale, Action func) {
			return Open(mark, time, ignoreTimeScale, true, true, 0, func);
		}
		/// <summary>
		/// 开启一个定时器，循环执行
		/// </summary>
		/// <param name="mark">定时器标记</param>
		/// <param name="time">持续时间</param>
		/// <param name="ignoreTimeScale">是否忽略timescale变化</param>
		/// <param name="autoStart">是否自动开始定时器</param>
		/// <param name="loopCount">循环次数</param>
		/// <param name="func">回调方法</param>
		/// <returns></returns>
		public static GameTimer OpenLoop(string mark, float time, bool ignoreTimeScale, bool autoStart, int loopCount, Action func) {
			return Open(mark, time, ignoreTimeScale, true, autoStart, loopCount, func);
		}

		/// <summary>
		/// Returns null and creates nothing while the mark is registered, that is until its timer
		/// completes or is stopped, so callers must check for null. "none" never blocks because it
		/// is never registered.
		/// </summary>
		private static GameTimer Open(string mark, float time, bool ignoreTimeScale, bool loop, bool autoStart, int loopCount, Action func) {
			if (m_GameTimerDic == null) {
				m_GameTimerDic = new Dictionary<string, GameTimer>();
			}
			if (!m_GameTimerDic.ContainsKey(mark)) {
				GameObject timerObject = new GameObject(mark + "(timer)");
				if (m_timerRoot == null) {
					// Created on first use. Every timer object is parented under it.
					m_timerRoot = new GameObject("TimerRoot").transform;
				}
				timerObject.transform.parent = m_timerRoot;
				GameTimer t = timerObject.AddComponent<GameTimer>();
				t.TimerInit(time, loop, ignoreTimeScale, autoStart, loopCount, func);
				t.mark = mark;
				if (mark != "none")
					m_GameTimerDic.Add(mark, t);
				return t;
			} else {
				return null;
			}
		}

		/// <summary>
		/// 定时器当前时间
		/// </summary>
		public float CurrentTime {
			get {
				return currentTime;
			}
		}
		/// <summary>
		/// 定时器最大值
		/// </summary>
		public float MaxTime {
			get {
				return maxTime;
			}
		}
		/// <summary>
		/// 定时器是否循环
		/// </summary>
		public bool IsLoop {
			get {
				return loop;
			}
		}
		/// <summary>
		/// 定时器是否开启
		/// </summary>
		public bool IsOpen {
			get {
				return isOpen;
			}
		}
		/// <summary>
		/// 定时器是否暂停
		/// </summary>
		public bool IsPause {
			get {
				return isPause;
			}
		}
		/// <summary>
		/// 是否忽略缩放值
		/// </summary>
		public bool IgnoreTimeScale {
			get {
				return ignoreTimeScale;
			}
		}
		/// <summary>
		/// 定时器剩余时间
		/// </summary>
		public float TimeRemine {
			get {
				return maxTime - currentTime;
			}
		}

		/// <summary>
		/// With autoStart false, Update does nothing until Begin is called.
		/// </summary>
		private void TimerInit(float time, bool isLoop, bool ignoreScale, bool autoStart, int loops, Action func) {
			maxTime = time;
			currentTime = 0;
			loop = isLoop;
			loopCount = loops;
			ignoreTimeScale = ignoreScale;
			CallBack = func;
			isOpen = autoStart;
			isPause = false;
		}

		private void Update() {
			if (!isOpen) {
				return;
			}
			if (isPause) {
				return;
			}
			if (ignoreTimeScale) {
				currentTime += Time.unscaledDeltaTime;
				oneSecondTime += Time.unscaledDeltaTime;
			} else {
				currentTime += Time.deltaTime;
				oneSecondTime += Time.deltaTime;
			}
			if (oneSecondTime >= 1) {
				oneSecondTime = 0;
				//回调计时参数
				if (currentTime > 0) {
					if (OnSecondCallBack != null) {
						OnSecondCallBack(TimeRemine);
					}
				}
			}
			// currentTime is reset to 0 rather than reduced by maxTime, so each period's overshoot
			// is lost.
			if (currentTime >= maxTime) {
				if (loop) {
					// With a positive loopCount, CallBack runs only once, after loopCount periods,
					// and then the timer closes. For example, 3 gives two silent resets, then
					// CallBack on the third. With zero or less, it loops forever and calls
					// CallBack every period.
					if (loopCount > 0) {
						loopCount--;
						if (loopCount <= 0) {
							if (CallBack != null) {
								CallBack();
							}
							Close();
							return;
						} else {
							currentTime = 0;
							return;
						}
					} else {
						if (CallBack != null) {
							CallBack();
						}
						currentTime = 0;
						return;
					}
				} else {
					if (CallBack != null) {
						CallBack();
					}
					Close();
					return;
				}
			}

		}
		/// <summary>
		/// 暂停
		/// </summary>
		public void Pause() {
			if (isPause) {
				return;
			}
			isPause = true;
		}
		/// <summary>
		/// 恢复
		/// </summary>
		public void Continue() {
			if (!isPause) {
				return;
			}
			isPause = false;
		}
		/// <summary>
		/// 关闭
		/// </summary>
		public void Stop() {
			Close();
		}
		/// <summary>
		/// 开始
		/// </summary>
		public void Begin() {
			if (isOpen) {
				return;
			}
			isOpen = true;
		}

		/// <summary>
		/// Frees the mark and destroys the GameObject, so this instance cannot be reused. Unity runs
		/// Destroy after the current frame's Update.
		/// </summary>
		private void Close() {
			m_GameTimerDic.Remove(mark);
			isOpen = false;
			maxTime = 0;
			currentTime = 0;
			isPause = false;
			loopCount = 0;
			CallBack = null;
			Destroy(gameObject);
		}
	}
}
