/*
 * A flow element that references a Hugbot idle animator and a poster animator, and turns each into
 * a mesh set key. The key is the slash-separated path of object names from the animator up to the
 * nearest MeshSet above this element. Each key is computed on first read and then cached.
 */
using IxneTro;
using UnityEngine;
using App.Game.Flows;

namespace App.Game.Actions.Concrete.Hugbot {
    public class HugbotFlowElement : FlowElement {
        [SerializeField] protected MeshAnimator m_IdleAnimator;
        [System.NonSerialized] protected string m_IdleKey;
        [SerializeField] protected MeshAnimator m_PosterAnimator;
        [System.NonSerialized] protected string m_PosterKey;

        public MeshAnimator IdleAnimator {
            get {
                return m_IdleAnimator;
            }
        }

        /// <summary>
        /// A null result is not cached, so the lookup repeats on every read while no key can be
        /// built.
        /// </summary>
        public string IdleKey {
            get {
                if (m_IdleKey == null && m_IdleAnimator != null) {
                    m_IdleKey = GetKey(m_IdleAnimator);
                }
                return m_IdleKey;
            }
        }

        public MeshAnimator PosterAnimator {
            get {
                return m_PosterAnimator;
            }
        }

        public string PosterKey {
            get {
                if (m_PosterKey == null && m_PosterAnimator != null) {
                    m_PosterKey = GetKey(m_PosterAnimator);
                }
                return m_PosterKey;
            }
        }

        protected string GetKey(Component component) {
            MeshSet meshSet = GetComponentInParent<MeshSet>();
            string key = null;
            // Walks up one parent per pass, prepending each name, and stops at the MeshSet itself.
            // For an animator at MeshSet/Element1/Idle the key is "Element1/Idle". With no MeshSet
            // above, the result is null.
            while (component != null && meshSet != null && component.transform != meshSet.transform) {
                if (key == null) {
                    key = component.name;
                } else {
                    key = component.name + "/" + key;
                }
                component = component.transform.parent;
            }

            return key;
        }
    }
}
