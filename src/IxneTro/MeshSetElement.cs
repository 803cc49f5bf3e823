/*
 * One element of a MeshSet: a MeshAnimator below the set and its key, the path from the set to
 * it ("Idle", "Element1/Hit"). Toggle shows or hides it by enabling its MeshRenderer.
 */
using UnityEngine;

namespace IxneTro {

    public class MeshSetElement {

        public MeshSetElement(string key, MeshAnimator animator) {
            Key = key;
            Animator = animator;
        }

        public string Key { get; private set; }

        public MeshAnimator Animator { get; private set; }

        public void Toggle(bool visible) {
            Animator.GetComponent<MeshRenderer>().enabled = visible;
        }
    }

}
