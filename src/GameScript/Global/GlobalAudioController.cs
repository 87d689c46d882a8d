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

        

        private GameAudioManager gam;

        public AudioConfig[] Audios;

        /// <summary>
        /// Must be called before any playback, because gam stays null until then. Extra calls do
        /// nothing.
        /// </summary>
        public void Init(){
            if (gam==null)
            {
                gam=new GameAudioManager(1f,transform);
            }
        }

        /// <summary>
        /// Index BG is sent to the music channel, so time is ignored. Other indexes play once as
        /// one-shot effects.
        /// </summary>
        public void PlayAudio(int value,float time){
            if (value==AudioConst.BG)
            {
                PlayBgm();
                return;
            }
            
            gam.PlayAudioBuffer(Audios[value].AudioClip,1f,time);
        }

        private void PlayBgm(){
            
            gam.AddChannel(Audios[AudioConst.BG].Channel);

            gam.AddClip(Audios[AudioConst.BG].AudioClipName,
            Audios[AudioConst.BG].AudioClip);

            gam.PlayAudio(Audios[AudioConst.BG].Channel,Audios[AudioConst.BG].AudioClipName,
            true,1f,0,true,0);
        }

        public void StopBgm(){
            // This mutes the channel and does not stop it, so NoMuteBgm can resume it.
            gam.Mute(Audios[AudioConst.BG].Channel);
        }

        public void NoMuteBgm(){
            // If the channel was never created, music starts from the beginning instead.
            if (gam.GetChannel(Audios[AudioConst.BG].Channel)!=null)
            {
                gam.NoMute(Audios[AudioConst.BG].Channel);
            }else{
                PlayBgm();
            }
        }

    }
}
