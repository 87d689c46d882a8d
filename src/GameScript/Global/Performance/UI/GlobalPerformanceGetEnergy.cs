using GameCode.Common;
using GameScript.Global.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Global.Performance.UI
{
    /// <summary>
    /// Plays the ADD_ENERGY sound once, on the first frame the object is active. Init arms it
    /// again for the next showing.
    /// </summary>
    public class GlobalPerformanceGetEnergy : MonoBehaviour
    {
        private bool isOpenAudio;

        public void Init()
        {
            isOpenAudio = false;
        }

        private void Update()
        {
            if (gameObject.activeSelf && !isOpenAudio)
            {
                isOpenAudio = true;
                GlobalLogic.Instance.OnPlayAudio(AudioConst.ADD_ENERGY, 0f);
            }
        }
    }
}
