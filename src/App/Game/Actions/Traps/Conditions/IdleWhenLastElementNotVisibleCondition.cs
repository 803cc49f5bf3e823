using App.Game.Flows;
using IxneTro;
using PelneTra;
using UnityEngine;
using Touch = PelneTra.Touch;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps to continue when a currently presented element
    /// has finished and is no longer visible on screen.
    /// </summary>
    public class IdleWhenLastElementNotVisibleCondition : ContinueCondition, ISingleTouchObserver
    {
        /// <summary>
        /// Indicates whether or not the condition should wait until the current element's
        /// done animation has finished playing before the trap can advance. By default this
        /// value is <c>false</c>.
        /// </summary>
        public bool m_WaitUntilDoneStopped = false;

        /// <summary>
        /// A boolean value indicating that the trap must advance. Normally an element is only
        /// advanced when it is waiting for a touch event however this value may override that.
        /// </summary>
        private bool m_ShouldAdvanceFlow = false;

        private TrapController m_Trap = null;

        #region ContinueCondition

        public override bool Apply(TrapController trap)
        {
            // allow this condition to function in other MonoBehaviours easily
            if (m_Trap == null)
            {
                m_Trap = trap;
            }
            if (trap.State == TrapState.Done)
            {
                var current = trap.Flow.Current;
                var next = trap.Flow.Next;
                if (next != null)
                {
                    if (next.IsLoaded)
                    {
                        if (current == null || m_ShouldAdvanceFlow)
                        {
                            if (CheckDoneHasStopped(current))
                            {
                                m_ShouldAdvanceFlow = false;
                                trap.Flow.Advance();
                                trap.Trap();
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    var camera = trap.CameraController.GetComponent<Camera>();
                    var animators = trap.GetComponentsInChildren<MeshAnimator>(false);
                    foreach (var animator in animators)
                    {
                        if (Game.ScreenTest(camera, animator))
                        {
                            return false;
                        }
                    }
                    trap.Idle();
                    return true;
                }
            }
            return false;
        }

        #endregion
        #region MonoBehaviour

        private void Awake()
        {
            m_Trap = GetComponentInParent<TrapController>();
        }

        private void OnEnable()
        {
            if (TouchDispatcher.Instance)
            {
                TouchDispatcher.Instance.Add(this, 1, true);
            }
        }

        private void OnDisable()
        {
            if (TouchDispatcher.Instance)
            {
                TouchDispatcher.Instance.Remove(this);
            }
        }

        #endregion
        #region ISingleTouchObserver

        public bool OnTouchBegan(Touch touch)
        {
            if (m_Trap != null && m_Trap.State == TrapState.Done)
            {
                if (m_Trap.Flow.Next != null && m_Trap.Flow.Next.IsLoaded)
                {
                    m_ShouldAdvanceFlow = true;
                    return true;
                }
            }
            return false;
        }

        public void OnTouchMoved(Touch touch)
        {

        }
        public void OnTouchEnded(Touch touch)
        {

        }

        public void OnTouchCancelled(Touch touch)
        {

        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets whether or not the condition is waiting for the currently presented element
        /// to finish playing its done animation before becoming idle.
        /// </summary>
        /// <returns><c>true</c> if the condition is waiting, <c>false</c> otherwise.</returns>
        public bool IsWaitingUntilDoneStopped()
        {
            return m_WaitUntilDoneStopped && m_ShouldAdvanceFlow == true;
        }

        /// <summary>
        /// Check whether or not the currently presented element (the one associated
        /// with the done animation) has finished playing it's done animation or not
        /// and whether or not the condition is configured to wait until the done
        /// animation has finished.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool CheckDoneHasStopped(FlowElement element)
        {
            return !m_WaitUntilDoneStopped ||
                !element ||
                !element.DoneAnimator ||
                !element.DoneAnimator.IsPlaying;
        }
        #endregion
    }
}
