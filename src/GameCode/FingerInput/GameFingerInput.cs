/*
 * Turns the left mouse button into touch events: each frame it copies the cursor position into one
 * shared finger, then raises press, drag or release.
 */
using GameCode.Common;
using UnityEngine;

namespace GameCode.FingerInput {
	/// <summary>
	/// 手指输入：由鼠标左键产生按下、拖动、抬起事件
	/// </summary>
	public class GameFingerInput : GameMonoSingleton<GameFingerInput> {
		/// <summary>
		/// 手指信息
		/// </summary>
		public class Finger {
			/// <summary>
			/// 屏幕坐标
			/// </summary>
			public Vector3 Position;
		}

		/// <summary>
		/// 手指按下
		/// </summary>
		public event GameAction<Finger> OnTouchEntryCallBack = GameEvent<Finger>.CreateEvent();
		/// <summary>
		/// 手指拖动
		/// </summary>
		public event GameAction<Finger> OnTouchDragCallBack = GameEvent<Finger>.CreateEvent();
		/// <summary>
		/// 手指抬起
		/// </summary>
		public event GameAction<Finger> OnTouchLeaveCallBack = GameEvent<Finger>.CreateEvent();

		/// <summary>
		/// This one instance is reused and overwritten every frame, so a handler that keeps a
		/// position must copy it.
		/// </summary>
		private Finger finger = new Finger();

		private void Update() {
			finger.Position = Input.mousePosition;
			if (Input.GetMouseButtonDown(0)) {
				OnTouchEntryCallBack(finger);
			} else if (Input.GetMouseButton(0)) {
				OnTouchDragCallBack(finger);
			}
			// This is separate from the chain above, so a press and a release in the same frame
			// raise both entry and leave.
			if (Input.GetMouseButtonUp(0)) {
				OnTouchLeaveCallBack(finger);
			}
		}
	}
}
