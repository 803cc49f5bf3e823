/*
 * A moon trap with music. Snapping starts the track and a single fade coroutine. The coroutine
 * holds the volume while snapped, and eases it up while the trap is trapped or done with a next
 * flow element. Otherwise it eases the volume down to silence, stops the track and ends.
 */
using System.Collections;
using App.Game.Actions.Traps;
using UnityEngine;

namespace App.Game.Actions.Concrete.Moon {
    // From TrapController:
    // Start() {}
    // Snap() {}
    // Trap() {}

    public class MoonController : TrapController {
        
        AudioSource m_Music;
        private MoonMusicState m_MusicState;
        private float m_VolumeMin;
        private float m_VolumeMax = 1.0f;
        #region Overrides
        public override void Awake () {
            base.Awake ();
            m_Music = GetComponent<AudioSource> ();
            m_MusicState = MoonMusicState.Unknown;
            if (m_Music) {
                m_Music.volume = m_VolumeMin;
            }
        }

        public override void Snap () {
            base.Snap ();

            // Play music.
            if (m_Music && m_Music.isPlaying == false) {
                m_Music.Play ();
            }

            // Run non-blocking coroutine to position volume.
            if (m_Music != null && m_MusicState == MoonMusicState.Unknown) {
                // Starting only from Unknown keeps a single fade coroutine running. The coroutine
                // sets Unknown again when it ends, so a later Snap can restart it.
                StartCoroutine(Fade ());
            }
        }
        #endregion

        IEnumerator Fade () {
            m_MusicState = MoonMusicState.Fade;
            while (true) {

                float target = GetTargetVolume();
                float easing = target > 0.0f ? 0.05f : 0.1f;

                // Hold while we're snapped.
                if (State == TrapState.Snap) {
                    yield return null;
                } else if (Mathf.Abs (target - m_Music.volume) > 0.01f) {
                    // Each frame closes 5% of the gap when rising and 10% when falling. Rising
                    // from 0 to 1 comes within 0.01 after about 90 frames.
                    m_Music.volume = Mathf.Lerp(m_Music.volume, target, easing);
                    yield return null;
                } else if (target > m_VolumeMin) {
                    m_Music.volume = target;
                    yield return null;
                } else {
                    m_Music.volume = target;
                    m_Music.Stop();
                    break;
                }
            }
            m_MusicState = MoonMusicState.Unknown;
        }

        private float GetTargetVolume () {
            if (State == TrapState.Trapped) {
                return m_VolumeMax;
            } else if (State == TrapState.Done && Flow != null && Flow.Next != null) {
                return m_VolumeMax;
            } else {
                return m_VolumeMin;
            }
        }
    }
}
