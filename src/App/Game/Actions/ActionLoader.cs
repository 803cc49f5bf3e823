/*
 * Loads content while the mesh renderer is visible and unloads it when hidden, with subclasses
 * supplying Load and Unload.
 */
using System.Collections;
using UnityEngine;

namespace App.Game.Actions {
    public class ActionLoader : MonoBehaviour {
        protected MeshRenderer m_Renderer;

        public bool IsVisible {
            get {
                return m_Renderer.isVisible;
            }
        }

        protected virtual void Awake() {
            m_Renderer = GetComponent<MeshRenderer>();
        }

        public virtual void OnBecameVisible() {
            // Starting by name lets StopCoroutine("Load") halt a load still in progress.
            StartCoroutine("Load");
        }

        public virtual void OnBecameInvisible() {
            StopCoroutine("Load");
            // Runs whether Load finished or not.
            Unload();
        }

        protected virtual IEnumerator Load() {
            yield break;
        }

        protected virtual void Unload() {
        }
    }
}
