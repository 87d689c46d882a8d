/*
 * Routes the Escape key to one handler at a time. Screens call SetOnEscControl with one of the
 * codes below to pick that handler, and each call replaces the one before, so the screen that set
 * it last decides what Escape does. Update polls the key every frame and runs the chosen handler.
 * With no handler set, Escape does nothing.
 */
using GameCode.Common;
using GameScript.Global.Logic;
using UnityEngine;

namespace GameScript.Global
{
    public class GlobalESCController : GameMonoSingleton<GlobalESCController>
    {
        #region ① 委托

        /// <summary>
        /// The single handler run on Escape. SetOnEscControl overwrites it rather than adding to
        /// it, and it may be null.
        /// </summary>
        public GameAction OnEscControl;

        #endregion


        #region ②参数

        /// <summary>
        /// Codes accepted by SetOnEscControl. NULL clears the handler, and each other code picks
        /// one handler bound to whatever singleton instance is current at the time of the call.
        /// </summary>
        public const int NULL = -1;
        public const int OPEN_QUIT_ALERT = 0;
        public const int CLOSE_ALERT = 1;
        public const int CLOSE_SELECTION_LEVEL = 2;
        public const int BACK_TO_LEVEL_SELECTION = 3;
        public const int CHANGE_SCENE = 4;
        public const int COLSE_NO_ENOUGH_ENERGY = 5;
        public const int BACK_MAIN_MENU = 6;
        public const int CLOSE_QUIT_APP_ALERT = 7;
        public const int NO_QUIT_LEVEL = 8;

        #endregion


        #region ③ 功能函数

        public void SetOnEscControl(int value)
        {
            // A code outside NULL..NO_QUIT_LEVEL matches no case and leaves the current handler in
            // place.
            switch (value)
            {
                case NULL: // 空方法
                    OnEscControl = null;
                    break;
                case OPEN_QUIT_ALERT: // 退出警告框
                    OnEscControl = GlobalAlertController.Instance.OnOpenQuitAlert;
                    break;
                case CLOSE_ALERT: // 关闭警告框
                    OnEscControl = GlobalAlertController.Instance.OnCloseAlert;
                    break;
                case CLOSE_SELECTION_LEVEL: // 关闭菜单选择界面
                    OnEscControl = MainMenu.MainMenuSelectionButtonEvent.Instance.OnCloseSelectionLeave;
                    break;
                case BACK_TO_LEVEL_SELECTION: // 回到关卡选择界面
                    OnEscControl = MainMenu.MainMenuSelectionButtonEvent.Instance.BackToLevelSelection;
                    break;
                case CHANGE_SCENE: // 切换界面
                    OnEscControl = GlobalAlertController.Instance.ChangeScene;
                    break;
                case COLSE_NO_ENOUGH_ENERGY: // 关闭了体力不足界面
                    OnEscControl = GlobalLogic.Instance.OnCloseNoEnoughEnergy;
                    break;
                case BACK_MAIN_MENU: // 回到主菜单
                    OnEscControl = Main.GameEventControl.GameEventControl.Instance.BackToMainMenuAlert;
                    break;
                case CLOSE_QUIT_APP_ALERT: // 关闭退出游戏界面
                    OnEscControl = GlobalAlertController.Instance.OnCloseQuitAppAlert;
                    break;
                case NO_QUIT_LEVEL: // 继续游戏强制退出前
                    OnEscControl = GlobalAlertController.Instance.NoQuitLevel;
                    break;
            }
        }

        #endregion


        #region ④ MONO

        private void Update()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding Escape runs the
            // handler once.
            if (Input.GetKeyDown(KeyCode.Escape) & OnEscControl != null)
            {
                OnEscControl();
                // Delegates compare equal when their target and method match, so a newly built
                // delegate works for this test. The BUTTON sound plays only if that handler is
                // still set after running.
                if (MainMenu.MainMenuSelectionButtonEvent.Instance != null && OnEscControl == new GameAction(MainMenu.MainMenuSelectionButtonEvent.Instance.OnCloseSelectionLeave))
                {
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.BUTTON, 0f);
                }
            }
        }

        #endregion
    }
}
