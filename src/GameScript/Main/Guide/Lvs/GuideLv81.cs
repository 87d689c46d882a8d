/*
 * Runs a two-step guide that limits the player to moving down. Init shows the first hint and hooks
 * the green block at (2,2); that block's move hooks the block at (2,1); when that block crosses
 * the scene, the guide ends by passing -1 to SetOnlyDirection. ShowGuide and NextGuide share
 * guideNum, so each ShowGuide call arms the next step's callback and then advances the count.
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using UnityEngine;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv81 : GuideManager
    {
        /// <summary>
        /// Index of the next step NextGuide will arm; ShowGuide stops arming steps once it reaches
        /// GuideNumber.
        /// </summary>
        private int guideNum;
        public override void Init()
        {
            base.Init();

            guideNum = 0;
            ShowGuide(Name, DOWN);

            GameCode.Common.GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_DOWN);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 5, false);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 2, true);
        }
        protected override void ShowGuide(string name, int modeIndex)
        {
            base.ShowGuide(name, modeIndex);
            // Trace: Init calls this with guideNum 0 and arms step 0, GreenMoveDown arms step 1,
            // and GreenCrossSceneDown raises the count to 3 through step 2, which NextGuide has no
            // case for.
            if (guideNum < GuideNumber)
            {
                NextGuide(guideNum);
                guideNum++;
            }
        }

        protected override void NextGuide(int step)
        {
            base.NextGuide(step);
            // Each case casts the cell's Load to GreenGrid without a check, so that cell must hold
            // a green block; steps above 1 arm nothing.
            switch (step)
            {
                case 0:
                    {
                        ((GreenGrid)GameCode.Common.GameMonoSingleton<GridManager>.Instance.Map[2, 2].Load).OnMoveCallBack += GreenMoveDown;
                        break;
                    }
                case 1:
                    {
                        ((GreenGrid)GameCode.Common.GameMonoSingleton<GridManager>.Instance.Map[2, 1].Load).OnCrossSceneCallBack += GreenCrossSceneDown;
                        break;
                    }
            }
        }


        protected override void GreenMoveDown(int lx, int ly, GreenGrid green)
        {
            base.GreenMoveDown(lx, ly, green);
            ShowGuide(Name, DOWN);

            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 5, false);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 1, true);
            GameCode.Common.GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_DOWN);
            // Removing the handler keeps a later move of the same block from re-running this step
            // and advancing guideNum again.
            green.OnMoveCallBack -= GreenMoveDown;
        }

        protected override void GreenCrossSceneDown(int lx, int ly, GreenGrid green)
        {
            base.GreenCrossSceneDown(lx, ly, green);
            ShowGuide(Name, DOWN);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 5, true);
            GameCode.Common.GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 0, true);
            GameCode.Common.GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            green.OnCrossSceneCallBack -= GreenCrossSceneDown;
        }
    }
}
