/*
 * Drives GameAudioManager and its channels without any scene: Engine.Reset clears the engine, and
 * Engine.Step advances time by a fixed amount, firing the timers the manager sets. Clips and
 * channels are registered by name. PlayAudio takes the channel name, clip name, cover flag,
 * volume, start delay, loop flag and an optional fade speed, as the calls and comments here show.
 * The played volume is the manager's global volume times the volume passed. Counting the channel
 * events OnPlay, OnPlayOver and OnPause shows which timers fired.
 */
using System.Linq;
using System.Reflection;
using GameCode.Audio;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class AudioTests
    {
        [Fact]
        public void AudioManager_PlaysClipOnChannelUntilOver()
        {
            Engine.Reset();
            // The global volume is 0.5 here, so playing at 0.5 sets the source to 0.25.
            GameAudioManager gam = new GameAudioManager(0.5f);
            gam.AddClip("hit", new AudioClip("hit", 0.5f));
            GameAudioChannel chan = gam.AddChannel("fx");
            int over = 0;
            chan.OnPlayOver += () => over++;
            AudioSource src = chan.GetComponent<AudioSource>();

            gam.PlayAudio("fx", "hit", true, 0.5f, 0, false);
            Assert.Same(chan, gam.GetChannel("fx"));
            Assert.True(src.isPlaying);
            Assert.Equal(0.25f, src.volume);
            Assert.Equal(GameAudioChannel.STATUS.PLAY, chan.CurrentStatus);

            // The clip lasts 0.5 s: halfway through nothing has fired, and at 0.5 s OnPlayOver
            // fires once and the channel stops.
            Engine.Step(0.25f);
            Assert.Equal(0, over);
            Engine.Step(0.25f);
            Assert.Equal(1, over);
            Assert.False(src.isPlaying);
            Assert.Equal(GameAudioChannel.STATUS.STOP, chan.CurrentStatus);

            // Pause ends the clip's end timer; Stop cancels a delayed start.
            int played = 0;
            chan.OnPlay += () => played++;
            // OnPlay is counted only from here, so played reaches 1 through this call. The delayed
            // play below never starts, because Stop comes before its 0.25 s delay. Over stays at 1
            // because the pause ended this clip's end timer.
            gam.PlayAudio("fx", "hit", true, 0.5f, 0, false);
            gam.Pause("fx");
            Engine.Step(0.5f);
            Assert.Equal(GameAudioChannel.STATUS.PAUSE, chan.CurrentStatus);
            gam.PlayAudio("fx", "hit", true, 0.5f, 0.25f, false);
            gam.Stop("fx");
            Engine.Step(0.5f);
            Engine.Step(0.5f);
            Assert.Equal(1, played);
            Assert.Equal(1, over);
            Assert.False(src.isPlaying);
        }

        [Fact]
        public void AudioManager_MissingNamesCoverAndLoop()
        {
            Engine.Reset();
            GameAudioManager gam = new GameAudioManager();
            AudioClip song = new AudioClip("song", 0.5f);
            gam.AddClip("song", song);
            gam.AddClip("other", new AudioClip("other", 0.5f));
            GameAudioChannel chan = gam.AddChannel("bgm");
            int over = 0;
            chan.OnPlayOver += () => over++;

            // An unknown channel name creates no channel, and an unknown clip name leaves the
            // existing channel silent.
            gam.PlayAudio("nope", "song", true, 1f, 0, false);
            Assert.Null(gam.GetChannel("nope"));
            gam.PlayAudio("bgm", "nope", true, 1f, 0, false);
            Assert.False(chan.IsPlaying);

            // A looping clip has no end timer; cover false keeps what is playing.
            gam.PlayAudio("bgm", "song", false, 1f, 0, true);
            gam.PlayAudio("bgm", "other", false, 1f, 0, false);
            Assert.Same(song, chan.CurrentClip);
            // Four 0.25 s steps make one second, twice the clip's length, yet the clip still plays
            // and OnPlayOver never fires.
            for (int i = 0; i < 4; i++)
            {
                Engine.Step(0.25f);
            }
            Assert.True(chan.IsPlaying);
            Assert.Equal(0, over);
        }

        [Fact]
        public void AudioManager_BufferPlaysThenIsRemoved()
        {
            Engine.Reset();
            GameAudioManager gam = new GameAudioManager();
            gam.AddClip("hit", new AudioClip("hit", 0.5f));
            // The buffer is a root object, named after the clip, that plays it.
            gam.PlayAudioBuffer("hit", 1f);
            GameObject buf = Engine.Roots.Single(r => r.name == "audioBuffer:hit");
            Assert.True(buf.GetComponent<AudioSource>().isPlaying);

            // Removed one second after the clip's length.
            for (int i = 0; i < 5; i++)
            {
                Engine.Step(0.25f);
            }
            // 0.5 s of clip plus one second is 1.5 s: after five steps (1.25 s) the object
            // remains, and after the sixth it is gone; the == comparison reads a destroyed object
            // as null.
            Assert.True(buf != null);
            Engine.Step(0.25f);
            Assert.True(buf == null);
        }

        [Fact]
        public void AudioManager_FadeInThenFadeOut()
        {
            Engine.Reset();
            GameAudioManager gam = new GameAudioManager();
            gam.AddClip("song", new AudioClip("song", 10f));
            GameAudioChannel chan = gam.AddChannel("bgm");
            int paused = 0;
            chan.OnPause += () => paused++;
            AudioSource src = chan.GetComponent<AudioSource>();

            // Fade speed 1 starts the source at 0 and raises it by 1 a second toward 0.5 (global
            // volume is 1 here), so two 0.125 s steps give 0.25.
            gam.PlayAudio("bgm", "song", true, 0.5f, 0, true, 1f);
            Assert.Equal(0f, src.volume);
            Engine.Step(0.125f);
            Engine.Step(0.125f);
            Assert.Equal(0.25f, src.volume);
            for (int i = 0; i < 8; i++)
            {
                Engine.Step(0.125f);
            }
            float top = src.volume;
            // Ten steps, 1.25 s, reach the target; the range allows the last step to overshoot by
            // up to 0.125.
            Assert.InRange(top, 0.5f, 0.625f);

            // A fading pause sets PAUSE at once but keeps the source playing while the volume
            // drops 0.125 a step; the source stops, and OnPause fires once, only after the fade
            // ends.
            gam.Pause("bgm", 1f);
            Assert.Equal(GameAudioChannel.STATUS.PAUSE, chan.CurrentStatus);
            Engine.Step(0.125f);
            Assert.Equal(top - 0.125f, src.volume);
            Assert.True(src.isPlaying);
            for (int i = 0; i < 8; i++)
            {
                Engine.Step(0.125f);
            }
            Assert.False(src.isPlaying);
            Assert.Equal(1, paused);

            // A new Play ends a fade-out pause that is still running.
            gam.PlayAudio("bgm", "song", true, 0.5f, 0, true);
            gam.Pause("bgm", 1f);
            Engine.Step(0.125f);
            // Playing again 0.125 s into a fade-out cancels it: half a second later the source
            // still plays, and OnPause has not fired again.
            gam.PlayAudio("bgm", "song", true, 0.5f, 0, true);
            Engine.Step(0.5f);
            Assert.True(src.isPlaying);
            Assert.Equal(1, paused);
        }

        [Fact]
        public void AudioManager_FadeClampsTargetAndSpeed()
        {
            Engine.Reset();
            GameAudioManager gam = new GameAudioManager();
            gam.AddClip("song", new AudioClip("song", 10f));
            AudioSource src = gam.AddChannel("bgm").GetComponent<AudioSource>();

            // Speed 10 runs at 5 a second; target 2 stops just past 1.
            gam.PlayAudio("bgm", "song", true, 2f, 0, true, 10f);
            // Each 0.125 s step adds 5 × 0.125 = 0.625, so the second step already crosses 1, and
            // after the remaining steps the volume must still lie between 1 and 1.25.
            Engine.Step(0.125f);
            Assert.Equal(0.625f, src.volume);
            for (int i = 0; i < 6; i++)
            {
                Engine.Step(0.125f);
            }
            Assert.InRange(src.volume, 1f, 1.25f);
        }

        [Fact]
        public void AudioManager_MuteAndGlobalVolume()
        {
            Engine.Reset();
            GameAudioManager gam = new GameAudioManager();
            gam.AddClip("song", new AudioClip("song", 10f));
            GameAudioChannel a = gam.AddChannel("a");
            GameAudioChannel b = gam.AddChannel("b");
            AudioSource sa = a.GetComponent<AudioSource>();
            AudioSource sb = b.GetComponent<AudioSource>();

            // Mute and NoMute without a name apply to every channel, and with a name only to that
            // channel.
            gam.Mute();
            Assert.True(sa.mute && sb.mute);
            gam.NoMute("a");
            Assert.False(sa.mute);
            Assert.True(sb.mute);
            gam.NoMute();
            gam.Mute("b");
            Assert.False(sa.mute);
            Assert.True(sb.mute);

            // The new global volume applies from the next Play.
            gam.PlayAudio("a", "song", true, 0.5f, 0, false);
            gam.SetGlobalVolume(0.5f);
            // Changing the global volume leaves the playing source at 1 × 0.5; the next play uses
            // 0.5 × 0.5 = 0.25.
            Assert.Equal(0.5f, sa.volume);
            gam.PlayAudio("a", "song", true, 0.5f, 0, false);
            Assert.Equal(0.25f, sa.volume);
        }

        [Fact]
        public void GameAudio_InitRegistersClipsByName()
        {
            Engine.Reset();
            AudioClip first = new AudioClip("a", 1f);
            AudioClip b = new AudioClip("b", 1f);
            GameAudio audio = new GameObject("audio").AddComponent<GameAudio>();
            // Two clips share the name a; Init keeps the first, so GetClip returns the one that
            // lasts 1 s.
            audio.ClipRes = new[] { first, new AudioClip("a", 2f), b };
            audio.Init(1f);

            // GameAudio keeps its manager private; it is read here to see the registry.
            GameAudioManager gam = (GameAudioManager)typeof(GameAudio)
                .GetField("audioManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
            Assert.Same(first, gam.GetClip("a"));
            Assert.Same(b, gam.GetClip("b"));
        }
    }
}
