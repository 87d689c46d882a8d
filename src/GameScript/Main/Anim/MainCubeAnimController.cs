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
        /// 0 上，1 下，2 左，3 右
        /// </summary>
        public void PlayMoveAnim(int dir)
        {
            if (dir == 0)
            {
                SelfAnim.Play("MoveUp", 0, 0);
            }
            else if (dir == 1)
            {
                SelfAnim.Play("MoveDown", 0, 0);
            }
            else if (dir == 2)
            {
                SelfAnim.Play("MoveLeft", 0, 0);
            }
            else if (dir == 3)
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
