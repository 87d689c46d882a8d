/*
 * A plain struct carrying one string array, Values.
 */
using UnityEngine;

namespace GameCode.Flie
{
    public struct GlobalJson
    {
        public string[] Values;

    }
}
