/*
 * Defines integer constants for the loading, main menu and main scenes.
 */
using UnityEngine;

namespace GameScript
{
    public class GameConst
    {
        public const int SCENE_LOADING = 0;
        public const int SCENE_MAIN_MENU = 1;
        public const int SCENE_MAIN = 2;

    }
}
