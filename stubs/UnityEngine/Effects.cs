// Stand-in for Unity's ParticleSystem and Animator: they hold their values and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float playbackSpeed = 1f;
        public float startSize = 1f;

        public bool isPlaying { get; private set; }

        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Pause()
        {
            isPlaying = false;
            isPaused = true;
        }

        public void Clear()
        {
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();

        public float speed = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
        }

        public int GetInteger(string name)
        {
            return m_Integers.TryGetValue(name, out int v) ? v : 0;
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }
    }
}
