/*
 * Moves the guide from a left hint to a tap hint through one touch-leave handler. The handler
 * ignores finger, so it reacts to the first touch release after Init whatever was touched, then
 * lifts the direction limit and detaches.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    /// <summary>
    /// Level 31: left move at 1,1, then one touch release, then a tap hint with movement
    /// unrestricted.
    /// </summary>
    public class GuideLv31 : GuideManager
    {
        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, LEFT);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(1, 1, true);
            // DIRECTION_LEFT matches the first hint.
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
                    GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack += TouchToTouch;
                    break;
            }
        }
        

        protected override void TouchToTouch(GameFingerInput.Finger finger)
        {
            base.TouchToTouch(finger);
            ShowGuide(Name, CLICK);
            // Control at 1,1 is set true again, the same value as in Init; only the direction
            // limit changes.
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(1, 1, true);
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack -= TouchToTouch;
        }
    }
}
