/*
 * While visible, plays the first animation every 2 to 4 seconds unless one is already playing.
 */
using System.Collections;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.BabyMoonMole {
    public class BabyMoonMoleBlink : MonoBehaviour {
        private void OnBecameVisible() {
            // Stops any earlier loop, so becoming visible again never runs two.
            StopAllCoroutines();
            StartCoroutine(Blink());
        }

        private IEnumerator Blink() {
            var animator = GetComponent<MeshAnimator>();
            var renderer = GetComponent<MeshRenderer>();
            // Exits at the next check after the renderer is hidden.
            while(renderer.isVisible) {
                if(!animator.IsPlaying)
                    animator.Play(0);
                yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));
            }
        }
    }
}
