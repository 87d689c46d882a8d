/*
 * Level 7 guide: the blue cell at 1,4 is pushed right while 2,4 is blocked. The push unblocks 2,4
 * and 3,4, replaces the right-only limit with -1 and advances the right hint. The handler detaches
 * itself, so only the first push counts.
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv7 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, RIGHT);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(1, 4, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 4, false);
            // DIRECTION_RIGHT matches the hint.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_RIGHT);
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
                    ((BlueGrid)GameMonoSingleton<GridManager>.Instance.Map[1, 4].Load).OnPushCallBack += BluePush;
                    break;
            }
        }

        protected override void BluePush(BlueGrid blue, GridChild grid)
        {
            base.BluePush(blue, grid);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 4, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(3, 4, true);
            blue.OnPushCallBack -= BluePush;
            ShowGuide(Name, RIGHT);
        }

    }
}
