/*
 * Loads and unloads what a portal shows while its renderer is visible. It loads the idle animator
 * first, then on each pass either the current Appear element during an appear state or the next
 * Disappear element. Load and Unload both call the portal's Idle when it is idle, so the idle mesh
 * can switch between Idle and its Poster fallback.
 */
using System.Collections;
using UnityEngine;
using App.Game.Flows;

namespace App.Game.Actions.Portals
{
    public class PortalLoader : ActionLoader
    {
        Flow m_AppearFlow;
        Flow m_DisappearFlow;
        PortalController m_Portal;

        protected override void Awake()
        {
            base.Awake();

            // The loader sits below a PortalController and reaches the same Container/Appear and
            // Container/Disappear children that the portal uses.
            m_Portal = GetComponentInParent<PortalController>();

            m_AppearFlow = m_Portal.GetComponent<Transform>().Find("Container/Appear").GetComponent<Flow>();
            m_DisappearFlow = m_Portal.GetComponent<Transform>().Find("Container/Disappear").GetComponent<Flow>();
        }

        bool IsAppearState(PortalState state)
        {
            switch (state)
            {
                case PortalState.AppearSnap:
                case PortalState.AppearTrapped:
                case PortalState.AppearReleased:
                case PortalState.AppearDone:
                    return true;
                default:
                    return false;
            }
        }

        bool IsDisappearState(PortalState state)
        {
            switch (state)
            {
                case PortalState.DisappearSnap:
                case PortalState.DisappearTrapped:
                case PortalState.DisappearReleased:
                case PortalState.DisappearDone:
                    return true;
                default:
                    return false;
            }
        }

        protected override IEnumerator Load()
        {
            // Waits one frame before reading the portal's animators and state.
            yield return null;

            if (m_Portal.IdleAnimator && !m_Portal.IdleAnimator.IsLoaded)
            {
                yield return m_Portal.IdleAnimator.Load(0);
            }
            // Running Idle again after the idle animator has loaded lets PlayIdleAnimation choose
            // Idle over Poster.
            if (m_Portal.State == PortalState.Idle)
            {
                m_Portal.Idle();
            }

            // At most one load runs per pass: the current Appear element at level 1 during an
            // appear state, else the next Disappear element at level 0, else a one-frame wait; the
            // loop ends once the renderer is no longer visible.
            while (m_Renderer.isVisible)
            {
                if (IsAppearState(m_Portal.State) && m_AppearFlow.Current && !m_AppearFlow.Current.IsLoaded)
                { 
                    yield return m_AppearFlow.Current.Load(1);
                }
                else if (m_DisappearFlow.Next && !m_DisappearFlow.Next.IsLoaded)
                {
                    yield return m_DisappearFlow.Next.Load(0);
                }
                else
                {
                    yield return null;
                }
            }
        }

        protected override void Unload()
        {
            if (m_Portal.IdleAnimator)
            {
                m_Portal.IdleAnimator.Unload();
            }
            // Idle is run again so PlayIdleAnimation chooses anew after the idle animator is
            // unloaded.
            if(m_Portal.State == PortalState.Idle)
            {
                m_Portal.Idle();
            }

            // Every element of both flows is unloaded, not only the current or next ones.
            foreach (var element in m_AppearFlow.Elements)
            {
                element.Unload();
            }

            foreach (var element in m_DisappearFlow.Elements)
            {
                element.Unload();
            }
        }
    }
}
