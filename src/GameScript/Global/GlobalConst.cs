using UnityEngine;
using UIFramework;
namespace GameScript.Global{

    public static class ScenseConst
    {

        /// <summary>
        /// These scene indexes are compared with GameSceneManager.Current, and index 2 is also
        /// loaded directly by ChangeScene.
        /// </summary>
        public const int MAIN_MENU_SCENE=1;

        public const int MAIN_GAME_SCENE=2;

    }

    public class AudioConst{

        /// <summary>
        /// Each value is an index into GlobalAudioController.Audios, so the inspector array must
        /// follow this order and hold at least 18 entries.
        /// </summary>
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

    
}
