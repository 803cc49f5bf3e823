using IxneTro;
using UnityEngine;
using App.Game.Actions.Traps;

namespace App.Game.Actions.Concrete.Hugbot {
    // Special hugbot behaviors
    //
    // - Only advance after we've see him A few times.
    // - Only advance after we've seen him after the Idle (and Poster) animators are loaded.
    // - Running an Idle key isn't enough, we have to get it's animator.

    // From TrapController:
    // Start()
    // Snap()
    // Trap()
    //
    // Overridden (not called in Traps):
    // Idle()
    public class HugbotController : TrapController {
        [System.NonSerialized] protected int m_Count;
        [System.NonSerialized] protected string m_IdleKey;
        [System.NonSerialized] protected string m_PosterKey;
        [SerializeField] protected int m_Threshold;
        

        #region Overrides
        public override void Idle() {
            if (State == TrapState.Done && Loader.IsVisible && Flow.Next == null) {
                State = TrapState.Idle;
                m_Count = m_Threshold;
                Loader.OnBecameInvisible();
                Loader.OnBecameVisible();
            }

            State = TrapState.Idle;
            PlayIdleAnimation();
        }
        public override void PlayIdleAnimation() {
            if (MeshSet == null) {
                return;
            }

            MeshSetElement element = null;

            // Idle animation has priority
            if (element == null || element.Animator == null || element.Animator.IsLoaded == false) {
                element = MeshSet.Find(m_IdleKey);
            }

            // Fallback to poster animation
            if (element == null || element.Animator == null || element.Animator.IsLoaded == false) {
                element = MeshSet.Find(m_PosterKey);
            }

            MeshSet.Activate(element, (e) => {
                if (e.Animator && !e.Animator.IsPlaying) {
                    e.Animator.Play(0);
                }
            });
        }

        public override void Start() {
            DoAdvance();
            base.Start();
        }
        #endregion

        #region Custom
        // Only advance after we've been seen 'threshold' number of times.
        public void CheckAdvance() {
            if (m_Count >= m_Threshold) {
                DoAdvance();
            } else {
                m_Count++;
            }
        }

        protected void DoAdvance() {
            Flow.RewindUnlessNextExists();
            Flow.Advance();

            // Flowchart for values
            if (Flow.Current is HugbotFlowElement) {
                HugbotFlowElement hugbotElement = Flow.Current as HugbotFlowElement;
                m_IdleKey = hugbotElement.IdleKey;
                m_PosterKey = hugbotElement.PosterKey;
                IdleAnimator = hugbotElement.IdleAnimator;
                PosterAnimator = hugbotElement.PosterAnimator;
            } else {
                m_IdleKey = null;
                m_PosterKey = null;
                IdleAnimator = null;
                PosterAnimator = null;
            }

            m_Count = 0;
        }
        #endregion
    }
}
