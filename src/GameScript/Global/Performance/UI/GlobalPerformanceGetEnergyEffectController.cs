/*
 * Re-arms every entry of GetEnergys, so each one plays its ADD_ENERGY sound again on its next
 * active frame.
 */
using UnityEngine;

namespace GameScript.Global.Performance.UI
{
    public class GlobalPerformanceGetEnergyEffectController : MonoBehaviour
    {
        public GlobalPerformanceGetEnergy[] GetEnergys;

        public void Init()
        {
            for (var i = 0; i < GetEnergys.Length; i++) GetEnergys[i].Init();
        }
    }
}
