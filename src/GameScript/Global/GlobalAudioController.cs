using GameCode.Audio;
using GameCode.Common;
using GameCode.Flie;
using UnityEngine;
using GameScript.Global;
using System;
using GameScript.Loading.File;
using GameScript.Main.Data;

namespace GameScript.Global{
    /// <summary>
    /// Plays sound effects from the Audios table, which is indexed by AudioConst. Background music
    /// runs on its own looping channel.
    /// </summary>
    public class GlobalAudioController : GameBaseObject
    {

        [Serializable]
        public struct AudioConfig{
            public string Channel;
            public string AudioClipName;
            public AudioClip AudioClip;
        }

        

        private GameAudioManager audioManager;

        public AudioConfig[] Audios;

        /// <summary>
        /// Must be called before any playback, because audioManager stays null until then. Extra
        /// calls do nothing.
        /// </summary>
        public void Init(){
            if (audioManager==null)
            {
                audioManager=new GameAudioManager(1f,transform);
            }
        }

        /// <summary>
        /// Index BG is sent to the music channel, so delayTime is ignored. Other indexes play once
        /// as one-shot effects.
        /// </summary>
        public void PlayAudio(int value,float delayTime){
            if (value==AudioConst.BG)
            {
                PlayBgm();
                return;
            }
            
            audioManager.PlayAudioBuffer(Audios[value].AudioClip,1f,delayTime);
        }

        private void PlayBgm(){
            
            audioManager.AddChannel(Audios[AudioConst.BG].Channel);

            audioManager.AddClip(Audios[AudioConst.BG].AudioClipName,
            Audios[AudioConst.BG].AudioClip);

            audioManager.PlayAudio(Audios[AudioConst.BG].Channel,Audios[AudioConst.BG].AudioClipName,
            true,1f,0,true,0);
        }

        public void StopBgm(){
            // This mutes the channel and does not stop it, so NoMuteBgm can resume it.
            audioManager.Mute(Audios[AudioConst.BG].Channel);
        }

        public void NoMuteBgm(){
            // If the channel was never created, music starts from the beginning instead.
            if (audioManager.GetChannel(Audios[AudioConst.BG].Channel)!=null)
            {
                audioManager.NoMute(Audios[AudioConst.BG].Channel);
            }else{
                PlayBgm();
            }
        }

    }
}
