// Stand-in for the Unity engine, written for this project; not Unity's code.
// An animator without clips: it records the state last played.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [System.NonSerialized]
        private string currentState;

        /// <summary>Host: the state name last passed to Play, or null.</summary>
        public string CurrentState
        {
            get { return currentState; }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
        }

        /// <summary>No clips: nothing to advance.</summary>
        public void Update(float deltaTime)
        {
        }
    }
}
