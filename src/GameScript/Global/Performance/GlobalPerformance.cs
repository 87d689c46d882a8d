/*
 * Presentation side of the global stamina, audio and rewarded-video features. Awake attaches a
 * handler to each GlobalLogic event and to the ad callbacks of TGInterface, and OnDestroy removes
 * every one of them. Logic code raises an event, and this class then changes GameData, the energy
 * widget, panels, animations or sounds. The no-stamina panel and the Escape key stay in step:
 * opening the panel points Escape at its close handler, and closing it points Escape back at the
 * generic alert close.
 */
using GameCode;
using GameCode.Common;
using GameCode.Scene;
using GameScript.Global.Logic;
using GameScript.Global.Performance.UI;
using GameScript.Loading.File;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using GameScript.MainMenu;
using TG;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Global.Performance
{
    public class GlobalPerformance : GameMonoSingleton<GlobalPerformance>
    {
        #region ① 变量

        [Header("领取体力界面")] public GlobalPerformanceGetEnergyEffectController GetEnergyController;

        [Header("音频控制器")] public GlobalAudioController AudioController;
        /// <summary>
        /// Stamina widget holding the number text, the countdown fill and the scale effect played
        /// on each change.
        /// </summary>
        public GlobalUIEnergy Energy;
        public Text EnergyText;

        /// <summary>
        /// Prompt images on the no-stamina panel. Only one shows at a time: Init when the panel
        /// opens, Fail after an ad fails.
        /// </summary>
        [Header("文本条")] public Image PlayVideoAlertInitImg;

        public Image PlayVideoAlertFailImg;

        public Image AlertPlayVideoAlertImgInit; // 直接观看的第一个游戏提示

        public Image AlertPlayVideoAlertImgFail; // 直接观看的第二个游戏提示

        [Header("UI")] public Transform EnergyRoot;

        /// <summary>
        /// Root of the no-stamina panel. Its active state tells OnPlayVideoFail and
        /// OnWatchVideoOver whether that panel is the one on screen.
        /// </summary>
        public Transform PlayVideoAlert;
        public Transform GetEnergy;

        [Header("动画机")] public Animator PlayVideoAlertAnim;

        public Animator ChangePageAnim;
        public Animator GetEnergyAnim;

        #endregion


        #region ② 功能函数

        // 播放转场动画
        private void OnPlayChangePageAnim()
        {
            // Playing Empty first, then ChangePage from time 0, then Update(0) restarts the
            // transition on this frame even if it is already running.
            ChangePageAnim.Play("Empty");
            ChangePageAnim.Play("ChangePage", 0, 0f);
            ChangePageAnim.Update(0f);
        }

        // 开启体力根节点
        private void OnOpenEnergyRoot()
        {
            Energy.OpenRoot();
        }

        // 关闭体力根节点
        private void OnCloseEnergyRoot()
        {
            Energy.CloseRoot();
        }

        // 设置体力值
        private void OnSetEnergyText()
        {
            // Redraws the number without the scale effect that OnAddEnergy and OnMinEnergy play.
            Energy.SetEnergy();
        }

        private void OnEnergyImgFillAmount(int secondsLeft)
        {
            Energy.EnergyImgFillAmount(secondsLeft);
        }

        // 关闭体力充足界面
        public void OnCloseEnergyEnough()
        {
            GlobalAlertController.Instance.OnCloseAlert();
        }

        // 打开不够体力界面
        public void OnButtonPlayVideo()
        {
            // Resets the alert prompts to their first text, so a failure shown earlier does not
            // remain.
            AlertPlayVideoAlertImgInit.gameObject.SetActive(true);
            AlertPlayVideoAlertImgFail.gameObject.SetActive(false);
            // Opens ENOUGH_ENERGY_ALERT at full stamina and PLAY_VIDEO_ALERT otherwise.
            if (GameData.Energy >= GameData.MaxEnergy)
            {
                GlobalAlertController.Instance.OnOpenAlert(GlobalAlertController.ENOUGH_ENERGY_ALERT, null);
            }
            else
            {
                GlobalAlertController.Instance.OnOpenAlert(GlobalAlertController.PLAY_VIDEO_ALERT, null);
            }
        }

        // 播放广告
        public void OnPlayVideo()
        {
            // 播放音频
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON, 0f);
            // The result comes back later through TGInterface: OnWatchVideoOver when the ad
            // closes, and OnPlayVideoFail when it cannot be shown.
            GameMonoSingleton<TGInterface>.Instance.ShowAwardAD();
        }

        /// <summary>
        /// TGInterface calls this when an ad cannot be shown. Only the prompt text changes, and the
        /// open panel or alert stays where it is.
        /// </summary>
        private void OnPlayVideoFail()
        {
            // With the no-stamina panel hidden, the failure is shown on the alert's pair of
            // prompts, as set up in OnButtonPlayVideo. Otherwise it is shown on the panel's own
            // pair.
            if (!PlayVideoAlert.gameObject.activeSelf)
            {
                AlertPlayVideoAlertImgInit.gameObject.SetActive(false);
                AlertPlayVideoAlertImgFail.gameObject.SetActive(true);
                return;
            }

            PlayVideoAlertInitImg.gameObject.SetActive(false);
            PlayVideoAlertFailImg.gameObject.SetActive(true);
        }

        /// <summary>
        /// Adds 5 stamina and saves it. If the no-stamina panel was open, it closes the panel and
        /// retries what was blocked: it restarts the level when the current scene is
        /// MAIN_GAME_SCENE, or enters the level from the menu when it is MAIN_MENU_SCENE. A video
        /// closed before its award changes nothing.
        /// </summary>
        private void OnWatchVideoOver(bool award)
        {
            if (!award) return;
            // The GET_ENERGY sound plays before stamina is added, and only for a completed ad.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.GET_ENERGY, 0f);
            GlobalFormation.AddEnergy(5);
            // The panel's active state is read before the panel is closed, and that state is what
            // picks the retry path.
            if (PlayVideoAlert.gameObject.activeSelf)
            {
                OnCloseNoEnoughEnergyFinishVideo();

                if (GameSceneManager.Current == ScenseConst.MAIN_GAME_SCENE)
                    GameEventControl.Instance.ResetGame();
                else if (GameSceneManager.Current == ScenseConst.MAIN_MENU_SCENE)
                    MainMenuSelectionButtonEvent.Instance.ButtonToLevle();
            }
            else
            {
                // Otherwise the open alert is closed through GlobalAlertController.
                GlobalAlertController.Instance.OnCloseAlert();
            }
        }

        // 音频初始化
        private void OnAudioInit()
        {
            AudioController.Init();
            // Music starts only when BGMStatus is ON. OnAudioSetting uses the same rule.
            if (GameData.BGMStatus == GameData.ON)
            {
                AudioController.PlayAudio(AudioConst.BG, 0f);
            }
        }

        private void OnBgmSetting(bool setting)
        {
            // setting is GameData.BGMStatus == ON, as sent by GlobalLogic.OnAudioSetting.
            if (setting)
            {
                AudioController.NoMuteBgm();
            }
            else
            {
                AudioController.StopBgm();
            }
        }

        private void OnPlayAudio(int value, float delayTime)
        {
            // Only OtherAudioStatus OPEN allows sound effects. With any other value every sound
            // routed here is dropped.
            if (GameData.OtherAudioStatus == GameData.OPEN) AudioController.PlayAudio(value, delayTime);
        }

        public void OnNoEnoughEnergy()
        {
            // The alert sound goes through GlobalLogic, so it obeys the OtherAudioStatus check in
            // OnPlayAudio.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.ALERT, 0f);
            PlayVideoAlert.gameObject.SetActive(true);
            PlayVideoAlertAnim.Play("PlayVideoOpen");
            PlayVideoAlertInitImg.gameObject.SetActive(true);
            PlayVideoAlertFailImg.gameObject.SetActive(false);
            // Escape now runs GlobalLogic.OnCloseNoEnoughEnergy, which raises the event handled by
            // OnCloseNoEnoughEnergy here.
            GlobalESCController.Instance.SetOnEscControl(GlobalESCController.COLSE_NO_ENOUGH_ENERGY);
        }

        /// <summary>
        /// 关闭体力不足界面
        /// </summary>
        public void OnCloseNoEnoughEnergy()
        {
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON, 0f);
            PlayVideoAlertAnim.Play("PlayVideoClose");
            // The panel stays visible for 0.2 s so the close animation can play before the panel
            // is hidden and Escape goes back to closing alerts.
            GameTimer.OpenOnce(0.2f, () =>
            {
                PlayVideoAlert.gameObject.SetActive(false);
                GlobalESCController.Instance.SetOnEscControl(GlobalESCController.CLOSE_ALERT);
            });
        }

        /// <summary>
        /// Same close as OnCloseNoEnoughEnergy but without the click sound. Used after a rewarded
        /// video. The panel hides at once: the retry that follows loads a scene, which would drop a
        /// pending timer and leave the panel open.
        /// </summary>
        private void OnCloseNoEnoughEnergyFinishVideo()
        {
            PlayVideoAlertAnim.Play("PlayVideoClose");
            PlayVideoAlert.gameObject.SetActive(false);
            GlobalESCController.Instance.SetOnEscControl(GlobalESCController.CLOSE_ALERT);
        }

        private void OnAddEnergy(int number)
        {
            // GameData changes first, because the widget reads GameData.Energy to redraw.
            GameData.AddEnergy(number);
            Energy.AddEnergy();
        }

        private void OnMinEnergy(int number)
        {
            GameData.MinEnergy(number);
            // Same order as OnAddEnergy: GameData first, then the widget.
            Energy.MinEnergy();
        }

        private void OnGetEnergy(GameAction gameAction)
        {
            // Init re-arms each effect's one-time ADD_ENERGY sound before the effect is shown
            // again.
            GetEnergyController.Init();
            GetEnergy.gameObject.SetActive(true);
            GetEnergyAnim.Play("Empty");
            GetEnergyAnim.Play("GetEnergy");
            // Timeline: at 1.1 s the caller's action runs. 0.7 s later, 1.8 s in, ConsumeEnergy
            // points are added, the effect hides and Escape is set to CHANGE_SCENE.
            GameTimer.OpenOnce(1.1f, () =>
            {
                gameAction();
                GameTimer.OpenOnce(0.7f, () =>
                {
                    GlobalFormation.AddEnergy(GameData.ConsumeEnergy);
                    OnCloseGetEnergy();
                });
            });
        }

        private void OnCloseGetEnergy()
        {
            GetEnergy.gameObject.SetActive(false);
            GlobalESCController.Instance.SetOnEscControl(GlobalESCController.CHANGE_SCENE);
        }

        #endregion


        #region ③ MONO

        private void Awake()
        {
            // If GlobalLogic.Instance is null when this runs, no handler is attached and none of
            // the relayed events reaches this class.
            if (GlobalLogic.Instance != null)
            {
                GlobalLogic.Instance.OnOpenEnergyUICallBack += OnOpenEnergyRoot;
                GlobalLogic.Instance.OnCloseEnergyUICallBack += OnCloseEnergyRoot;
                GlobalLogic.Instance.OnSetEnergyNumCallBack += OnSetEnergyText;
                GlobalLogic.Instance.OnPlayVideoCallBack += OnPlayVideo;
                GlobalLogic.Instance.OnAudioInitCallBack += OnAudioInit;
                GlobalLogic.Instance.OnBgmSettingCallBack += OnBgmSetting;
                GlobalLogic.Instance.OnPlayAudioCallBack += OnPlayAudio;
                GlobalLogic.Instance.OnButtonPlayVideo += OnButtonPlayVideo;
                GlobalLogic.Instance.OnNoEnoughEnergy += OnNoEnoughEnergy;
                GlobalLogic.Instance.OnPlayChangePageAnimCallBack += OnPlayChangePageAnim;
                GlobalLogic.Instance.OnEnergyImgFillAmountCallBack += OnEnergyImgFillAmount;
                GlobalLogic.Instance.OnAddEnergyNumCallBack += OnAddEnergy;
                GlobalLogic.Instance.OnMinEnergyNumCallBack += OnMinEnergy;
                GlobalLogic.Instance.OnCloseNoEnoughEnergyCallBack += OnCloseNoEnoughEnergy;
                GlobalLogic.Instance.OnGetEnergyCallBack += OnGetEnergy;
            }

            // Ad results are routed here only if TGInterface already exists at this point.
            if (GameMonoSingleton<TGInterface>.Instance != null)
            {
                GameMonoSingleton<TGInterface>.Instance.OnAdCloseCallBack += OnWatchVideoOver;
                GameMonoSingleton<TGInterface>.Instance.OnShowAwardADFailCallBack += OnPlayVideoFail;
            }
        }

        private void OnDestroy()
        {
            // Removes each handler added in Awake, so events raised after this object is destroyed
            // do not call into it.
            if (GlobalLogic.Instance != null)
            {
                GlobalLogic.Instance.OnOpenEnergyUICallBack -= OnOpenEnergyRoot;
                GlobalLogic.Instance.OnCloseEnergyUICallBack -= OnCloseEnergyRoot;
                GlobalLogic.Instance.OnSetEnergyNumCallBack -= OnSetEnergyText;
                GlobalLogic.Instance.OnAudioInitCallBack -= OnAudioInit;
                GlobalLogic.Instance.OnPlayVideoCallBack -= OnPlayVideo;
                GlobalLogic.Instance.OnBgmSettingCallBack -= OnBgmSetting;
                GlobalLogic.Instance.OnPlayAudioCallBack -= OnPlayAudio;
                GlobalLogic.Instance.OnButtonPlayVideo -= OnButtonPlayVideo;
                GlobalLogic.Instance.OnNoEnoughEnergy -= OnNoEnoughEnergy;
                GlobalLogic.Instance.OnPlayChangePageAnimCallBack -= OnPlayChangePageAnim;
                GlobalLogic.Instance.OnEnergyImgFillAmountCallBack -= OnEnergyImgFillAmount;
                GlobalLogic.Instance.OnAddEnergyNumCallBack -= OnAddEnergy;
                GlobalLogic.Instance.OnCloseNoEnoughEnergyCallBack -= OnCloseNoEnoughEnergy;
                GlobalLogic.Instance.OnMinEnergyNumCallBack -= OnMinEnergy;
                GlobalLogic.Instance.OnGetEnergyCallBack -= OnGetEnergy;
            }

            if (GameMonoSingleton<TGInterface>.Instance != null)
            {
                GameMonoSingleton<TGInterface>.Instance.OnAdCloseCallBack -= OnWatchVideoOver;
                GameMonoSingleton<TGInterface>.Instance.OnShowAwardADFailCallBack -= OnPlayVideoFail;
            }
        }

        #endregion
    }
}
