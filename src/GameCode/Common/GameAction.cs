/*
 * Shared types used across the code: serializable key and clip or key and GameObject pairs, which
 * GameResources holds as arrays, and a family of delegates. Those delegates return void or object
 * and take zero to four parameters. IGameAction pairs register and unregister steps.
 */
using System;

namespace GameCode.Common
{
    /// <summary>
    /// 序列化字典
    /// </summary>
    [Serializable]
    public struct AudioDictionary
    {
        //主键
        public string Key;
        //值对象
        public UnityEngine.AudioClip Clip;
    }

    /// <summary>
    /// 委托
    /// </summary>
    public delegate void GameAction();
    /// <summary>
    /// The R variants return object instead of void, with zero to four parameters like the void
    /// ones.
    /// </summary>
    public delegate object GameActionR();
    public delegate object GameActionR<T1>(T1 obj);
    public delegate object GameActionR<T1, T2>(T1 obj1, T2 obj2);
    public delegate object GameActionR<T1, T2, T3>(T1 obj1, T2 obj2, T3 obj3);
    public delegate object GameActionR<T1, T2, T3, T4>(T1 obj1, T2 obj2, T3 obj3, T4 obj4);
    public delegate void GameAction<T1>(T1 obj);
    public delegate void GameAction<T1, T2>(T1 obj1, T2 obj2);
    public delegate void GameAction<T1, T2, T3>(T1 obj1, T2 obj2, T3 obj3);
    public delegate void GameAction<T1, T2, T3, T4>(T1 obj1, T2 obj2, T3 obj3, T4 obj4);
   

    /// <summary>
    /// 序列化游戏物体字典
    /// </summary>
    [Serializable]
    public struct GameObjectDictionary
    {
        public string Key;
        public UnityEngine.GameObject Target;
    }

    /// <summary>
    /// 游戏行为
    /// </summary>
    public interface IGameAction
    {
        /// <summary>
        /// 游戏行为中注册
        /// </summary>
        void RegisterAction();

        /// <summary>
        /// 游戏行为注销
        /// </summary>
        void UnRegisterAction();
    }


}
