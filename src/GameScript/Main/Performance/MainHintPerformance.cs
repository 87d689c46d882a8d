/*
 * Holds a grid cell reference and a name that defaults to "None".
 */
using static GameScript.Main.Map.GridManager;
using UnityEngine;

namespace GameScript.Main.Performance
{
    public class MainHintPerformance : MonoBehaviour
    {
        public GridChild Grid;
        public string GopName = "None";
    }
}
