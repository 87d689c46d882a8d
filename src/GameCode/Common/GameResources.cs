/*
 * Singleton that turns the Objects and Audios arrays into keyed lookups. GetObject builds its
 * dictionary once, on first use, while GetAudio rebuilds its dictionary on every call. A key that
 * is not present makes the dictionary indexer throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;
namespace GameCode.Common
{
    /// <summary>
    /// 资源管理器
    /// </summary>
    public class GameResources : GameMonoSingleton<GameResources>
    {
        public AudioDictionary[] Audios;
        public GameObjectDictionary[] Objects;

        Dictionary<string,GameObject> objects;
        Dictionary<string, AudioClip> clips;
        /// <summary>
        /// 获取游戏物体
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public GameObject GetObject(string key)
        {
            if(objects == null)
            {
                
                // Built once; entries added to Objects after the first call are not seen.
                // Dictionary.Add throws on a repeated Key.
                objects = new Dictionary<string, GameObject>();
                for (int i = 0; i < Objects.Length; i++)
                {
                    objects.Add(Objects[i].Key, Objects[i].Target);
                }
            }          
            return objects[key];
        }
        /// <summary>
        /// 获取音频
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public AudioClip GetAudio(string key)
        {
            // Rebuilt on every call, so changes to Audios are seen; for a repeated Key the first
            // entry wins and each later one is logged.
            clips = new Dictionary<string, AudioClip>();
            for (int i = 0; i < Audios.Length; i++)
            {
                if (!clips.ContainsKey(Audios[i].Key))
                {
                    clips.Add(Audios[i].Key, Audios[i].Clip);
                }
                else
                {
                    Debug.Log("相同的Key : " + Audios[i].Key);
                }                
            }          
            return clips[key];
        }

        
    }

}
