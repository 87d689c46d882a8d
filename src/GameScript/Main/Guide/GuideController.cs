/*
 * Draws an overlay over this graphic's rect with a rectangular hole at the current guide step, and
 * walks through a container's children one call at a time. SetTarget captures the container's
 * children on its first call and shows child 0. Later calls show the next child, and the call
 * after the last child hides the container and this object. Each shown child becomes targetItem.
 * RefreshView runs on each step and every frame from Update; it turns the child's bounds into this
 * graphic's local space and marks the graphic dirty only when they change, which rebuilds the mesh
 * in OnPopulateMesh. GuideShowMode places a finger or click animation on the child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameScript.Main.Guide
{
    public class GuideController : MaskableGraphic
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

        //指定区域的左下角和右上角
        private RectTransform targetItem;

        /// <summary>
        /// Container whose children are the steps; null means no guide is running, so the next
        /// SetTarget call starts a new one.
        /// </summary>
        private RectTransform targetRoot;

        /// <summary>
        /// Children of targetRoot in sibling order, filled on the first call and cleared when the
        /// guide ends.
        /// </summary>
        private List<GameObject> steps;

        /// <summary>
        /// Last computed hole corners in this graphic's local space. Both stay zero while no target
        /// is visible, which collapses the hole to the local origin.
        /// </summary>
        private Vector2 targetMin;
        private Vector2 targetMax;
        public bool IsRaycast = true;
        /// <summary>
        /// 指针
        /// </summary>
        public RectTransform Finger;
        /// <summary>
        /// 点击指针
        /// </summary>
        public RectTransform Click;

        public Animator FingerAnim, ClickAnim;

        /// <summary>
        /// stepIndex is the shown child of targetRoot, stepCount the child count captured on the
        /// first call.
        /// </summary>
        private int stepIndex, stepCount;

        /// <summary>
        /// 定位目标
        /// </summary>
        /// <param name="target"></param>
        public void SetTarget(RectTransform target, int modeIndex)
        {
            // Hides the pointer the previous step showed before this step shows its own.
            CloseAnim();
            // First call: capture the container and show its first child.
            if (targetRoot == null)
            {
                targetRoot = target;
                stepCount = target.childCount;
                if (steps == null)
                {
                    steps = new List<GameObject>();
                }
                // A container with zero children would make the index into steps fail, so each
                // container needs at least one step child.
                for (int i = 0; i < stepCount; i++)
                {
                    steps.Add(target.GetChild(i).gameObject);
                }
                stepIndex = 0;
                SetTargetRefreshView(stepIndex, modeIndex);
            }
            else 
            {
                // Example with three children: the first call shows child 0, the next two calls
                // show children 1 and 2, and the fourth call takes the else branch and ends the
                // guide. So N children take N+1 calls.
                if (stepIndex < stepCount - 1)
                {
                    // Hiding the current child first keeps exactly one step visible.
                    CloseView(stepIndex);
                    stepIndex++;
                    SetTargetRefreshView(stepIndex, modeIndex);
                }
                else
                {
                    // Ends the guide: hides the container and this overlay and drops the captured
                    // steps, so the next call captures a container again.
                    targetRoot.gameObject.SetActive(false);
                    targetRoot = null;
                    steps.Clear();
                    gameObject.SetActive(false);
                }
            }
        }
        //关闭动画
        void CloseAnim()
        {
            // Hides only one pointer per call: Click is checked first, and Finger only when Click
            // is inactive. Each animator is switched to its Empty state before its object is
            // deactivated.
            if (Click.gameObject.activeSelf)
            {
                ClickAnim.Play("Empty");
                Click.gameObject.SetActive(false);
            }else if (Finger.gameObject.activeSelf)
            {
                FingerAnim.Play("Empty");
                Finger.gameObject.SetActive(false);
            }
        }

        void CloseView(int i)
        {
            steps[i].gameObject.SetActive(false);
        }
        /// <summary>
        /// Recomputes the hole at once rather than waiting for the next Update, then places the
        /// pointer.
        /// </summary>
        void SetTargetRefreshView(int i, int modeIndex)
        {
            steps[i].gameObject.SetActive(true);
            targetItem = steps[i].GetComponent<RectTransform>();
            RefreshView();
            GuideShowMode(modeIndex);
        }

       void GuideShowMode(int modeIndex)
        {
            // UP to RIGHT use the Finger pointer; CLICK and CLICKS use the Click pointer; any
            // other modeIndex shows no pointer. Empty is played first so the named state is
            // entered afresh. The pointer is placed once at the target's world position and does
            // not follow it afterwards, unlike the hole.
            switch (modeIndex)
            {
                case UP:
                    Finger.gameObject.SetActive(true);
                    FingerAnim.Play("Empty");
                    FingerAnim.Play("Up");
                    Finger.position = targetItem.position;
                    break;
                case DOWN:
                    Finger.gameObject.SetActive(true);
                    FingerAnim.Play("Empty");
                    FingerAnim.Play("Down");
                    Finger.position = targetItem.position;
                    break;
                case LEFT:
                    Finger.gameObject.SetActive(true);
                    FingerAnim.Play("Empty");
                    FingerAnim.Play("Left");
                    Finger.position = targetItem.position;
                    break;
                case RIGHT:
                    Finger.gameObject.SetActive(true);
                    FingerAnim.Play("Empty");
                    FingerAnim.Play("Right");
                    Finger.position = targetItem.position;
                    break;
                case CLICK:
                    Click.gameObject.SetActive(true);
                    ClickAnim.Play("Empty");
                    ClickAnim.Play("Click");
                    Click.position = targetItem.position;
                    break;
                case CLICKS:
                    Click.gameObject.SetActive(true);
                    ClickAnim.Play("Empty");
                    ClickAnim.Play("Clicks");
                    Click.position = targetItem.position;
                    break;
            }
        }

        /// <summary>
        /// 刷新区域
        /// </summary>
        private void Update()
        {
            // Polling every frame makes the hole follow the target when it moves, resizes or is
            // deactivated.
            RefreshView();
        }

        private void RefreshView()
        {
            Vector2 _targetMin, _targetMax;
            // A missing or inactive target yields zero corners, so the overlay has no usable hole.
            if (targetItem != null && targetItem.gameObject.activeSelf)
            {
                GetTargetMinMax(out _targetMin, out _targetMax, targetItem);
            }
            else
            {
                _targetMin = Vector2.zero;
                _targetMax = Vector2.zero;
            }

            //有变动的话 重绘
            if (targetMin != _targetMin || targetMax != _targetMax)
            {
                // Caching the corners means the mesh is rebuilt only on frames where they differ.
                targetMin = _targetMin;
                targetMax = _targetMax;
                SetAllDirty();
            }
        }

        /// <summary>
        /// 获取相对值
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="targetTF"></param>
        private void GetTargetMinMax(out Vector2 min, out Vector2 max, RectTransform targetTF)
        {
            // Bounds of the target expressed in this graphic's local space, the same space the
            // mesh vertices use.
            Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(this.transform, targetTF);
            min = bounds.min;
            max = bounds.max;
        }


        //画mesh
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Eight vertices follow. The outer corners are 0 top-left, 1 top-right, 6 bottom-left
            // and 7 bottom-right; the hole corners are 2 top-left, 3 top-right, 4 bottom-left and
            // 5 bottom-right.
            vh.Clear();
            //遮挡区域
            var rect = rectTransform.rect;
            // The outer corners use plus and minus half the rect size, which matches the rect only
            // when its pivot is centred.
            Vector2 p00 = new Vector2(-rect.width / 2, rect.height / 2);
            Vector2 p11 = new Vector2(rect.width / 2, rect.height / 2);
            //镂空坐标
            //左上 右上
            Vector2 p01 = new Vector2(targetMin.x, targetMax.y);
            Vector2 p21 = new Vector2(targetMax.x, targetMax.y);
            //左下 右下
            Vector2 p10 = targetMin;
            Vector2 p20 = new Vector2(targetMax.x, targetMin.y);
            //左下 右下
            Vector2 p30 = new Vector2(-rect.width / 2, -rect.height / 2);
            Vector2 p31 = new Vector2(rect.width / 2, -rect.height / 2);
            //添加顶点
            vh.AddVert(p00, color, Vector2.zero);
            vh.AddVert(p11, color, Vector2.zero);
            vh.AddVert(p01, color, Vector2.zero);
            vh.AddVert(p21, color, Vector2.zero);
            vh.AddVert(p10, color, Vector2.zero);
            vh.AddVert(p20, color, Vector2.zero);
            vh.AddVert(p30, color, Vector2.zero);
            vh.AddVert(p31, color, Vector2.zero);

            //三角面连接
            vh.AddTriangle(2, 1, 0);
            vh.AddTriangle(2, 3, 1);
            vh.AddTriangle(3, 7, 1);
            vh.AddTriangle(3, 5, 7);
            vh.AddTriangle(5, 6, 7);
            vh.AddTriangle(5, 6, 4);
            vh.AddTriangle(4, 6, 0);
            vh.AddTriangle(4, 2, 0);
        }
    }
}
