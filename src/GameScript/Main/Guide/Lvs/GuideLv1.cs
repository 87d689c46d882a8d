/*
 * Level 1 guide, advanced by a chain of events where each handler arms the next. A tap hint waits
 * for the first touch release, a repeated-tap hint waits for the next release, and an up hint
 * waits for the blue cell at 2,2 to move. Each ShowGuide call advances the overlay and, while
 * guideNum is below GuideNumber, attaches the next handler through NextGuide. Each handler
 * detaches itself so it fires once, and with GuideNumber below 3 the later handlers are never
 * attached.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript.Main.Map;
using GameScript.Main.Player;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv1 : GuideManager
    {
        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, CLICK);
            // This runs after ShowGuide, so control at 2,2 is off while the first tap hint shows.
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 2, false);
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
                case 1:
                    // Added while the touch-leave event is being raised for TouchToTouch; C#
                    // invokes the delegate list as it stood, so TouchToOther first runs on the
                    // following release.
                    GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack += TouchToOther;
                    break;
                case 2:
                    ((BlueGrid)GameMonoSingleton<GridManager>.Instance.Map[2, 2].Load).OnPosisitonChangeCallBack += BlueUp;
                    break;
            }
        }
        protected override void BlueUp(int lx, int ly, BlueGrid blue)
        { 
            base.BlueUp(lx, ly, blue);
            ShowGuide(Name, UP);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 3, true);
            // -1 replaces the DIRECTION_UP limit set in TouchToOther.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            blue.OnPosisitonChangeCallBack-= BlueUp;
        }
        protected override void TouchToTouch(GameFingerInput.Finger finger)
        {
            base.TouchToTouch(finger);
            ShowGuide(Name, CLICKS);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 2, false);
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack -= TouchToTouch;
        }
        protected override void TouchToOther(GameFingerInput.Finger finger)
        {
            base.TouchToOther(finger);
            ShowGuide(Name, UP);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 2, true);
            // DIRECTION_UP matches the upward hint shown above.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_UP);
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack -= TouchToOther;
        }
    }
}
