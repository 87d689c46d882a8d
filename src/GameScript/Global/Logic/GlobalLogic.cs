/*
 * Owns the stamina regeneration clock and relays requests between game logic and the presentation
 * layer. Most public methods only raise one event, which GlobalPerformance handles, so callers
 * never touch the UI directly. Once the save files have loaded, audio is set up and offline
 * regeneration is applied. OnEntry runs a one-second countdown that adds a point each time it
 * reaches zero, and OnUpdate pauses or resumes that countdown as stamina reaches or leaves the
 * maximum. The quit time and countdown are written to disk every 2 seconds so the next launch can
 * tell how much time passed.
 */
using System;
using GameCode.Common;
using GameScript.Global.Performance;
using GameScript.Loading.File;
using GameScript.Loading.Logic;
using GameScript.Main.Data;
using UnityEngine;

namespace GameScript.Global.Logic
{
    public class GlobalLogic : GameLogic<GlobalLogic>
    {
        /// <summary>
        /// Id of the countdown timer, passed to OpenTimerLoop, PauseTimer, ContinueTimer and
        /// GetTimer.
        /// </summary>
        private const int GET_ENERGY_TIME = 0;

        #region ① 变量

        public event GameAction OnOpenEnergyUICallBack = GameEvent.CreateEvent();

        public event GameAction OnCloseEnergyUICallBack = GameEvent.CreateEvent();

        public event GameAction OnSetEnergyNumCallBack = GameEvent.CreateEvent();

        public event GameAction OnPlayVideoCallBack = GameEvent.CreateEvent();

        public event GameAction OnCloseNoEnoughEnergyCallBack = GameEvent.CreateEvent();

        public event GameAction OnAudioInitCallBack = GameEvent.CreateEvent();

        public event GameAction<bool> OnBgmSettingCallBack = GameEvent<bool>.CreateEvent();

        public event GameAction<int, float> OnPlayAudioCallBack = GameEvent<int, float>.CreateEvent();

        public event GameAction OnButtonPlayVideo = GameEvent.CreateEvent();

        public event GameAction OnNoEnoughEnergy = GameEvent.CreateEvent();

        public event GameAction OnPlayChangePageAnimCallBack = GameEvent.CreateEvent();

        public event GameAction<int> OnEnergyImgFillAmountCallBack = GameEvent<int>.CreateEvent();

        public event GameAction<int> OnAddEnergyNumCallBack = GameEvent<int>.CreateEvent();

        public event GameAction<int> OnMinEnergyNumCallBack = GameEvent<int>.CreateEvent();

        public event GameAction<GameAction> OnGetEnergyCallBack = GameEvent<GameAction>.CreateEvent();

        /// <summary>
        /// True while the countdown runs. OnUpdate tests it so that pausing and resuming each
        /// happen once per change of state, not on every frame.
        /// </summary>
        private           bool    isCountDowning;
        private const int TIMER_LENGHT = 1;

        // 体力恢复倒计时
        private int time;

        /// <summary>
        /// Seconds until the next periodic save in OnUpdate. It counts down from 2 and then
        /// restarts at 2.
        /// </summary>
        private float saveFileTime;

        #endregion


        #region ② 功能函数

        // 有足够的体力开始战斗
        public bool isCanStartGame(int energy)
        {
            // Example: a cost of 5 with 5 stamina is allowed, and with 4 stamina it is not.
            return energy <= GameData.Energy;
        }

        public void OnAudioSetting()
        {
            OnBgmSettingCallBack.Invoke(GameData.BGMStatus == GameData.ON);
            GameMonoSingleton<AudioSettingFile>.Instance.Save(GameData.BGMStatus, GameData.OtherAudioStatus);
        }

        // 播放全局音频
        public void OnPlayAudio(int value, float delayTime = 0)
        {
            OnPlayAudioCallBack.Invoke(value, delayTime);
        }

        // 播放转场动画
        public void OnPlayChangeAnim()
        {
            OnPlayChangePageAnimCallBack.Invoke();
        }

        public void OnSetEnergyNum()
        {
            OnSetEnergyNumCallBack();
        }

        public void OnAddEnergyNum(int number)
        {
            OnAddEnergyNumCallBack(number);
        }

        public void OnMinEnergyNum(int number)
        {
            OnMinEnergyNumCallBack(number);
        }

        public void OnGetEnergy(GameAction gameAction)
        {
            OnGetEnergyCallBack(gameAction);
        }

        #endregion


        #region MyRegion

        private void OnApplicationQuit()
        {
            if (GetTimer(GET_ENERGY_TIME) != null)
            {
                PauseTimer(GET_ENERGY_TIME);
            }
            Debug.Log(DateTime.Now);
        }

        protected override void OnEntry()
        {
            saveFileTime = 2f;
            // Resumes from the saved seconds left, so an interrupted countdown carries on instead
            // of starting again at 60.
            time = GameData.GetEnergyTime;
            isCountDowning = true;
            OnEnergyImgFillAmountCallBack(time);
            OpenTimerLoop(GET_ENERGY_TIME, 1f, () =>
            {
                // At full stamina the countdown is held at 60, so it starts fresh once a point is
                // spent.
                if (GameData.Energy == GameData.MaxEnergy)
                {
                    time = 60;
                }
                else
                {
                    time--;
                    OnEnergyImgFillAmountCallBack(time);
                    if (time <= 0)
                    {
                        GlobalFormation.AddEnergy(1);
                        time = 60;
                    }
                }

                // Every tick stores the countdown in GameData, where SecondCalculate reads it, and
                // also in its save file.
                GameData.SetGetEnergyTime(time);
                GameMonoSingleton<CountDownTimeFile>.Instance.Save(time);
            });
        }

        protected override void OnLeave()
        {
        }

        protected override void OnUpdate()
        {
            if (GameData.Energy >= GameData.MaxEnergy && isCountDowning)
            {
                PauseTimer(GET_ENERGY_TIME);
                isCountDowning = false;
                OnEnergyImgFillAmountCallBack(0);
            }

            // Resuming starts again at a full 60 seconds instead of the value held when the timer
            // was paused.
            if (GameData.Energy < GameData.MaxEnergy && !isCountDowning)
            {
                ContinueTimer(GET_ENERGY_TIME);
                time = 60;
                OnEnergyImgFillAmountCallBack(time);
                isCountDowning = true;
            }

            // Every 2 seconds the current time is saved as the quit time, so TimeCorrelation
            // measures from at most about 2 seconds before the game stopped running.
            if (saveFileTime > 0f)
            {
                saveFileTime -= Time.deltaTime;
                if (saveFileTime <= 0f)
                {
                    GameMonoSingleton<QuitTimeFile>.Instance.Save(DateTime.Now);
                    GameMonoSingleton<CountDownTimeFile>.Instance.Save(GameData.GetEnergyTime);
                    saveFileTime = 2f;
                }
            }
        }

        // 体力不足
        public void NoEnoughEnergy()
        {
            OnNoEnoughEnergy();
        }

        public void OnCloseNoEnoughEnergy()
        {
            OnCloseNoEnoughEnergyCallBack();
        }

        public void ButtonToPlayVideo()
        {
            OnButtonPlayVideo();
        }

        public void PlayVideo()
        {
            OnPlayVideoCallBack();
        }

        public void OpenEnergyUI()
        {
            OnOpenEnergyUICallBack();
        }

        public void CloseEnergyUI()
        {
            OnCloseEnergyUICallBack();
        }

        private void Awake()
        {
            if (GameMonoSingleton<LoadingLogic>.Instance != null)
            {
                // Subscribing here needs LoadingLogic to exist already. If it does not,
                // OnFileLoadFinish is never called and offline regeneration is skipped.
                GameMonoSingleton<LoadingLogic>.Instance.OnFileLoadFinishCallBack += OnFileLoadFinish;
            }

            CreateTimer(TIMER_LENGHT);
        }

        private void OnDestroy()
        {
            if (GameMonoSingleton<LoadingLogic>.Instance != null)
            {
                GameMonoSingleton<LoadingLogic>.Instance.OnFileLoadFinishCallBack -= OnFileLoadFinish;
            }
        }

        // 等待文件价值完成后的操作
        private void OnFileLoadFinish()
        {
            OnAudioInitCallBack();
            // Runs only after the files load, because it depends on the saved quit time and
            // stamina held in GameData.
            GlobalFormation.TimeCorrelation();
        }

        #endregion
    }
}
