/*
 * Wraps one AudioSource so a clip can start at once, after a delay or with a fade-in, and can
 * pause at once or through a fade-out, or stop, raising an event at each step. Init must run
 * first, because every method reads the source it stores. Two GameTimer fields track a pending
 * delayed start and the end of a non-looping clip; Play, Pause and Stop cancel them. Update drives
 * both fades through playSlowValue and pauseSlowValue, where -1 marks a fade as off. The volume
 * put on the source is always the requested volume times globalVolume.
 */
using UnityEngine;
using GameCode.Common;

namespace GameCode.Audio
{
    /// <summary>
    /// 音频播放频道
    /// </summary>
    public class GameAudioChannel : MonoBehaviour
    {
        /// <summary>
        /// Play and PlaySlow set PLAY as soon as they are called, even while a delayed start is
        /// still waiting; the end timer, Pause, PauseSlow and Stop set the other two values.
        /// </summary>
        public enum STATUS
        {
            PLAY,
            PAUSE,
            STOP,
        }


        /// <summary>
        /// 开始播放回调
        /// </summary>
        public event GameAction OnPlay = GameEvent.CreateEvent();
        /// <summary>
        /// 暂停回调
        /// </summary>
        public event GameAction OnPause = GameEvent.CreateEvent();
        /// <summary>
        /// 播放停止回调
        /// </summary>
        public event GameAction OnStop = GameEvent.CreateEvent();
        /// <summary>
        /// 播放完成回调
        /// </summary>
        public event GameAction OnPlayOver = GameEvent.CreateEvent();


        /// <summary>
        /// Assigned only by Init and null until then, so every member that reads it needs Init to
        /// have run.
        /// </summary>
        AudioSource source;

        AudioClip currentClip;

        /// <summary>
        /// Counts clip.length for a non-looping clip, then sets STOP and raises OnPlayOver; null
        /// while no such timer is running.
        /// </summary>
        GameTimer listenPlayTimer;

        /// <summary>
        /// Holds a pending delayed start so that a later Play, Pause or Stop can cancel it.
        /// </summary>
        GameTimer delayPlayTimer;

        /// <summary>
        /// Multiplier applied to each requested volume, e.g. a request of 0.5 with 0.8 here gives a
        /// source volume of 0.4.
        /// </summary>
        float globalVolume = 1f;

        STATUS currentStatus = STATUS.STOP;

        //播放渐变初始值 - 1
        float playSlowValue = -1f;
        //播放渐变速度
        float playSlowSpeed = 1f;
        //播放目标值
        float playVolumeMaxValue = 1f;
        //暂停渐变初始值 -1
        float pauseSlowValue = -1f;
        //暂停渐变速度
        float pauseSlowSpeed = 1f;

        //全局渐变关闭标示
        const int TRIGGER_SLOW_CLOSE = -1;
      
        public float GlobalVolume { get { return globalVolume; } }

        public bool IsPlaying { get { return source.isPlaying; } }

        /// <summary>
        /// Only stores the multiplier; the source volume changes at the next Play or PlaySlow,
        /// which multiply by it.
        /// </summary>
        public void SetVolume(float v)
        {
            globalVolume = v;
        }

        public AudioClip CurrentClip { get { return currentClip; } }
        public STATUS CurrentStatus { get { return currentStatus; } }

        public void Init(AudioSource src, float volume)
        {
            globalVolume = volume;
            source = src;
            currentStatus = STATUS.STOP;
        }

        public void Play(AudioClip clip)
        {
            Play(clip, true, 1f, 0, false);
        }

        public void PlayLoop(AudioClip clip)
        {
            Play(clip, true, 1f, 0, true);
        }

        public void Play(AudioClip clip,float volume,bool loop)
        {
            Play(clip, true, volume, 0, loop);
        }
        /// <summary>
        /// 音频播放
        /// </summary>
        /// <param name="clip">播放的音频</param>
        /// <param name="cover">是否覆盖</param>
        /// <param name="volume">播放的音量 0 - 1</param>
        /// <param name="delay">播放延迟</param>
        /// <param name="loop">是否循环播放</param>
        public void Play(AudioClip clip,bool cover,float volume,float delay,bool loop)
        {
            // Playback is replaced unless the source is playing and cover is false; in that case
            // the call returns with nothing changed. When the source is idle, cover has no effect.
            var isCorver = true;
            if(source.isPlaying)
            {
                if(cover)
                {
                    isCorver = true;
                }
                else
                {
                    isCorver = false;
                }
            }

            if (!isCorver)
                return;

            source.loop = loop;
            source.volume = volume * globalVolume;         
            source.clip = clip;

            currentClip = clip;

            // A new Play cancels a delayed start that is still waiting, and a fade-out pause. The
            // end timer is handled in each branch below.
            if (delayPlayTimer != null)
            {
                delayPlayTimer.Stop();
                delayPlayTimer = null;
            }
            pauseSlowValue = TRIGGER_SLOW_CLOSE;

            // Only an exact zero plays at once; any other delay, negative ones included, goes
            // through GameTimer.OpenOnce below.
            if (delay == 0)
            {
                if(listenPlayTimer != null)
                {
                    listenPlayTimer.Stop();
                    listenPlayTimer = null;
                }
               
                source.Play();
                this.OnPlay();

                if(listenPlayTimer == null)
                {
                    // Looping clips get no end timer, so OnPlayOver is never raised for them.
                    if (!loop)
                    {
                        listenPlayTimer = GameTimer.OpenOnce(clip.length, () =>
                        {
                            currentStatus = STATUS.STOP;
                            OnPlayOver();

                        });
                    }
                }
            }
            else
            {
                // The delay timer is kept, so Stop, Pause or a new Play cancels a pending delayed
                // start.
                delayPlayTimer = GameTimer.OpenOnce(delay, () =>
                {
                    source.Play();                    
                    OnPlay();

                    if (listenPlayTimer != null)
                    {
                        listenPlayTimer.Stop();
                        listenPlayTimer = null;
                    }

                    if (listenPlayTimer == null)
                    {
                        if (!loop)
                        {
                            listenPlayTimer = GameTimer.OpenOnce(clip.length, () =>
                            {
                                currentStatus = STATUS.STOP;
                                OnPlayOver();

                            });
                        }
                    }

                });
            }
           
            // Set straight away, so CurrentStatus reads PLAY during the wait of a delayed start.
            currentStatus = STATUS.PLAY;
        }

        /// <summary>
        /// 缓慢播放
        /// </summary>
        /// <param name="clip">播放的音频</param>
        /// <param name="cover">是否覆盖</param>
        /// <param name="volume">播放的音量 0 - 1</param>
        /// <param name="delay">播放延迟</param>
        /// <param name="loop">是否循环播放</param>
        /// <param name="speed">播放速度 0.1f - 5f</param>
        public void PlaySlow(AudioClip clip, bool cover,float volume, float delay, bool loop, float speed)
        {
            // Like Play, a playing source is kept when cover is false.
            if (source.isPlaying && !cover)
                return;

            // The fade target is clamped to 0–1, e.g. volume 1.5 with globalVolume 0.9 gives 1.35,
            // which becomes 1.
            playVolumeMaxValue = volume * globalVolume;
            if(playVolumeMaxValue >= 1f)
            {
                playVolumeMaxValue = 1f;
            }
            if(playVolumeMaxValue <= 0f)
            {
                playVolumeMaxValue = 0f;
            }

            // Speed is volume gained per second, clamped to 0.1–5; at 0.5, a target of 0.8 is
            // reached in about 1.6 s of frames.
            playSlowSpeed = speed;
            if (playSlowSpeed >= 5f)
            {
                playSlowSpeed = 5f;
            }
            if (playSlowSpeed <= 0.1f)
            {
                playSlowSpeed = 0.1f;
            }

            if (delay < 0)
            {
                delay = 0;
            }

            source.volume = 0f;
            if(delay > 0)
            {
               
                // This timer is not kept in a field; when it fires, Update starts raising the
                // volume from the value Play left on the source, which is 0.
                GameTimer.OpenOnce(delay, () => { playSlowValue = source.volume; });
            }
            else
            {
                playSlowValue = source.volume;
            }
            // Starts at volume 0; Update then raises it.
            Play(clip, true, 0f, delay, loop);

            currentStatus = STATUS.PLAY;
        }
        void Update()
        {
            // Both fades can run in the same frame if a fade-out pause was started while a fade-in
            // was still running.
            PlaySlowLogic();
            PauseSlowLogic();
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            // OnPause is raised before the timers are cancelled, and cancelling the end timer
            // means OnPlayOver is not raised for the paused clip.
            OnPause();
            StopPlayTimers();
            source.Pause();
            currentStatus = STATUS.PAUSE;
        }

        /// <summary>
        /// 缓慢暂停
        /// </summary>
        /// <param name="speed">0.25f - 5f</param>
        public void PauseSlow(float speed)
        {
            // Clamped to 0.25–5 volume per second, e.g. a volume of 0.6 at speed 2 fades out in
            // about 0.3 s.
            if (speed < 0.25f)
                speed = 0.25f;

            if (speed > 5f)
                speed = 5f;

            pauseSlowSpeed = speed;
            // The fade starts from the current source volume, and the status already reads PAUSE
            // while the clip is still audible.
            pauseSlowValue = source.volume;
            currentStatus = STATUS.PAUSE;
        }

        void PlaySlowLogic()
        {
            // -1 marks the fade-in as off; PlaySlow or its delay timer turns it on.
            if (playSlowValue == TRIGGER_SLOW_CLOSE)
                return;

            // Adds deltaTime times speed each frame, so the rise is independent of frame rate.
            playSlowValue += Time.deltaTime * playSlowSpeed;
            source.volume = playSlowValue;
            // The fade ends on the first frame the value passes the target from PlaySlow.
            if (playSlowValue > playVolumeMaxValue)
            {
                playSlowValue = TRIGGER_SLOW_CLOSE;
            }

        }
        void PauseSlowLogic()
        {
            if (pauseSlowValue == TRIGGER_SLOW_CLOSE)
                return;

            
            pauseSlowValue -= Time.deltaTime * pauseSlowSpeed;
            source.volume = pauseSlowValue;

            // At zero or below, the fade ends through Pause, so OnPause is raised only at the end
            // of a slow pause.
            if (pauseSlowValue <= 0)
            {
                pauseSlowValue = TRIGGER_SLOW_CLOSE;
                Pause();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // OnStop is raised first; the fade-out is cleared so Update does not call Pause after
            // the stop.
            OnStop();
            StopPlayTimers();
            pauseSlowValue = TRIGGER_SLOW_CLOSE;
            source.Stop();
            currentStatus = STATUS.STOP;
        }

        /// <summary>
        /// 停止等待中的延迟播放和播放完成计时
        /// </summary>
        void StopPlayTimers()
        {
            if (delayPlayTimer != null)
            {
                delayPlayTimer.Stop();
                delayPlayTimer = null;
            }
            if (listenPlayTimer != null)
            {
                listenPlayTimer.Stop();
                listenPlayTimer = null;
            }
        }
        /// <summary>
        /// 静音
        /// </summary>
        public void Mute()
        {
            // Sets AudioSource.mute only; volume, status and timers stay as they are.
            source.mute = true;
        }
        /// <summary>
        /// 解除静音
        /// </summary>
        public void NoMute()
        {
            source.mute = false;
        }
        /// <summary>
        /// 设置播放速度
        /// </summary>
        /// <param name="pitch"></param>
        public void SetPlaySpeed(float pitch)
        {
            // AudioSource.pitch changes speed and pitch together.
            source.pitch = pitch;
        }
    }
}
