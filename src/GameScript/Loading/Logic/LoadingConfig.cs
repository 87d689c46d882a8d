/*
 * Applies startup platform settings. On Android and in the Windows editor it sets version 0.0.1,
 * opens GameFPS with the same arguments and requests a 1080 by 1920 full-screen resolution. Only
 * Android also keeps the screen awake. Every other platform gets none of these calls.
 */
using GameCode.Common;
using UnityEngine;

namespace GameScript.Loading.Logic{

    public static class LoadingConfig
    {
        public static void Config(){
            if (Application.platform==RuntimePlatform.Android)
            {
                GameVersion.SetVersion(0,0,1);
                GameFPS.Instance.Open(0.5f,40,true);
                Screen.SetResolution(1080,1920,true);
                // NeverSleep stops the device from dimming or locking the screen while the game
                // runs.
                Screen.sleepTimeout=SleepTimeout.NeverSleep;
            }else if (Application.platform==RuntimePlatform.WindowsEditor)
            {
                GameVersion.SetVersion(0,0,1);
                GameFPS.Instance.Open(0.5f,40,true);
                Screen.SetResolution(1080,1920,true);
            }
            

        }



    }

}
