/*
 * Plays the cube's animator states by name: a move state chosen from a GridManager direction
 * constant, a lock-failure state, or a colour-change state.
 */
using GameScript.Main.Map;
using GameScript.Main.Performance;
using UnityEngine;

namespace GameScript.Main.Anim
{
    /// <summary>
    /// 方块的动画：移动、开锁失败、变色
    /// </summary>
    public class MainCubeAnimController : MainCubePerformance
    {
        public Animator SelfAnim;

        /// <summary>
        /// GridManager.DIRECTION_UP 上，DIRECTION_DOWN 下，DIRECTION_LEFT 左，DIRECTION_RIGHT 右
        /// </summary>
        public void PlayMoveAnim(int dir)
        {
            // A value that matches none of the four constants plays nothing, and the current state
            // keeps running.
            if (dir == GridManager.DIRECTION_UP)
            {
                // Layer 0 with normalised time 0 restarts the state from its first frame, even
                // when it is already playing.
                SelfAnim.Play("MoveUp", 0, 0);
            }
            else if (dir == GridManager.DIRECTION_DOWN)
            {
                SelfAnim.Play("MoveDown", 0, 0);
            }
            else if (dir == GridManager.DIRECTION_LEFT)
            {
                SelfAnim.Play("MoveLeft", 0, 0);
            }
            else if (dir == GridManager.DIRECTION_RIGHT)
            {
                SelfAnim.Play("MoveRight", 0, 0);
            }
        }

        public void PlayOpenLockFail()
        {
            SelfAnim.Play("OpenLockFail", 0, 0);
        }

        public void PlayChangingAnim()
        {
            SelfAnim.Play("Changing", 0, 0);
        }
    }
}
