/*
 * Base class for per-level tutorials: it names a step container under Lvs and offers empty virtual
 * handlers that level subclasses override and attach to grid and touch events. ShowGuide is the
 * only path to the overlay. Each call activates the GuideController and advances it one child of
 * the named container, so a level's ShowGuide calls must fit that container's child count. The
 * mode constants go unchanged into GuideController.SetTarget and hold the same values as its own.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript.Main.Map;
using GameScript.Main.Player;
using System.Collections.Generic;
using UnityEngine;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Guide
{
    public class GuideManager : MonoBehaviour
    {
        /// <summary>
        /// 上1
        /// </summary>
        public const int UP = 0;
        /// <summary>
        /// 下2
        /// </summary>
        public const int DOWN = 1;
        /// <summary>
        /// 左3
        /// </summary>
        public const int LEFT = 2;
        /// <summary>
        /// 右4
        /// </summary>
        public const int RIGHT = 3;
        /// <summary>
        /// 点击5
        /// </summary>
        public const int CLICK = 4;
        /// <summary>
        /// 连点
        /// </summary>
        public const int CLICKS = 5;
        public RectTransform Lvs;
        public GuideController GuideController;
        public string Name;
        /// <summary>
        /// Subclasses arm NextGuide steps only while their counter is below this, so it caps how
        /// many handlers a level attaches.
        /// </summary>
        public int GuideNumber;
        public virtual void Init()
        {

        }
        protected virtual void ShowGuide(string name, int modeIndex)
        {
            // Name must resolve under Lvs; Transform.Find returns null otherwise and GetComponent
            // then throws.
            var target = Lvs.Find(name).GetComponent<RectTransform>();
            // Reactivation is needed because the controller deactivates itself after its last
            // step.
            if (!GuideController.gameObject.activeSelf) 
            {
                GuideController.gameObject.SetActive(true);
            }
            GuideController.SetTarget(target,modeIndex);
        }
        /// <summary>
        /// This and the methods below are empty hooks; calling base does nothing, and a level
        /// overrides the ones it subscribes.
        /// </summary>
        protected virtual void NextGuide(int step)
        {

        }
        protected virtual void BlueUp(int lx, int ly, BlueGrid blue)
        {
           
        }
        protected virtual void BluePush(BlueGrid blue, GridChild grid)
        {
            
        }
        protected virtual void RedDown(int lx, int ly, RedGrid red)
        {
         
        }
        protected virtual void GreenMoveDown(int lx, int ly, GreenGrid green)
        {
         
        }
        protected virtual void GreenCrossSceneUp(int lx, int ly, GreenGrid green)
        {
          
        }

        protected virtual void GreenCrossSceneDown(int lx, int ly, GreenGrid green)
        {
              
        }
        protected virtual void GlodLock(GridLock glodLock)
        {
            
        }
        protected virtual void TouchToTouch(GameFingerInput.Finger finger)
        {
           
        }
        protected virtual void TouchToOther(GameFingerInput.Finger finger)
        {
           
        }
        protected virtual void BlueRedChange(BlueRedChangeGrid change, List<GridChild> changelist)
        {

        }
        protected virtual void BlockClickDead(BlockClickGrid click)
        {
          
        }
    }
}
