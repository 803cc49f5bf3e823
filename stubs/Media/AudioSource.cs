// Stand-in for Unity's AudioSource: nothing is heard; it keeps the playback state, playing its clip
// for the clip's length (or until stopped when looping).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float time;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Awoken;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        // Starts the clip from the current time, or from the start if it was already playing.
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (m_Playing)
            {
                time = 0f;
            }
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            time = 0f;
        }

        // Called by the host when the source's object becomes active: it plays on awake, once.
        internal void Awaken()
        {
            if (!m_Awoken && enabled)
            {
                m_Awoken = true;
                if (playOnAwake)
                {
                    Play();
                }
            }
        }

        internal static void Advance(float dt)
        {
            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
            {
                if (!source.enabled)
                {
                    continue;
                }
                if (!source.m_Playing)
                {
                    continue;
                }
                source.time += dt;
                float length = source.clip == null ? 0f : source.clip.length;
                if (source.time < length)
                {
                    continue;
                }
                if (source.loop && length > 0f)
                {
                    source.time %= length;
                }
                else
                {
                    source.Stop();
                }
            }
        }
    }
}
