/*
 * Looks up a layer index by name through LayerMask.NameToLayer, which returns -1 for an unknown
 * name.
 */
using UnityEngine;

namespace GameCode.Common
{
    /// <summary>
    /// 根据Tag和Layer之间的意义相同 统一
    /// </summary>
    public class GameTagAndLayer
    {
        public static int GetLayer(string layerName)
        {
            return LayerMask.NameToLayer(layerName);
        }
    }
}
