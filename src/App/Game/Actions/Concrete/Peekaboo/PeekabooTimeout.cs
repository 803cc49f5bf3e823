/*
 * Replays a peekaboo animation at random intervals while its renderer is shown. Becoming visible
 * starts a loop that waits for the clip to finish, pauses, and plays it from the start. The loop
 * ends and resets to frame 0 once the renderer is disabled or the animator or its clip is gone.
 */
using System.Collections;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Peekaboo {
    // Timeouts

    // Instead of the shuffle mechanism from FlowElement, use percentage sampling
    // played at a random delay.
    public class PeekabooTimeout : MonoBehaviour {
        protected MeshAnimator m_Animator;
        protected MeshRenderer m_Renderer;
        protected PeekabooTimeoutState m_State;

        public void Awake () {
            m_Animator = GetComponent<MeshAnimator>();
            m_Renderer = GetComponent <MeshRenderer> ();
        }

        public void OnBecameVisible () {

            // Only a stopped loop is restarted, so repeated visibility events don't stack loops.
            if (m_State == PeekabooTimeoutState.Unknown) {
                StopAllCoroutines ();
                StartCoroutine (RunLoop ());
            }
        }

        protected IEnumerator RunLoop () {

            // Stop animator.
            m_Animator.Stop (0);

            // Set state.
            m_State = PeekabooTimeoutState.Running;

            while (true) {

                // Check should reset every run loop
                if (ShouldCancelRunLoop ()) {
                    m_Animator.Stop (0);
                    m_State = PeekabooTimeoutState.Unknown;
                    yield break;
                }

                while (m_Animator.IsPlaying) {
                    yield return null;
                }

                // Float Random.Range, so the delay can be any value from 1 to 3 seconds.
                yield return new WaitForSeconds (Random.Range (1.0f, 3.0f));

                // One more time
                if (ShouldCancelRunLoop ()) {
                    m_Animator.Stop (0);
                    m_State = PeekabooTimeoutState.Unknown;
                    yield break;
                }

                m_Animator.Play (0);
            }
        }

        /// <summary>
        /// Checked both before and after each wait, so a hidden renderer is noticed before the next
        /// play.
        /// </summary>
        protected bool ShouldCancelRunLoop () {
            return !(m_Animator != null && m_Animator.Animation != null && m_Renderer.enabled);
        }
    }
}
