/*
 * Waits for the BlueRedChangeGrid at 2,4 to raise OnChangeCallBack, keeping control at 0,7 and 4,6
 * off until then. This level sets no direction limit. The handler advances the tap hint,
 * re-enables both cells and detaches itself.
 */
using GameCode.Common;
using GameScript.Main.Map;
using GameScript.Main.Player;
using System.Collections.Generic;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide.Lvs
{
    /// <summary>
    /// Level 51: tap the swap cell at 2,4, then unlock 0,7 and 4,6.
    /// </summary>
    public class GuideLv51 : GuideManager
    {

        private int guideNum;
        public override void Init()
        {
            base.Init();
            guideNum = 0;
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(0, 7, false);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(4,6,false);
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
                    ((BlueRedChangeGrid)GameMonoSingleton<GridManager>.Instance.Map[2, 4].Load).OnChangeCallBack += BlueRedChange;
                    break;
            }
        }
        protected override void BlueRedChange(BlueRedChangeGrid change, List<GridChild> changelist)
        {
            base.BlueRedChange(change, changelist);
            // The tap hint moves to the next child; NextGuide has no case for step 1, so no
            // further handler is armed.
            ShowGuide(Name, CLICK);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(0, 7, true);
            GameMonoSingleton<GridManager>.Instance.SetGridControlTrigger(4, 6, true);
            change.OnChangeCallBack -= BlueRedChange;
        }
    }
}
