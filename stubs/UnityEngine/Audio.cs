// Stand-in for the Unity engine, written for this project; not Unity's code.
// Silent audio: a source "plays" its clip for clip.length seconds of game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float clipLength;

        /// <summary>Made by the host as a named placeholder of that length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length
        {
            get { return clipLength; }
        }
    }

    /// <summary>
    /// A non-looping source stops after clip.length seconds of game time (advanced by Engine.Step
    /// with the scaled dt); a looping one plays until stopped.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        [System.NonSerialized]
        private bool playing;
        [System.NonSerialized]
        private bool paused;
        [System.NonSerialized]
        private float playedTime;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = (object)clip != null;
            paused = false;
            playedTime = 0f;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playedTime = 0f;
        }

        public void Pause()
        {
            paused = true;
        }

        internal void Advance(float dt)
        {
            if (!playing || paused)
            {
                return;
            }
            playedTime += dt;
            if (!loop && playedTime >= clip.length)
            {
                playing = false;
                playedTime = 0f;
            }
            else if (loop && clip.length > 0f)
            {
                playedTime %= clip.length;
            }
        }
    }
}
