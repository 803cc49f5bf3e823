/*
 * The MeshAnimators below this object, each as a MeshSetElement keyed by its path from here
 * ("Idle", "Poster", "Element1/Hit"), gathered on first use (inactive ones included). Activate
 * shows one element and hides and stops the others; Stop stops and hides one, or all for the
 * empty key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxneTro {

    /// <summary>
    /// Gathers the child animators once into a cached list of keyed elements, and every lookup,
    /// Activate, Each and Stop then walks that list in the order GetComponentsInChildren gave them.
    /// Play goes through Activate, so playing one key first stops and toggles off every other
    /// element, then toggles the chosen one on before its animator plays. ActiveElement records
    /// only the last Activate call, and Stop leaves it unchanged.
    /// </summary>
    public class MeshSet : MonoBehaviour {
        private List<MeshSetElement> m_Elements;

        public MeshSetElement ActiveElement { get; private set; }

        private List<MeshSetElement> Elements {
            get {
                if (m_Elements == null) {
                    m_Elements = new List<MeshSetElement>();
                    Transform setTransform = GetComponent<Transform>();
                    foreach (MeshAnimator animator in GetComponentsInChildren<MeshAnimator>(true)) {
                        // Names are prepended while climbing to the set, so an animator at
                        // Element1/Hit gets that key. One on the set's own object never enters the
                        // loop and gets the empty key.
                        string key = null;
                        Transform current = animator.GetComponent<Transform>();
                        while (current != null && current != setTransform) {
                            key = key == null ? current.name : current.name + "/" + key;
                            current = current.parent;
                        }
                        m_Elements.Add(new MeshSetElement(key ?? string.Empty, animator));
                    }
                }
                return m_Elements;
            }
        }

        public MeshSetElement Find(string key) {
            // Keys are compared exactly. When paths repeat, the first gathered element wins, and
            // no match gives null.
            return Elements.Find(element => element.Key == key);
        }

        public MeshAnimator FindAnimator(string key) {
            MeshSetElement element = Find(key);
            return element != null ? element.Animator : null;
        }

        public void Activate(string key, Action<MeshSetElement> callback) {
            Activate(Find(key), callback);
        }

        public void Activate(MeshSetElement element, Action<MeshSetElement> callback) {
            // An unknown key gives a null element. Every element is then stopped and toggled off,
            // ActiveElement becomes null, and the callback is not called.
            ActiveElement = element;
            foreach (MeshSetElement other in Elements) {
                if (other != element) {
                    other.Animator.Stop();
                    other.Toggle(false);
                }
            }
            if (element != null) {
                element.Toggle(true);
                callback(element);
            }
        }

        public void Each(Action<MeshSetElement> action) {
            foreach (MeshSetElement element in Elements) {
                action(element);
            }
        }

        public void Play(string key, int index) {
            Activate(key, element => element.Animator.Play(index));
        }

        public void Stop(string key) {
            foreach (MeshSetElement element in Elements) {
                // A null or empty key matches every element, including any keyed empty.
                if (string.IsNullOrEmpty(key) || element.Key == key) {
                    element.Animator.Stop();
                    element.Toggle(false);
                }
            }
        }
    }

}
