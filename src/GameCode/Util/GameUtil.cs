/*
 * Static helpers in three nested groups. Array edits arrays by building a new one and replacing
 * the caller's reference through ref, leaving the old array unchanged; it also has loops and an
 * in-place sort. Collection loops over lists and dictionaries. GameTransform resets local
 * position, rotation and scale, or sets one axis of them. Each loop helper checks its callback on
 * every pass, so a null callback loops without calling anything.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using GameCode.Common;
using System.Collections.Generic;

namespace GameCode.Util
{
    /// <summary>
    /// 游戏帮助类
    /// </summary>
    public static class GameUtil
    {
        /// <summary>
        /// 数组操作
        /// </summary>
        public static class Array
        {
            /// <summary>
            /// 添加数组元素
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="ar"></param>
            /// <param name="obj"></param>
            public static void Add<T>(ref T[] ar, T obj)
            {
                // One slot longer than the input, with obj in the last slot: e.g. [a, b] plus c
                // gives [a, b, c]. A null ar throws at Length.
                T[] buf = new T[ar.Length + 1];

                System.Array.Copy(ar,buf,ar.Length);
                buf[buf.Length - 1] = obj;

                ar = buf;

            }

            public static void AddRange<T>(ref T[] ar,T[] range)
            {
                // The second array is appended after the first, e.g. [1, 2] and [3] give [1, 2,
                // 3].
                T[] buf = new T[ar.Length + range.Length];

                System.Array.Copy(ar, buf, ar.Length);
                System.Array.Copy(range, 0, buf, ar.Length, range.Length);
                ar = buf;
            }
            /// <summary>
            /// 移除数组中的对象
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="ar"></param>
            /// <param name="obj"></param>
            public static void Remove<T>(ref T[] ar, T obj)
            {
                T[] buf = new T[ar.Length];

                System.Array.Copy(ar, buf, ar.Length);

                int remIndex = -1;

                // The loop does not stop at a match, so the last equal element is removed: [a, b,
                // a] without a gives [a, b].
                for (int i = 0; i < buf.Length; i++)
                {
                    if (buf[i].Equals(obj))
                    {
                        remIndex = i;
                    }
                }

                // With no match, ar keeps pointing at the original array.
                if (remIndex == -1)
                    return;

                RemoveAt<T>(ref ar, remIndex);

            }
            /// <summary>
            /// 移除数组中的对象
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <param name="ar"></param>
            /// <param name="index"></param>
            public static void RemoveAt<T>(ref T[] ar, int index)
            {
                // An index outside 0 to Length - 1 returns silently and leaves ar unchanged.
                if (index < 0 || index > ar.Length - 1)
                    return;

                T[] bufer = new T[ar.Length - 1];

                // Elements before index keep their slot and later ones move down by one, e.g. [a,
                // b, c] without index 1 gives [a, c].
                for (int i = 0; i < index; i++)
                {
                    bufer[i] = ar[i];
                }

                for (int i = index + 1; i < ar.Length; i++)
                {
                    bufer[i - 1] = ar[i];
                }
                ar = bufer;

            }

            /// <summary>
            /// The length is read up front per pass from the array passed in, so the callback sees
            /// each element in index order.
            /// </summary>
            public static void ForEach<T>(T[] ar,GameAction<T> cb)
            {
                for (int i = 0; i < ar.Length; i++)
                {
                    if(cb != null)
                    {
                        cb(ar[i]);
                    }
                }
            }

            /// <summary>
            /// Same loop, but the callback also gets the element's index first.
            /// </summary>
            public static void ForEach<T>(T[] ar,GameAction<int,T> cb)
            {
                for (int i = 0; i < ar.Length; i++)
                {
                    if(cb != null)
                    {
                        cb(i, ar[i]);
                    }
                }
            }

            public static void Sort<T>(T[] ar,Comparison<T> com)
            {
                // Sorts the given array in place with the comparison; Array.Sort is not stable, so
                // equal elements may change order.
                System.Array.Sort(ar,com);
            }
          
        }

        public static class Collection
        {
            public static void ForeachList<T>(List<T> src,GameAction<T> act)
            {               
                // Count is read on every pass, so items the callback adds to the list are also
                // visited.
                for (int i = 0; i < src.Count; i++)
                {
                    if(act != null)
                    {
                        act(src[i]);
                    }
                }
            }

            public static void ForeachDictionary<T,U>(Dictionary<T,U> src,GameAction<T,U> act)
            {
                // The values and keys are copied first, so the callback may change the dictionary
                // without breaking the loop, though it does not see those changes. Keys and Values
                // enumerate in matching order, which lets index i pair a key with its value.
                var values = new List<U>(src.Values);
                var keys = new List<T>(src.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if(act != null)
                    {
                        act(keys[i], values[i]);
                    }
                }
                
            }
        }
        /// <summary>
        /// 游戏变换工具类
        /// </summary>
        public static class GameTransform
        {
            /// <summary>
            /// 将物体变换归零
            /// </summary>
            /// <param name="target"></param>
            public static void SetTransfromValueEmpty(Transform target)
            {
                // Resets local position and rotation to zero and local scale to one.
                SetPositionZero(target);
                SetEulerAngleZero(target);
                SetScaleOne(target);
            }
            /// <summary>
            /// 设置父节点
            /// </summary>
            /// <param name="target"></param>
            /// <param name="parent"></param>
            public static void SetParent(Transform target, Transform parent)
            {

                // Resets before reparenting; SetParent with false keeps the local values, so they
                // stay zero and one under the new parent.
                SetTransfromValueEmpty(target);

                target.SetParent(parent, false);

            }
            /// <summary>
            /// 将物体坐标归零
            /// </summary>
            /// <param name="target"></param>
            public static void SetPositionZero(Transform target)
            {
                target.localPosition = Vector3.zero;
            }
            /// <summary>
            /// 将物体欧拉角归零
            /// </summary>
            /// <param name="target"></param>
            public static void SetEulerAngleZero(Transform target)
            {
                target.localEulerAngles = Vector3.zero;
            }
            /// <summary>
            /// 将物体缩放归 1
            /// </summary>
            /// <param name="target"></param>
            public static void SetScaleOne(Transform target)
            {
                target.localScale = Vector3.one;
            }
            /// <summary>
            /// 将物体缩放归零
            /// </summary>
            /// <param name="target"></param>
            public static void SetScaleZero(Transform target)
            {
                target.localScale = Vector3.zero;
            }
            /// <summary>
            /// 设置物体的X轴坐标
            /// </summary>
            /// <param name="target"></param>
            /// <param name="x"></param>
            public static void SetPositionX(Transform target, float x)
            {
                // Rebuilds the local position with only x replaced, e.g. (1, 2, 3) with x = 5
                // becomes (5, 2, 3); the Y and Z setters work the same way.
                target.transform.localPosition = Vector3.right * x + Vector3.up * target.localPosition.y + Vector3.forward * target.localPosition.z;
            }
            /// <summary>
            /// 设置物体的Y轴坐标
            /// </summary>
            /// <param name="target"></param>
            /// <param name="y"></param>
            public static void SetPositionY(Transform target, float y)
            {
                target.transform.localPosition = Vector3.right * target.localPosition.x + Vector3.up * y + Vector3.forward * target.localPosition.z;
            }
            /// <summary>
            /// 设置物体的Z轴坐标
            /// </summary>
            /// <param name="target"></param>
            /// <param name="z"></param>
            public static void SetPositionZ(Transform target, float z)
            {

                target.transform.localPosition = Vector3.right * target.localPosition.x + Vector3.up * target.transform.localPosition.y + Vector3.forward * z;
            }
            /// <summary>
            /// 设置物体的X轴缩放
            /// </summary>
            /// <param name="target"></param>
            /// <param name="x"></param>
            public static void SetScaleX(Transform target, float x)
            {
                // Only the chosen axis of the local scale changes; the other two are read back and
                // kept.
                target.transform.localScale = Vector3.right * x + Vector3.up * target.transform.localScale.y + Vector3.forward * target.transform.localScale.z;
            }
            /// <summary>
            /// 设置物体的Y轴缩放
            /// </summary>
            /// <param name="target"></param>
            /// <param name="y"></param>
            public static void SetScaleY(Transform target, float y)
            {
                target.transform.localScale = Vector3.right * target.transform.localScale.x + Vector3.up * y + Vector3.forward * target.transform.localScale.z;
            }
            /// <summary>
            /// 设置物体的Z轴缩放
            /// </summary>
            /// <param name="target"></param>
            /// <param name="z"></param>
            public static void SetScaleZ(Transform target, float z)
            {
                target.transform.localScale = Vector3.right * target.transform.localScale.x + Vector3.up * target.transform.localScale.y + Vector3.forward * z;
            }
            /// <summary>
            /// 设置物体欧拉角X轴
            /// </summary>
            /// <param name="target"></param>
            /// <param name="x"></param>
            public static void SetEulerAngleX(Transform target, float x)
            {
                // The kept y and z are read from localEulerAngles, which Unity returns in its own
                // range, so -90 may come back as 270.
                target.transform.localEulerAngles = Vector3.right * x + Vector3.up * target.transform.localEulerAngles.y + Vector3.forward * target.transform.localEulerAngles.z;
            }
            /// <summary>
            /// 设置物体欧拉角Y轴
            /// </summary>
            /// <param name="target"></param>
            /// <param name="y"></param>
            public static void SetEulerAngleY(Transform target, float y)
            {
                target.transform.localEulerAngles = Vector3.right * target.transform.localEulerAngles.x + Vector3.up * y + Vector3.forward * target.transform.localEulerAngles.z;
            }
            /// <summary>
            /// 设置物体欧拉角Z轴
            /// </summary>
            /// <param name="target"></param>
            /// <param name="z"></param>
            public static void SetEulerAngleZ(Transform target, float z)
            {
                target.transform.localEulerAngles = Vector3.right * target.transform.localEulerAngles.x + Vector3.up * target.transform.localEulerAngles.y + Vector3.forward * z;
            }
        }
    }
}
