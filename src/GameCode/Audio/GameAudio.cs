/*
 * Singleton component whose Init creates a GameAudioManager with the given volume and registers
 * every clip in ClipRes under its asset name. For a repeated name the first clip is kept.
 */
using UnityEngine;
using GameCode.Common;
using GameCode.Util;

namespace GameCode.Audio
{
    /// <summary>
    /// 游戏音频管理器
    /// </summary>
    public class GameAudio : GameMonoSingleton<GameAudio>
    {

        GameAudioManager audioManager;
        /// <summary>
        /// 全局音频资源
        /// </summary>
        public AudioClip[] ClipRes;

        public void Init(float volume)
        {
            audioManager = new GameAudioManager(volume);

            GameUtil.Array.ForEach<AudioClip>(ClipRes, (item) =>
            {
                audioManager.AddClip(item.name, item);
            });          
        }
    }
}
