/*
 * Starts Move and, when Move's OnOver fires, passes the same key cell and object to OverToTarget.
 */
using GameCode.Common;
using static GameScript.Main.Map.GridManager;
using UnityEngine;

namespace GameScript.Main.Performance
{
    public class MainGetKeyEffectPerformance : MonoBehaviour
    {
        public OBJMove Move;

        public GameAction<KeyGrid,GameObject> OverToTarget;

        public void OpenScript(KeyGrid key,GameObject obj)
        {
            Move.Open(0);
            Move.OnOver = () => {
                OverToTarget(key,obj);
            };
        }
    }
}
