/*
 * Preloads a trap's animations, starting with the idle animator and then its flow elements. Awake
 * picks one mode: load the flow's current element if the flow has a SnapToCurrentElementCondition,
 * otherwise its next element. Load first calls CheckAdvance on a HugbotController, then loads the
 * idle animator, then either loads every element once or keeps loading the current or next element
 * while m_Renderer is visible. Unload releases the idle animator and every element, whatever the
 * mode.
 */
using System.Collections;
using App.Game.Actions.Concrete.Hugbot;
using App.Game.Actions.Traps.Conditions;
using App.Game.Flows;
using UnityEngine;

namespace App.Game.Actions.Traps
{
    public class TrapLoader : ActionLoader
    {
        protected TrapLoaderMode m_Mode;

        protected Flow m_Flow;

        protected TrapController m_Trap;

        protected override void Awake() 
        {
            base.Awake();
        
            m_Trap = GetComponentInParent<TrapController>();
            // The flow is searched for under the trap, not under this loader.
            m_Flow = m_Trap.GetComponentInChildren<Flow>();

            m_Mode = (m_Flow.GetComponentInChildren<SnapToCurrentElementCondition>() ? TrapLoaderMode.LoadCurrentFlowElement : TrapLoaderMode.LoadNextFlowElement);
        }

        protected override IEnumerator Load()
        {
            if (m_Trap is HugbotController) {
                (m_Trap as HugbotController).CheckAdvance();
            }

            // One frame passes between CheckAdvance and any loading.
            yield return null;
            
            if (m_Trap.IdleAnimator != null && !m_Trap.IdleAnimator.IsLoaded) {
                yield return m_Trap.IdleAnimator.Load();
            }
            
            // Idle is called again only if the trap is already idle, now that its animator has
            // loaded.
            if (m_Trap.State == TrapState.Idle) {
                m_Trap.Idle();
            }

            // Concurrent flows and flows with this condition have all their elements loaded up
            // front, and then the coroutine ends.
            if (m_Flow is ConcurrentFlow || m_Flow.GetComponent<IdleWhenLastElementNotTriggeredCondition>()) {
                foreach (FlowElement element in m_Flow.Elements) {
                    if (!element.IsLoaded) {
                        yield return element.Load();
                    }
                }
            } else {
                // The loop checks every frame, so when the flow advances, the new current or next
                // element gets loaded. It ends once the renderer is off-screen.
                while (m_Renderer.isVisible) {
                    if (m_Mode == TrapLoaderMode.LoadCurrentFlowElement && m_Flow.Current != null && !m_Flow.Current.IsLoaded) {
                        yield return m_Flow.Current.Load();
                    } else if (m_Mode == TrapLoaderMode.LoadNextFlowElement && m_Flow.Next != null && !m_Flow.Next.IsLoaded) {
                        yield return m_Flow.Next.Load();
                    } else {
                        yield return null;
                    }
                }
            }
        }

        protected override void Unload()
        {
            if (m_Trap.IdleAnimator != null) {
                m_Trap.IdleAnimator.Unload();
            }

            if (m_Trap.State == TrapState.Idle) {
                m_Trap.Idle();
            }

            foreach (FlowElement element in m_Flow.Elements) {
                element.Unload();
            }
        }
    }
}
