/*
 * Level 2 guide: one left push of the blue cell at 3,2 gives control to 2,2, replaces the
 * left-only limit with -1 and advances the left hint. NextGuide has only step 0, so a GuideNumber
 * above 1 just increments guideNum.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv2 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, LEFT);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(3, 2, true);
            // DIRECTION_LEFT is the only direction allowed until the push.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_LEFT);
        }
        protected override void ShowGuide(string name, int modeIndex)
        {
            base.ShowGuide(name, modeIndex);
            if (guideNum < GuideNumber)
            {
                NextGuide(guideNum);
                guideNum ++;
            }
        }
        protected override void NextGuide(int step)
        {
            base.NextGuide(step);
            switch (step)
            {
                case 0:
                    ((BlueGrid)GameMonoSingleton<GridManager>.Instance.Map[3, 2].Load).OnPushCallBack += BluePush;
                    break;
            }
        }
        protected override void BluePush(BlueGrid blue, GridChild grid)
        {
            base.BluePush(blue, grid);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 2, true);
            // Detaching makes the push count once; ShowGuide comes last, after the grid and
            // direction changes.
            blue.OnPushCallBack -= BluePush;
            ShowGuide(Name, LEFT);
        }
     
    }
}
