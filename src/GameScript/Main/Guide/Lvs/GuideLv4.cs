/*
 * Level 4 guide: control moves along row 4 as the blue cell at 4,4 is pushed left. Init enables
 * 4,4 and disables 3,4 under a left-only limit. The push enables 3,4, disables 2,4 and replaces
 * the limit with -1, then the left hint advances. The handler detaches itself, so later pushes of
 * that cell change nothing here.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv4 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, LEFT);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(4, 4, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(3, 4, false);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_LEFT);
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
                    ((BlueGrid)GameMonoSingleton<GridManager>.Instance.Map[4, 4].Load).OnPushCallBack += BluePush;
                    break;
            }
        }

        protected override void BluePush(BlueGrid blue, GridChild grid)
        {
            base.BluePush(blue, grid);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(3, 4, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 4, false);
            blue.OnPushCallBack -= BluePush;
            ShowGuide(Name, LEFT);
        }

    }
}
