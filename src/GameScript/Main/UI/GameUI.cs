/*
 * Drives the in-level HUD from GameEventControl's start, win and lose events. Awake subscribes the
 * three handlers and sets up TIMER_LENGHT timer slots, and OnDestroy unsubscribes only while the
 * event controller still exists. On start it plays the ready sound and opens the level/move panel
 * and the ready banner. A once-timer in slot CLOSE_READY_START_TIMER later shows the key counters
 * and closes the banner. Win and lose each open their half of WinOrLose.
 */
using GameCode.Common;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Main.GameEventControl;
using GameScript.Main.Map;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.UI
{
    public class GameUI : GameMonoSingleton<GameUI>
    {
        public GameUILevelAndMove LevelAndMove;
        public GameUIWinOrLose WinOrLose;
        public GameUIReadyStart ReadyStart;
        public GameUIKeyNumber KeyNumber;

        
        /// <summary>
        /// Slot count passed to CreateTimer; the slot indexes below, 0 to 2, stay under it.
        /// </summary>
        private const int TIMER_LENGHT = 3;
        
        private const int CLOSE_WIN_TIMER= 0;
        private const int CLOSE_LOSE_TIMER = 1;
        private const int CLOSE_READY_START_TIMER = 2;

        private void Awake()
        {
            GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameStartCallBack += OnGameStart;
            GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameLoseCallBack += OnGameLose;
            GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameWinCallBack += OnGameWin;

            CreateTimer(TIMER_LENGHT);

        }

        private void OnDestroy()
        {
            if (GameMonoSingleton<GameEventControl.GameEventControl>.Instance != null)
            {
                GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameStartCallBack -= OnGameStart;
                GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameLoseCallBack -= OnGameLose;
                GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameWinCallBack -= OnGameWin;
            }
        }

        private void OnGameStart()
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.READY_START);
            LevelAndMove.Open();
            ReadyStart.Open();
            // After a delay of 2 the key counters open and the banner closes; OpenKey counts the
            // keys on the map at that moment, not at game start.
            OpenTimerOnce(CLOSE_READY_START_TIMER, 2, () =>
            {
                KeyNumber.OpenKey();
                ReadyStart.Close();
            });

        }

        private void OnGameWin()
        {
            WinOrLose.OpenWin();
        }

        private void OnGameLose()
        {
            WinOrLose.OpenLose();
        }

        /// <summary>
        /// TimerUpdate runs every frame here, and it advances the timer opened in OnGameStart.
        /// </summary>
        private void Update()
        {
            TimerUpdate();
        }
    }
}
