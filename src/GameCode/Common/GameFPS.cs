using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 游戏帧数显示类
	/// </summary>
	public class GameFPS : GameMonoSingleton<GameFPS> {
		/// <summary>
		/// FPS计算触发事件
		/// </summary>
		public event GameAction<float> OnRefreshCallBack = GameEvent<float>.CreateEvent();
		//刷新间隔
		private float interval = 1;
		//是否显示
		private bool openShow = false;
		//开启检测
		private bool isOpen = false;
		//帧数数量
		private int count;
		//计时器
		private float timer;
		//平均帧数
		private float fps = 0;
		//限制帧数
		private int targetFPS;

		/// <summary>
		/// 是否显示
		/// </summary>
		public bool OpenShow {
			get {
				return openShow;
			}
		}
		/// <summary>
		/// 刷新间隔
		/// </summary>
		public float Interval {
			get {
				return interval;
			}
		}
		/// <summary>
		/// 获取帧数
		/// </summary>
		public float FPS {
			get {
				return fps;
			}
		}

		/// <summary>
		/// 打开帧数统计
		/// </summary>
		/// <param name="show">是否自动显示FPS标志</param>
		/// <param name="refreshInterval">刷新间隔</param>
		/// <param name="targetFps">限制帧数</param>
		public void Open(float refreshInterval, int targetFps = 0, bool show = false) {
			targetFPS = targetFps;
			fps = 0;
			interval = refreshInterval;
			isOpen = true;
			ShowTrigger(show);
		}

		private void Update() {
			if (!isOpen) {
				return;
			}
			if (targetFPS > 0) {
				// Applied every frame while open. A targetFps of 0 leaves any rate set earlier in
				// place.
				Application.targetFrameRate = targetFPS;
			}
			count++;
			// Unscaled, so a Time.timeScale of 0 does not stop the measurement.
			timer += Time.unscaledDeltaTime;
			if (timer >= interval) {
				// Average over the window. For example, 30 frames in 0.5 s gives 60.
				fps = count / timer;
				count = 0;
				timer = 0;
				OnRefreshCallBack(fps);
			}
		}
		/// <summary>
		/// 触发打开关闭FPS显示，默认false
		/// </summary>
		public void ShowTrigger(bool trigger) {
			// Only stores the flag. Nothing here draws anything.
			openShow = trigger;
		}
	}
}
