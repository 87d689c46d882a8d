/*
 * Holds the integer codes the global scripts share. Scene indexes are compared with
 * GameSceneManager.Current, sound indexes select entries in GlobalAudioController.Audios, and
 * back-key and alert codes alias constants of GlobalESCController and GlobalAlertController.
 */
using UnityEngine;
namespace GameScript.Global{

    public static class ScenseConst
    {

        /// <summary>
        /// These scene indexes are compared with GameSceneManager.Current, and ChangeScene loads
        /// index 1 from index 2.
        /// </summary>
        public const int MAIN_MENU_SCENE=1;

        public const int MAIN_GAME_SCENE=2;

    }

    /// <summary>
    /// Each value indexes GlobalAudioController.Audios, so that array's order must match. BG is the
    /// one index PlayAudio sends to the looping music channel instead of playing once.
    /// </summary>
    public class AudioConst{

        public const int HINDER=0;
        
        public const int GET_COINS=1;

        public const int GAME_OVER=2;

        public const int OPEN_LOCK=3;

        public const int ALERT=4;

        public const int BUTTON=5;

        public const int PUSH_OTHER=6;

        public const int MOVE=7;

        public const int GET_ENERGY=8;

        public const int BLOCK_CLICK=9;

        public const int GET_KEY=10;

        public const int BG=11;

        public const int WIN=12;

        public const int OPEN_LOCK_FAIL=13;

        public const int ADD_ENERGY=14;

        public const int CHANGE=15;

        public const int READY_START=16;

        public const int SELECTION_OPEN_LOCK=17;


    }


    /// <summary>
    /// 返回键控制：按设置它的场合命名的 GlobalESCController 代码
    /// </summary>
    public static class ESCControlType
    {
        /// <summary>
        /// Each code aliases a GlobalESCController constant, so the numbers themselves live there;
        /// the alert controller and LoadingLogic pass these to SetOnEscControl.
        /// </summary>
        public const int GAME_CONTROL=GlobalESCController.OPEN_QUIT_ALERT;

        public const int ALERT_CONTROL=GlobalESCController.CLOSE_ALERT;

        public const int MAIN_MENU_CONTROL=GlobalESCController.CLOSE_SELECTION_LEVEL;

        public const int CLOSE_ALERT_CONTROL=GlobalESCController.CLOSE_QUIT_APP_ALERT;

        public const int QUIT_LEVEL_ALERT_CONTROL=GlobalESCController.NO_QUIT_LEVEL;

        public const int CONTROL_USE_UPDATE=GlobalESCController.BACK_MAIN_MENU;

    }

    /// <summary>
    /// Lets callers name the level-entry alert index without referring to GlobalAlertController
    /// directly.
    /// </summary>
    public static class AlertType{

        /// <summary>
        /// 进入关卡的确认框，唯一为 ButtonToLevel 保留回调的弹窗
        /// </summary>
        public const int ToLevelAlert=GlobalAlertController.MAIN_MENU_ENERGY_ALERT;

    }

    /// <summary>
    /// 声音开关，与 GameData.ON/OFF、OPEN/MUTE 相同
    /// </summary>
    public enum AudioSetting{

        open=0,

        close=1

    }

    
}
