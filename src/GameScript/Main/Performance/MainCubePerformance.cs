/*
 * Eases the object's local position toward the point given to MoveTo: each Update lerps part of
 * the remaining gap, then snaps exactly onto the target once close.
 */
using GameCode;
using GameCode.Common;
using UnityEngine;

namespace GameScript.Main.Performance
{
    public class MainCubePerformance : MonoBehaviour
    {
        bool isMove = false;
        Vector3 moveToTarget;

        public void MoveTo(Vector3 pos)
        {
            isMove = true;
            moveToTarget = pos;
        }

        private void Update()
        {
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
            MoveLogic();
        }

        protected virtual void MoveLogic()
        {
            if (isMove)
            {
                Vector3 curPos = transform.localPosition;
                Vector3 tarPos = moveToTarget;

                //自动对齐
                transform.localPosition = Vector3.Lerp(curPos, tarPos, Time.deltaTime * 10f);

                // Tested on the position before this frame's lerp. At 60 fps, t is about 0.0167 ×
                // 10, so each frame closes roughly a sixth of the gap, and without this snap the
                // object would never land exactly.
                if (Vector3.Distance(curPos, tarPos) < 0.01f)
                {
                    isMove = false;
                    transform.localPosition = moveToTarget;
                }
            }
        }
    }
}
