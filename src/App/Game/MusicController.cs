/*
 * Plays the music of an AudioSource and fades its volume over time. Volumes given to Fade are in
 * units before Gain; SetVolume multiplies them by Gain and starts or stops playback depending on
 * whether the result can be heard. FadeOptions carries the start, end, delay and duration of a
 * fade, with two presets.
 */
using System.Collections;

using UnityEngine;

namespace App.Game
{
    public class MusicController : MonoBehaviour
    {
        /// <summary>
        /// A negative Initial or Target means "the current volume", resolved when Fade starts.
        /// </summary>
        public struct FadeOptions
        {
            public float Delay;
            public float Duration;
            public float Initial;
            public float Target;

            public FadeOptions(float initial, float target, float delay, float duration)
            {
                Delay = delay;
                Duration = duration;
                Initial = initial;
                Target = target;
            }

            public static readonly FadeOptions FadeIn = new FadeOptions(-1, 1, 0, 5);
            public static readonly FadeOptions FadeOut = new FadeOptions(-1, 0, 0, 0.25f);
        }

        [SerializeField]
        protected float m_Gain;
        [System.NonSerialized]
        protected AudioSource m_Source;

        public float Gain
        {
            get
            {
                return m_Gain;
            }
            set
            {
                m_Gain = value;
            }
        }

        public AudioSource Source
        {
            get
            {
                if (m_Source == null)
                    m_Source = GetComponent<AudioSource>();
                return m_Source;
            }
        }

        /// <summary>
        /// Editor default of 1 so the stored volume matches the volumes given to Fade.
        /// </summary>
        private void Reset()
        {
            Gain = 1.0f;
        }

        /// <summary>
        /// Current volume is divided by Gain to get back to ungained units, e.g. volume 0.3 with
        /// Gain 0.5 becomes 0.6; with Gain 0 it counts as 0. The volume then follows a sine
        /// ease-in-out from Initial to Target each frame and is set exactly to Target at the end,
        /// so a Duration of 0 jumps straight there.
        /// </summary>
        public IEnumerator Fade(FadeOptions options)
        {
            if (Source == null)
                yield break;
            if (options.Initial < 0.0f)
                options.Initial = Gain > 0.0f ? Source.volume / Gain : 0.0f;
            if (options.Target < 0.0f)
                options.Target = Gain > 0.0f ? Source.volume / Gain : 0.0f;
            if (options.Delay > 0.0f)
                yield return new WaitForSeconds(options.Delay);
            float elapsed = 0.0f;
            SetVolume(options.Initial);
            while (elapsed < options.Duration)
            {
                elapsed += Time.deltaTime;
                SetVolume(CalterelEasing.Sine.EaseInOut(options.Initial, options.Target, Mathf.Clamp(elapsed / options.Duration, 0.0f, 1.0f)));
                yield return null;
            }
            SetVolume(options.Target);
        }

        /// <summary>
        /// Below 0.001 the source is stopped rather than left playing silently, and it is started
        /// again once a fade rises above that level.
        /// </summary>
        private void SetVolume(float volume)
        {
            float min = 0.001f;
            Source.volume = volume * Gain;
            if (Source.volume >= min && !Source.isPlaying)
                Source.Play();
            if (Source.volume < min && Source.isPlaying)
                Source.Stop();
        }
    }
}
