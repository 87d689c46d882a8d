/*
 * Opens the tutorial guide for the selected level once the ready-go sequence ends. Awake
 * subscribes to the game event control's ready-go-over callback, and OnDestroy removes that
 * subscription. The handler adds one to the selected level to build a name such as "Lv81", and
 * OpenGuide calls Init on the matching guide.
 */
using GameCode.Common;
using GameScript.Main.Player;
using GameScript.Main.Map;
using GameScript.Main.Data;
using static GameScript.Main.Guide.GuideManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLvsManager : GameCode.Common.GameMonoSingleton<GuideLvsManager>
    {
        /// <summary>
        /// Guide instances, one per guided level; each must be set before its level opens, since
        /// OpenGuide calls Init on it directly.
        /// </summary>
        public GuideLv1 Lv1;
        public GuideLv2 Lv2;
        public GuideLv4 Lv4;
        public GuideLv6 Lv6;
        public GuideLv7 Lv7;
        public GuideLv16 Lv16;
        public GuideLv31 Lv31;
        public GuideLv51 Lv51;
        public GuideLv71 Lv71;
        public GuideLv81 Lv81;
        public GuideLv82 Lv82;

        private void Awake()
        {
            GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameReadyGoOverCallBack += OnGameReadyGoOver;
        }

        private void OnDestroy()
        {
            // Skips unsubscribing when the event control singleton returns null at teardown.
            if (GameMonoSingleton<GameEventControl.GameEventControl>.Instance != null)
            {
                GameMonoSingleton<GameEventControl.GameEventControl>.Instance.OnGameReadyGoOverCallBack -= OnGameReadyGoOver;
            }
        }

        /// <summary>
        /// ready go 结束后所有方块已可操作，再打开本关的引导，引导自己的锁定才能生效
        /// </summary>
        private void OnGameReadyGoOver()
        {
            // Example: a SelectionLevel of 80 gives "Lv81" and runs Lv81.Init.
            OpenGuide("Lv" + (GameData.SelectionLevel + 1));
        }

        public void OpenGuide(string name)
        {
            // Names with no case, such as "Lv3", open no guide and leave the level unchanged.
            switch (name)
            {
                case "Lv1":
                    Lv1.Init();
                    break;
                case "Lv2":
                    Lv2.Init();
                    break;
                case "Lv4":
                    Lv4.Init();
                    break;
                case "Lv6":
                    Lv6.Init();
                    break;
                case "Lv7":
                    Lv7.Init();
                    break;
                case "Lv16":
                    Lv16.Init();
                    break;
                case "Lv31":
                    Lv31.Init();
                    break;
                case "Lv51":
                    Lv51.Init();
                    break;
                case "Lv71":
                    Lv71.Init();
                    break;
                case "Lv81":
                    Lv81.Init();
                    break;
                case "Lv82":
                    Lv82.Init();
                    break;

            }
        }
    }
}
