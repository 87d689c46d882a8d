/*
 * Runs the loading scene's start-up in one OnEntry call. It applies platform config, initialises
 * TGInterface, sets the level file's version and loads the five save files so GameData is filled.
 * It then fires OnFileLoadFinishCallBack, sets the back key to GAME_CONTROL and starts the async
 * switch to the main menu scene.
 */
using GameCode.Common;
using GameCode.Scene;
using GameScript.Loading.File;
using GameScript.Global;
using TG;

namespace GameScript.Loading.Logic{

    public class LoadingLogic : GameLogic<LoadingLogic>
    {

        /// <summary>
        /// Invoked once in OnEntry, after every file Load has returned.
        /// </summary>
        public event GameAction OnFileLoadFinishCallBack=GameEvent.CreateEvent();

        protected override void OnEntry()
        {
            LoadingConfig.Config();
            TGInterface.Instance.Init();
            // The version is set before Load so the level file is read with the current version.
            LoadingFileLevel.Instance.SetVersion(GameVersion.CurrentVersion);
            LoadingFileLevel.Instance.Load();
            PlayerEnergyFile.Instance.Load();
            QuitTimeFile.Instance.Load();
            CountDownTimeFile.Instance.Load();
            AudioSettingFile.Instance.Load();
            OnFileLoadFinishCallBack.Invoke();
            GlobalESCController.Instance.SetOnEscControl(ESCControlType.GAME_CONTROL);
            // Starts only after the loads and the callback, so the menu scene starts with GameData
            // already filled.
            GameSceneManager.LoadAsync(GameConst.SCENE_LOADING,GameConst.SCENE_MAIN_MENU);
        }

        protected override void OnLeave()
        {
            
        }

        protected override void OnUpdate()
        {
            
        }
    }
}
