// Stand-in for Unity's legacy Animation component: plays its clip's local position curves on its
// transform and the transforms below it. Playback runs once (wrap mode Once) and stops at the end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;

        [NonSerialized] private Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        [NonSerialized] private bool m_AutoPlayed;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state) && clip != null && clip.name == name)
                {
                    state = new AnimationState(clip);
                    m_States[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Plays the named animation, stopping the others; one already playing is not rewound.
        public bool Play(string animation)
        {
            AnimationState played = this[animation];
            if (played == null)
            {
                return false;
            }
            foreach (AnimationState state in m_States.Values)
            {
                if (state != played)
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
            played.enabled = true;
            played.weight = 1f;
            return true;
        }

        public void Rewind()
        {
            foreach (AnimationState state in m_States.Values)
            {
                state.time = 0f;
            }
        }

        // Applies every enabled state with a weight above zero at its current time.
        public void Sample()
        {
            foreach (AnimationState state in m_States.Values)
            {
                if (state.enabled && state.weight > 0f)
                {
                    state.clip.SampleAt(transform, state.time);
                }
            }
        }

        internal static void Advance(float dt)
        {
            foreach (Animation animation in FindObjectsOfType<Animation>())
            {
                if (!animation.enabled)
                {
                    continue;
                }
                if (!animation.m_AutoPlayed)
                {
                    animation.m_AutoPlayed = true;
                    if (animation.playAutomatically)
                    {
                        animation.Play();
                    }
                }
                foreach (AnimationState state in new List<AnimationState>(animation.m_States.Values))
                {
                    if (!state.enabled)
                    {
                        continue;
                    }
                    state.time += dt * state.speed;
                    if (state.time < state.length)
                    {
                        if (state.weight > 0f)
                        {
                            state.clip.SampleAt(animation.transform, state.time);
                        }
                        continue;
                    }
                    // The end pose is applied, then the state stops and rewinds.
                    if (state.weight > 0f)
                    {
                        state.clip.SampleAt(animation.transform, state.length);
                    }
                    state.enabled = false;
                    state.time = 0f;
                }
            }
        }
    }
}
