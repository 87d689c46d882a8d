/*
 * Connects the selection button events to the level selection UI. Awake subscribes six handlers,
 * each passing straight on to SelectLevel. When GameData.IsGaming is still set from an earlier
 * visit, Awake then calls AutoStartGame so the panel reappears at once. Subscribing first matters,
 * because AutoStartGame raises the open and page events during that call. OnDestroy removes the
 * handlers while the button event object exists.
 */
using GameCode;
using GameCode.Common;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Main.Data;

namespace GameScript.MainMenu.UI
{
    public class MainMenuUI:GameMonoSingleton<MainMenuUI>
    {
        public MainMenuUISelectLevel SelectLevel;
        private void Awake()
        {
            // If the button event object is missing, nothing subscribes and the panel is never
            // opened automatically.
            if (GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance != null)
            {
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnOpenSelectLevelCallBack +=
                    OnOpenSelectLevel;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnCloseSelectLevelCallBack +=
                    OnCloseSelectLevel;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnNextPageCallBack += OnNextPage;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnLastPageCallBack += OnLastPage;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnPlayPageCallBack += OnPlayPageAnim;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnCloseAllSelectionLevelPageAnim += OnCloseAllSelectionLevelPageAnim;

                if (GameData.IsGaming)
                {
                    GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.AutoStartGame();
                }
            }
        }

        private void OnDestroy()
        {
            if (GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance != null)
            {
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnOpenSelectLevelCallBack -=
                    OnOpenSelectLevel;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnCloseSelectLevelCallBack -=
                    OnCloseSelectLevel;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnNextPageCallBack -= OnNextPage;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnLastPageCallBack -= OnLastPage;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnPlayPageCallBack -= OnPlayPageAnim;
                GameMonoSingleton<MainMenuSelectionButtonEvent>.Instance.OnCloseAllSelectionLevelPageAnim -= OnCloseAllSelectionLevelPageAnim;
            }

        }

        /// <summary>
        /// Only activates the root; the caller fills the items and page right after raising the
        /// event.
        /// </summary>
        private void OnOpenSelectLevel()
        {
            SelectLevel.OpenRoot();
        }

        private void OnCloseSelectLevel()
        {
            GameMonoSingleton<GlobalLogic>.Instance.OnPlayChangeAnim();
            // Hides the root 0.2 s after the change animation starts, then moves escape handling
            // back to OPEN_QUIT_ALERT.
            GameTimer.OpenOnce(0.2f, () =>
            {
                SelectLevel.CloseRoot();
                GameMonoSingleton<GlobalESCController>.Instance.SetOnEscControl(GlobalESCController.OPEN_QUIT_ALERT);
            });
        }

        /// <summary>
        /// openId is the page that ButtonDownNextPage has already advanced to.
        /// </summary>
        private void OnNextPage(int openId)
        {
            SelectLevel.NextPage(openId);
        }

        private void OnLastPage(int openId)
        {
            SelectLevel.LastPage(openId);
        }

        /// <summary>
        /// Stops the animation on visible pages when a level button is pressed.
        /// </summary>
        private void OnCloseAllSelectionLevelPageAnim()
        {
            SelectLevel.ClosePageAnim();
        }

        /// <summary>
        /// Shows one page and hides the rest when the panel opens.
        /// </summary>
        private void OnPlayPageAnim(int id)
        {
            SelectLevel.PlayPageAnim(id);
        }

    }
}
