/*
 * Level 6 guide: a down hint and a down-only limit hold until the red cell at 2,6 changes
 * position. Then the hint advances, the limit is replaced with -1 and the handler detaches.
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv6 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, DOWN);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2,6,true);
            // DIRECTION_DOWN matches the hint.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_DOWN);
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
                    ((RedGrid)GameMonoSingleton<GridManager>.Instance.Map[2, 6].Load).OnPosisitonChangeCallBack += RedDown;
                    break;
            }
        }

        protected override void RedDown(int lx, int ly, RedGrid red)
        {
            base.RedDown(lx, ly, red);
            ShowGuide(Name, DOWN);
            // Enables 2,6 again, the same value Init set.
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 6, true);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            red.OnPosisitonChangeCallBack -= RedDown;
        }
    }
}
