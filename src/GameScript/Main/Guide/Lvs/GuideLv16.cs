/*
 * Level 16 guide: an up move of the blue cell at 2,0, then a touch release, then a tap on the lock
 * at 2,5. The lock's control stays closed until TouchToTouch opens it, and GlodLock is attached in
 * that same ShowGuide call, so the lock can finish the guide only after the release. Handlers run
 * in the order BlueUp, TouchToTouch, GlodLock, not in file order, and with GuideNumber below 3 the
 * later ones are never attached.
 */
using GameScript.Main.Map;
using static GameScript.Main.Map.GridManager;
using GameScript.Main.Player;
using GameCode.Common;
using GameCode.FingerInput;

namespace GameScript.Main.Guide.Lvs
{
    public class GuideLv16 : GuideManager
    {
        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, UP);
            // Grid movement is switched on, and 2,0 is given control while the direction is
            // limited to up.
            GameMonoSingleton<GridManager>.Instance.SetGridMoveTrigger(true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2,0,true);
            ((GridLock)GameMonoSingleton<GridManager>.Instance.Map[2, 5].Load).CloseControl();
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(DIRECTION_UP);
            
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
                    ((BlueGrid)GameMonoSingleton<GridManager>.Instance.Map[2, 0].Load).OnPosisitonChangeCallBack += BlueUp;
                    break;
                case 1:
                    GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack += TouchToTouch;
                    break;
                case 2:
                    ((GridLock)GameMonoSingleton<GridManager>.Instance.Map[2, 5].Load).OnClickCallBack += GlodLock;
                    break;
            }
        }

        protected override void GlodLock(GridLock glodLock)
        {
            base.GlodLock(glodLock);
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 1, true);
            // The up-only limit from Init lasts until the lock is tapped.
            GameMonoSingleton<PlayerControl>.Instance.SetOnlyDirection(-1);
            glodLock.OnClickCallBack -= GlodLock;
        }

        protected override void BlueUp(int lx, int ly, BlueGrid blue)
        {
            base.BlueUp(lx, ly, blue);
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 1, false);
            ((GridLock)GameMonoSingleton<GridManager>.Instance.Map[2, 5].Load).CloseControl();
            blue.OnPosisitonChangeCallBack -= BlueUp;
        }
        protected override void TouchToTouch(GameFingerInput.Finger finger)
        {
            base.TouchToTouch(finger);
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(2, 1, false);
            ((GridLock)GameMonoSingleton<GridManager>.Instance.Map[2, 5].Load).OpenControl();
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack -= TouchToTouch;
        }
    }
}
