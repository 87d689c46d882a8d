/*
 * Waits for the BlockClickGrid at 0,4 to raise OnDeadCallBack, keeping control at 0,5 and 1,0 off
 * until then. The handler advances the tap hint, re-enables both cells and detaches itself, so the
 * guide reacts once.
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    /// <summary>
    /// Level 71: clear the tap block at 0,4, then unlock 0,5 and 1,0.
    /// </summary>
    public class GuideLv71 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(0, 5, false);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(1, 0, false);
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
            switch (step)
            {
                case 0:
                    ((BlockClickGrid)GameMonoSingleton<GridManager>.Instance.Map[0, 4].Load).OnDeadCallBack += BlockClickDead;
                    break;
            }
        }
        protected override void BlockClickDead(BlockClickGrid click)
        {
            base.BlockClickDead(click);
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(0, 5, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(1, 0, true);
            click.OnDeadCallBack -= BlockClickDead;
        }
    }
}
