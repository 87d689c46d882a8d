/*
 * Keeps clips and playback channels by string key and routes play, pause, stop, mute and volume
 * calls to the named GameAudioChannel. Clips must be added with AddClip and channels with
 * AddChannel before PlayAudio can use them; unknown keys are logged and the call does nothing.
 * Each channel is a new GameObject with an AudioSource, placed under a root object made in the
 * constructor. The mute flag and global volume are kept here and pushed to registered channels.
 * PlayAudioBuffer makes short-lived channels outside the dictionary that take the volume only at
 * creation.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCode.Common;
using GameCode.Util;

namespace GameCode.Audio
{
    /// <summary>
    /// 音频管理器
    /// 控制所有音频的播放基本流程
    /// </summary>
    public class GameAudioManager 
    {


        /// <summary>
        /// 音频剪辑缓存字典
        /// </summary>
        Dictionary<string, AudioClip> audioClipDictionary;
        /// <summary>
        /// 音频频道字典
        /// </summary>
        Dictionary<string, GameAudioChannel> audioChannelDcitionary;
        /// <summary>
        /// 音频频道根节点
        /// </summary>
        Transform audioChannelRoot;

        //是否是声音
        bool isMute;
        //全局声音大小
        float globalVolume = 1f;

        /// <summary>
        /// With no parent, the root object stays at the top level of the scene.
        /// </summary>
        public GameAudioManager(float volume = 1f,Transform parent = null)
        {          
            audioChannelRoot = new GameObject("audio_root_buf").transform;
            if(parent != null)
            {
                audioChannelRoot.SetParent(parent);
            }

            audioClipDictionary = new Dictionary<string, AudioClip>();
            audioChannelDcitionary = new Dictionary<string, GameAudioChannel>();

            globalVolume = volume;           

        }

        /// <summary>
        /// 添加剪辑
        /// </summary>
        /// <param name="key"></param>
        /// <param name="clip"></param>
        public void AddClip(string key, AudioClip clip)
        {
            // For a repeated key, the clip already stored is kept and the new one is ignored.
            if (audioClipDictionary.ContainsKey(key))
            {
                Debug.Log("音频相同的Key");
                return;
            }

            audioClipDictionary.Add(key, clip);
        }

        /// <summary>
        /// 添加音频频道
        /// </summary>
        /// <param name="key"></param>
        public GameAudioChannel AddChannel(string key)
        {
            // The channel component is set up with Init before anything else touches it, since
            // Mute and every play call read its source.
            GameObject channel = new GameObject("audiochannel_" + key);
            var audchan = channel.AddComponent<GameAudioChannel>();          

            var src = channel.AddComponent<AudioSource>();
            audchan.Init(src, globalVolume);

            // A muted manager mutes the new channel too, once Init has set its source.
            if (isMute)
            {        
                audchan.Mute();
            }           

            channel.transform.parent = audioChannelRoot;
            // Keys must be unique: Dictionary.Add throws for a key already present.
            audioChannelDcitionary.Add(key, audchan);
            return audchan;
        }

        /// <summary>
        /// 获取音频频道
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public GameAudioChannel GetChannel(string key)
        {
            if (audioChannelDcitionary == null) return null;          

            if (audioChannelDcitionary.ContainsKey(key)) return audioChannelDcitionary[key];
            else return null;
            
        }
        /// <summary>
        /// 获取缓存剪辑
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public AudioClip GetClip(string key)
        {
            if (!audioClipDictionary.ContainsKey(key)) return null;

            return audioClipDictionary[key];
        }

        //播放音频
        /// <summary>
        /// 播放音频片段
        /// </summary>
        /// <param name="channel">播放的频道</param>
        /// <param name="clip">音频</param>
        /// <param name="cover">是否覆盖播放</param>
        /// <param name="volume">播放音量0-1</param>
        /// <param name="delay">播放延迟</param>
        /// <param name="loop">是否循环播放</param>
        /// <param name="speed">播放速度 0.1 - 5</param>
        public void PlayAudio(string channel,string clip,bool cover, float volume, float delay, bool loop,float speed = 0)
        {
            // Both the channel and the clip must be registered; if either lookup fails, the call
            // logs and returns without playing.
            var audio_chan = GetChannel(channel);
            if (audio_chan == null)
            {
                Debug.Log("没有此频道 自动添加" + channel);
                return;
            }
                

            var audio_clip = GetClip(clip);
            if (audio_clip == null)
            {
                Debug.Log("没有此音频" + clip);
                return;
            }
               
            // A speed of 0 starts at once. Any other speed fades in through PlaySlow, which clamps
            // it to 0.1–5, so a negative speed fades at 0.1.
            if (speed == 0f)
            {              
               audio_chan.Play(audio_clip, cover,volume,delay,loop);
            }
            else
            {
                audio_chan.PlaySlow(audio_clip, cover, volume, delay, loop, speed);
            }
        }

        //用完即删除的音频源
        /// <summary>
        /// 播放缓存 播放完成即移除
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="volume"></param>
        /// <param name="delay"></param>
        public void PlayAudioBuffer(string clip, float volume, float delay = 0)
        {
            // The GameObject is created before the clip check, and destroyed again for an unknown
            // clip.
            var go = new GameObject("audioBuffer:" + clip);
            var source = go.AddComponent<AudioSource>();
            var chan = go.AddComponent<GameAudioChannel>();
            // The temporary channel gets the global volume only now; later SetGlobalVolume and
            // Mute calls do not reach it, as it is not in the dictionary.
            chan.Init(source, globalVolume);       

            var audio_clip = GetClip(clip);
            if (audio_clip == null)
            {
                Debug.Log("No this audio clip: " + clip);
                Object.Destroy(go);
                return;
            }
               
            // Always replaces and never loops, so the clip plays once.
            chan.Play(audio_clip, true, volume, delay, false);

            // Destroyed one second after the delay and the clip length, for example 3.0 s for a
            // 2.0 s clip with no delay.
            Object.Destroy(go, delay + audio_clip.length + 1f);
        }
        /// <summary>
        /// 播放缓存 播放完成即移除
        /// </summary>
        public void PlayAudioBuffer(AudioClip clip, float volume, float delay = 0)
        {
            // The name takes the clip's ToString; unlike the string overload, no lookup is done
            // and a null clip is the only rejected case.
            var go = new GameObject("audioBuffer:" + clip);
            var source = go.AddComponent<AudioSource>();
            var chan = go.AddComponent<GameAudioChannel>();
            chan.Init(source, globalVolume);

            if (clip == null)
            {
                Debug.Log("No this audio clip: " + clip);
                Object.Destroy(go);
                return;
            }

            chan.Play(clip, true, volume, delay, false);

            // Same lifetime as the string overload: the delay plus the clip length plus one
            // second.
            Object.Destroy(go, delay + clip.length + 1f);
        }

        //暂停播放
        public void Pause(string channel, float speed = 0)
        {
            var audio_chan = GetChannel(channel);
            if (audio_chan == null)
            {
                Debug.Log("没有此频道" + channel);
                return;
            }

            // A speed of 0 pauses at once; any other value fades out through PauseSlow, which
            // clamps it to 0.25–5.
            if (speed == 0f)
            {               
                 audio_chan.Pause();
            }
            else
            {              
                audio_chan.PauseSlow(speed);
            }
        }
        //停止播放
        public void Stop(string channel)
        {
            var audio_chan = GetChannel(channel);
            if (audio_chan == null)
            {
                Debug.Log("没有此频道" + channel);
                return;
            }
            audio_chan.Stop();
        }

        public void Mute(string channel)
        {
            var audio_chan = GetChannel(channel);
            if (audio_chan == null)
            {
                Debug.Log("没有此频道" + channel);
                return;
            }
            audio_chan.Mute();
        }
        
        /// <summary>
        /// Mutes current channels and sets the isMute flag, so later AddChannel calls are muted too.
        /// </summary>
        public void Mute()
        {
            // The flag is set before the empty check, so channels added later are muted even when
            // none exist yet.
            isMute = true;
            if (audioChannelDcitionary.Count <= 0) return;

            GameUtil.Collection.ForeachDictionary<string, GameAudioChannel>(audioChannelDcitionary,(key,item)=>
            {
                item.Mute();
            });

        }
        /// <summary>
        /// Unmutes one channel without changing the manager's flag, so channels added later still
        /// follow the flag.
        /// </summary>
        public void NoMute(string channel)
        {
            var audio_chan = GetChannel(channel);
            if (audio_chan == null)
            {
                Debug.Log("没有此频道" + channel);
                return;
            }
            audio_chan.NoMute();
        }

        public void NoMute()
        {
            // Also unmutes channels muted one by one with Mute(channel).
            isMute = false;
            if (audioChannelDcitionary.Count <= 0) return;

            GameUtil.Collection.ForeachDictionary<string, GameAudioChannel>(audioChannelDcitionary, (key, item) =>
            {
                item.NoMute();
            });

        }
        /// <summary>
        /// 设置全局音量
        /// </summary>
        /// <param name="v"></param>
        public void SetGlobalVolume(float v)
        {          
            // Each registered channel takes the new multiplier at its next Play; the volume of a
            // clip already playing is left as it is.
            globalVolume = v;

            GameUtil.Collection.ForeachDictionary(audioChannelDcitionary, (string key, GameAudioChannel value) =>
            {
                value.SetVolume(globalVolume);
            });        
        }

    }
}
