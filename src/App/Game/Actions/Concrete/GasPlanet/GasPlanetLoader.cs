/*
 * Loads and unloads the gas planet's assets. The Idle animator is loaded first so the planet can
 * leave its poster, then each flow element is loaded in turn. Unloading releases all of them and
 * resets the planet to Idle.
 */
using System.Collections;
using App.Game.Flows;
using UnityEngine;

namespace App.Game.Actions.Concrete.GasPlanet {
    public class GasPlanetLoader : ActionLoader {
        protected Flow m_Flow;
        protected GasPlanetController m_GasPlanet;

        protected override void Awake() {
            base.Awake();
            m_GasPlanet = GetComponentInParent<GasPlanetController>();
            m_Flow = m_GasPlanet.GetComponentInChildren<Flow>();
        }

        protected override IEnumerator Load() {
            // Waits one frame before touching the controller, because its IdleAnimator reads the
            // MeshSet that the controller looks up in Start.
            yield return null;

            // Idle animation first, then the flow elements
            if (m_GasPlanet.IdleAnimator && !m_GasPlanet.IdleAnimator.IsLoaded) {
                yield return m_GasPlanet.IdleAnimator.Load(0);
                // OnLoad replays the current state, so the loaded Idle clip replaces the poster as
                // soon as it is ready.
                m_GasPlanet.OnLoad();
            }

            foreach (FlowElement element in m_Flow.Elements) {
                if (!element.IsLoaded) {
                    yield return element.Load(0);
                }
            }
        }

        protected override void Unload() {
            if (m_GasPlanet.IdleAnimator) {
                m_GasPlanet.IdleAnimator.Unload();
            }
            m_GasPlanet.OnUnload();

            foreach (FlowElement element in m_Flow.Elements) {
                element.Unload();
            }
        }
    }
}
