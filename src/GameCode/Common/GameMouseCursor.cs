using UnityEngine;

namespace GameCode.Common {
	/// <summary>
	/// 游戏鼠标图标普通
	/// </summary>
	public class GameMouseCursor : GameMonoSingleton<GameMouseCursor> {
		private bool showTrigger;

		/// <summary>
		/// 设置鼠标触发显示图标
		/// </summary>
		/// <param name="trigger">true为显示，false为关闭</param>
		public void SetShowTrigger(bool trigger) {
			showTrigger = trigger;
		}
		private void Update() {
			// Reapplied every frame, so other code that sets Cursor.visible is overridden while
			// this runs.
			Cursor.visible = showTrigger;
		}
	}
}
