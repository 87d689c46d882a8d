/*
 * Turns horizontal swipes on the main menu into page changes. Awake subscribes the touch-down and
 * touch-up handlers to the shared finger input and creates one timer slot, and OnDestroy
 * unsubscribes them. On touch-down the finger position is stored, and further touches are dropped
 * for INPUT_INTERVAL seconds; Update calls TimerUpdate each frame to run the timer. On touch-up,
 * the distance from the stored start point picks the next or previous page. Both handlers do
 * nothing while input is disabled.
 */
using GameCode.Common;
using GameCode.FingerInput;

using UnityEngine;
using UnityEngine.UI;

using static GameCode.FingerInput.GameFingerInput;

namespace GameScript.MainMenu
{
	public class MainMenuPlayerController : GameMonoSingleton<MainMenuPlayerController>
	{
		private const int TIMER_LENGHT      = 1;
		private const int INPUT_INTERVAL_TIMER     = 0;

		public const float INPUT_INTERVAL = .3f;

		private bool isCanInput;
		/// <summary>
		/// Starts true so the first touch is accepted. Each accepted touch clears it until the
		/// timer callback sets it back.
		/// </summary>
		private bool inputInterval = true;
		private Vector3 fingerInPos = Vector3.zero;
		/// <summary>
		/// Set while the touch now down was dropped by the input interval, so its release swipes
		/// nothing.
		/// </summary>
		private bool isTouchDropped;

		private void Awake()
		{
			GameFingerInput.Instance.OnTouchEntryCallBack += OnTouchEntry;
			GameFingerInput.Instance.OnTouchLeaveCallBack += OnTouchLeave;

			CreateTimer(TIMER_LENGHT);
		}

		private void OnDestroy()
		{
			if (GameFingerInput.Instance != null)
			{
				GameFingerInput.Instance.OnTouchEntryCallBack -= OnTouchEntry;
				GameFingerInput.Instance.OnTouchLeaveCallBack -= OnTouchLeave;
			}
		}

		public bool IsCanInput
		{
			get {  return isCanInput;  }
		}

		public void SetIsCanInput(bool trriger)
		{
			isCanInput = trriger;
		}

		private void OnTouchEntry(Finger finger)
		{
			if (!isCanInput)
			{
				return;
			}

			if (!inputInterval)
			{
				isTouchDropped = true;
				return;
			}

			fingerInPos = finger.Position;
			isTouchDropped = false;

			inputInterval = false;

			// Timer slot 0 fires once after 0.3 seconds and then accepts touches again.
			OpenTimerOnce(INPUT_INTERVAL_TIMER, INPUT_INTERVAL, delegate 
			{
				inputInterval = true;
			});
		}

		private void OnTouchLeave(Finger finger)
		{
			if (!isCanInput || isTouchDropped)
			{
				return;
			}

			// Start minus end, so a leftward swipe gives a positive x. For example, start x 500
			// and end x 420 give deltaX 80, which pages forward if the vertical movement is under
			// 80.
			Vector3 fingerSubPos = fingerInPos - finger.Position;

			float deltaX = fingerSubPos.x;
			float deltaY = fingerSubPos.y;

			// The inner checks split only on the sign of deltaY. Both need the horizontal movement
			// to exceed the vertical, so a mostly vertical move does nothing.
			if (fingerSubPos.x > 30)
			{
				if (deltaX > 0 && deltaY > 0 && Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
				{
                    MainMenuSelectionButtonEvent.Instance.ButtonDownNextPage();
				}

				if (deltaX > 0 && deltaY <= 0 && Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
				{
                    MainMenuSelectionButtonEvent.Instance.ButtonDownNextPage();
				}
			}

			if (fingerSubPos.x < -30)
			{
				if (deltaX < 0 && deltaY > 0 && Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
				{
					MainMenuSelectionButtonEvent.Instance.ButtonDownLastPage();
				}

				if (deltaX < 0 && deltaY <= 0 && Mathf.Abs(deltaX) > Mathf.Abs(deltaY) )
				{
					MainMenuSelectionButtonEvent.Instance.ButtonDownLastPage();
				}
			}
		}

		void Update()
		{
			TimerUpdate();
		}

	}
}
