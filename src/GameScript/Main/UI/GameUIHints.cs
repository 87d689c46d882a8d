/*
 * Shows a level's hint panel and hides it on the first touch.
 */
using GameCode.Common;
using UnityEngine;

namespace GameScript.Main.UI
{
    public class GameUIHints:GameBaseObject
    {
        public Transform Lv1Hints;

        private Transform currentHints; 

        /// <summary>
        /// Only "lv1" has a panel; any other id does nothing, and a null lv throws.
        /// </summary>
        public void OpenHints(string lv)
        {
            if (lv.Equals("lv1"))
            {
                Lv1Hints.gameObject.SetActive(true);
                currentHints = Lv1Hints;
            }
        }

        private void Update()
        {
            TimerUpdate();
            if (Input.touchCount > 0 && currentHints != null)
            {
                currentHints.gameObject.SetActive(false);
            }
        }
    }
}
