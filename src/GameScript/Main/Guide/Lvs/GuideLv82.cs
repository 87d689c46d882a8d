/*
 * Runs a one-step guide that limits the player to moving up. When the green block at (2,4) crosses
 * the scene, it enables the grid trigger at (2,6) and passes -1 to SetOnlyDirection. Init resets
 * guideNum and calls ShowGuide, which arms that cross-scene callback through NextGuide(0).
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using UnityEngine;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv82 : GuideManager
    {
        private int guideNum;

        public override void Init()
        {
            base.Init();
            guideNum = 0;
           ShowGuide(Name, UP);

            GameCode.Common.GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_UP);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 4, true);

        }
        protected override void ShowGuide(string name, int modeIndex)
        {
            base.ShowGuide(name, modeIndex);
            if (guideNum < GuideNumber)
            {
                NextGuide(guideNum);
                guideNum++;
            }
        }

        protected override void NextGuide(int step)
        {
            base.NextGuide(step);
            // Only step 0 arms a callback; the second ShowGuide call from GreenCrossSceneUp
            // advances guideNum without hooking anything.
            if (step == 0)
            {
                ((GreenGrid)GameCode.Common.GameMonoSingleton<GridManager>.Instance.Map[2, 4].Load).OnCrossSceneCallBack += GreenCrossSceneUp;
            }
        }
        protected override void GreenCrossSceneUp(int lx, int ly, GreenGrid green)
        {
            base.GreenCrossSceneUp(lx, ly, green);
            ShowGuide(Name, UP);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 6, true);
            GameCode.Common.GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            // Unsubscribing makes this handler run once for that block.
            green.OnCrossSceneCallBack -= GreenCrossSceneUp;
        }
    }
}
