/*
 * Handles the main menu's level selection buttons and publishes what happened as events, which
 * MainMenuUI forwards to the page UI. GameStart (after a 0.25 delay) or AutoStartGame (at once)
 * opens the panel, unlocks the items of open levels and chooses a page. ButtonDown picks a level
 * and opens a confirm alert whose action is ButtonToLevle, which loads the main scene if energy
 * suffices. Page and unlock progress live in GameData so they carry across scene loads. The escape
 * controller's code is moved to follow whichever panel is showing.
 */
using GameCode;
using GameCode.Common;
using GameCode.Scene;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Main.Data;
using GameScript.MainMenu.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.MainMenu
{
    public class MainMenuSelectionButtonEvent : GameMonoSingleton<MainMenuSelectionButtonEvent>
    {
        public event GameAction OnOpenSelectLevelCallBack = GameEvent.CreateEvent();
        public event GameAction OnCloseSelectLevelCallBack = GameEvent.CreateEvent();
        public event GameAction<int> OnNextPageCallBack = GameEvent<int>.CreateEvent();
        public event GameAction<int> OnLastPageCallBack = GameEvent<int>.CreateEvent();
        public event GameAction<int> OnPlayPageCallBack = GameEvent<int>.CreateEvent();
        public event GameAction OnCloseAllSelectionLevelPageAnim = GameEvent.CreateEvent();
        
        public MainMenuUISelectionItem[] Items;
        public OBJScale[] ItemsScale;

        public Animator EnterGame;


        public Animator MuteAnim;
        public Animator BgmAnim;


        /// <summary>
        /// Level chosen in ButtonDown; ButtonToLevle reads it when the alert is confirmed.
        /// </summary>
        private int levelId;

        /// <summary>
        /// Count of items whose unlock has already been shown. Items below it open without
        /// animation, while later open items get the delayed unlock and raise it by one. It is
        /// stored back in GameData after each opening.
        /// </summary>
        private int needOpenLock;

        /// <summary>
        /// Set once the panel has opened; the page buttons do nothing until then.
        /// </summary>
        private bool isGameStart;

        /// <summary>
        /// Set when a level load starts, so a repeated confirm cannot start another load.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Blocks ButtonDown while a level is loading; it is cleared when the panel opens again.
        /// </summary>
        private bool isToLeveling;

        private int level;

        /// <summary>
        /// Current page index, kept within 0 to 5 by the page buttons.
        /// </summary>
        private int pageId;

        public Image BgmMuteImg;
        public Image OtherAudioMuteImg;
        public void GameStart()
        {
            isToLeveling = false;
            isGameStart = false;
            // Clearing this lets the first delayed unlock in this opening play its sound again.
            GameData.SetOpenSelectionOpenLockAudio(false);
            
            GameMonoSingleton<MainMenuPlayerController>.Instance.SetIsCanInput(true);
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayChangeAnim();
            EnterGame.Play("EnterGame");
            needOpenLock = GameData.CurrentNeddOpenLockId;
            pageId = GameData.CurrentPageId;

            // Starts at -1, so the count ends as the number of open levels minus one. At 18 levels
            // per page, 20 open levels give 19 / 18 = page 1, exactly 18 give page 0, and none
            // give -1 / 18 = 0.
            var nowOpenLevel = -1;

            for (int i = 0; i < GameData.LevelMessages.Length; i++)
            {
                if (GameData.LevelMessages[i].Status == 1)
                {
                    nowOpenLevel++;
                }
            }

            pageId = nowOpenLevel / 18;


            GameTimer.OpenOnce(0.25f, ()=>
            {
                OnOpenSelectLevelCallBack();//打开关卡选择面板
                GameMonoSingleton<GlobalLogic>.Instance.OpenEnergyUI();
                
                // LevelMessages must have at least Items.Length entries.
                // GameData.CurrentNeddOpenLockId is written only after the loop, so the zero check
                // holds for the whole pass. Example: on a first visit (id 0) with 5 open levels,
                // all five open plainly and needOpenLock ends at 5; next time, with 6 open, items
                // 0 to 4 open plainly and item 5 gets the delayed unlock, leaving 6.
                for (int i = 0; i < Items.Length; i++)
                {
                    if (GameData.LevelMessages[i].Status == 1)
                    {
                        if (GameData.CurrentNeddOpenLockId == 0)
                        {
                            Items[i].Open(false);
                            needOpenLock++;
                        }
                        else if (i < needOpenLock)
                        {
                            Items[i].Open(false);
                        }
                        else
                        {
                            Items[i].Open(true);
                            needOpenLock++;
                        }
                    }
                }

                // PlayPageAnim also stores this page as GameData's current page.
                OnPlayPageCallBack(pageId);

                isGameStart = true;
                GameData.SetIsGaming(true);
                GameData.SetCurrentNeddOpenLockId(needOpenLock);
                // Escape code CLOSE_SELECTION_LEVEL belongs to the open selection panel;
                // ButtonDown's alert moves it to BACK_TO_LEVEL_SELECTION.
                GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.CLOSE_SELECTION_LEVEL);
            });
        }


        /// <summary>
        /// Reopens the panel immediately, without the change animation, button sound or delay. It
        /// picks the page from the last selected level rather than from the open-level count.
        /// </summary>
        public void AutoStartGame()
        {
            GameData.SetOpenSelectionOpenLockAudio(false);
            GameMonoSingleton<MainMenuPlayerController>.Instance.SetIsCanInput(true);
            isToLeveling = false;
            needOpenLock = GameData.CurrentNeddOpenLockId;
            pageId = GameData.CurrentPageId;
            level = GameData.SelectionLevel;
            // Moves at most one page toward the selected level's page, capped at 5. Example: page
            // 1 with level 40 (40 / 18 = 2) moves to page 2, while a level on the current or an
            // earlier page keeps the current page.
            if (level / 18 > pageId)
            {
                if (GameData.CurrentPageId >= 5)
                {
                    pageId = 5;
                }
                else
                {
                    pageId = GameData.CurrentPageId + 1;
                }
            }
            else
            {
                pageId = GameData.CurrentPageId;
            }
            GameData.SetCurrentPageId( pageId);
            
            OnOpenSelectLevelCallBack();//打开关卡选择面板
            GameMonoSingleton<GlobalLogic>.Instance.OpenEnergyUI();
                
            for (int i = 0; i < Items.Length; i++)
            {
                if (GameData.LevelMessages[i].Status == 1)
                {
                    if (GameData.CurrentNeddOpenLockId == 0)
                    {
                        Items[i].Open(false);
                        needOpenLock++;
                    }
                    else if (i < needOpenLock)
                    {
                        Items[i].Open(false);
                    }
                    else
                    {
                        Items[i].Open(true);
                        needOpenLock++;
                    }
                }
            }

            OnPlayPageCallBack(GameData.CurrentPageId);

            isGameStart = true;
            GameData.SetIsGaming(true);
            GameData.SetCurrentNeddOpenLockId(needOpenLock);
            GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.CLOSE_SELECTION_LEVEL);

        }
        
        /// <summary>
        /// Only open levels (Status 1) react beyond the button sound. All page animations stop, the
        /// chosen item scales, and once it reports centred the confirm alert opens with
        /// ButtonToLevle as its action. OnCenter is assigned rather than added, so repeated presses
        /// leave a single handler.
        /// </summary>
        public void ButtonDown(int id)
        {
            if (!isToLeveling)
            {
                GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);
                if (GameData.LevelMessages[id].Status == 1)
                {
                    levelId = id;
                    GameData.SetSelectionLevel(id);
                    OnCloseAllSelectionLevelPageAnim();
                    ItemsScale[id].Open();
                    ItemsScale[id].OnCenter = () =>
                    {
                        GameMonoSingleton<GlobalAlertController>.Instance.OnOpenAlert(AlertType.ToLevelAlert,
                            ButtonToLevle);
                        GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.BACK_TO_LEVEL_SELECTION);
                    };
                }
            }
        }

        public void ButtonToLevle()
        {

            // Confirm does nothing while the item's unlock is still pending (IsOpen turns true
            // only after its delay) or while a load is already running.
            if (GameData.Energy >= GameData.ConsumeEnergy)
            {
                if (Items[levelId].IsOpen && !isLoading)
                {
                    isToLeveling = true;
                    GameMonoSingleton<GlobalAlertController>.Instance.OnCloseAlertLoadScene();
                    isLoading = true;
                    GameData.SetSelectionLevel(levelId);
                    // Loads the main scene asynchronously from the main menu; SelectionLevel is
                    // written just before the load.
                    GameSceneManager.LoadAsync(GameConst.SCENE_MAIN_MENU, GameConst.SCENE_MAIN);
                }
            }            
            else
            {
                GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);
                
                GameMonoSingleton<GlobalLogic>.Instance.NoEnoughEnergy();
            }
        }


        public void BackToLevelSelection()
        {
            GameMonoSingleton<GlobalAlertController>.Instance.OnCloseAlert();
            GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.CLOSE_SELECTION_LEVEL);
        }

        /// <summary>
        /// Clearing IsGaming stops MainMenuUI.Awake from reopening the panel on the next main menu
        /// load, and the page restarts at 0.
        /// </summary>
        public void OnCloseSelectionLeave()
        {
            isGameStart = false;
            GameMonoSingleton<MainMenuPlayerController>.Instance.SetIsCanInput(false);
            
            GameData.SetCurrentPageId(0);
            GameData.SetIsGaming(false);
            OnCloseSelectLevelCallBack();//关闭关卡选择面板
        }

        public void BackToEnergyAlert()
        {
            GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.BACK_TO_LEVEL_SELECTION);
        }

        public void PlayVideo()
        {
            GameMonoSingleton<GlobalLogic>.Instance.PlayVideo();
        }

        public void BackToMainMenu()
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);
            OnCloseSelectionLeave();
            // Reloads the main menu scene 0.25 after the panel starts closing.
            GameTimer.OpenOnce(0.25f, () =>
            {
                GameSceneManager.Load(GameConst.SCENE_MAIN_MENU, GameConst.SCENE_MAIN_MENU);
            });
        }

        /// <summary>
        /// There are six pages, 0 to 5. pageId changes at once, while the page UI switches 0.25
        /// later.
        /// </summary>
        public void ButtonDownNextPage()
        {
            if (isGameStart)
            {
                if (pageId < 5)
                {
                    GameMonoSingleton<GlobalLogic>.Instance.OnPlayChangeAnim();
                    pageId++;
                    OnNextPageCallBack(pageId);
                }
            }
        }

        public void ButtonDownLastPage()
        {
            if (isGameStart)
            {
                if (pageId > 0)
                {
                    GameMonoSingleton<GlobalLogic>.Instance.OnPlayChangeAnim();
                    pageId--;
                    OnLastPageCallBack(pageId);
                }
            }
        }

        /// <summary>
        /// Keeps the mute images matching the audio settings every frame, so changes made anywhere
        /// also show here.
        /// </summary>
        private void Update()
        {
            MuteImgAtictve();
        }

        public void OtherAudioSetting()
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);
            // Restarts the press animation from its beginning and applies it at once; the setting
            // itself flips 0.1 later.
            MuteAnim.Play("mutePress",0,0);
            MuteAnim.Update(0);//update是为了立即更新动画
            GameTimer.OpenOnce(0.1f, () =>
            {
                // Only the open and close values toggle; any other stored value stays as it is,
                // though OnAudioSetting still runs.
                if (GameData.OtherAudioStatus == (int) AudioSetting.close)
                {
                    GameData.SetOtherAudioStatus((int) AudioSetting.open);
                }
                else if(GameData.OtherAudioStatus == (int) AudioSetting.open)
                {
                    GameData.SetOtherAudioStatus((int) AudioSetting.close);
                }
                GameMonoSingleton<GlobalLogic>.Instance.OnAudioSetting();
            });
        }

        public void BgmSetting()
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayAudio(AudioConst.BUTTON);

            BgmAnim.Play("bgmPress",0,0);
            BgmAnim.Update(0);//update是为了立即更新动画
            GameTimer.OpenOnce(0.1f, () =>
            {
                if (GameData.BGMStatus == (int) AudioSetting.close)
                {
                    GameData.SetBGMStatus((int) AudioSetting.open);
                }
                else if(GameData.BGMStatus == (int) AudioSetting.open)
                {
                    GameData.SetBGMStatus((int) AudioSetting.close);
                }
                GameMonoSingleton<GlobalLogic>.Instance.OnAudioSetting();
            });
        }

        /// <summary>
        /// Each image is shown while its setting is open and hidden while it is closed. SetActive
        /// is called only when the state differs.
        /// </summary>
        private void MuteImgAtictve()
        {
            if (GameData.BGMStatus == (int) AudioSetting.close)
            {
                if (BgmMuteImg.gameObject.activeSelf)
                {
                    BgmMuteImg.gameObject.SetActive(false);
                }
            }
            else if (GameData.BGMStatus == (int) AudioSetting.open)
            {
                if (!BgmMuteImg.gameObject.activeSelf)
                {
                    BgmMuteImg.gameObject.SetActive(true);
                }
            }
            if (GameData.OtherAudioStatus == (int) AudioSetting.close)
            {
                if (OtherAudioMuteImg.gameObject.activeSelf)
                {
                    OtherAudioMuteImg.gameObject.SetActive(false);
                }
            }
            else if (GameData.OtherAudioStatus == (int) AudioSetting.open)
            {
                if (!OtherAudioMuteImg.gameObject.activeSelf)
                {
                    OtherAudioMuteImg.gameObject.SetActive(true);
                }
            }
        }

        public void Close()
        {
            Application.Quit();
            GameMonoSingleton<GlobalLogic>.Instance.CloseEnergyUI();
        }
    }
}
