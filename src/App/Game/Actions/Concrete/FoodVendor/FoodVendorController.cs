/*
 * Plays random idle animations on a food vendor. A coroutine started in Awake waits 2 to 4
 * seconds, picks one of two idle clips and plays it on the Flow/Idle animator, then starts a fresh
 * copy of itself. A flag updated from mesh animator frame callbacks makes it skip a turn while an
 * animator is playing.
 */
using System.Collections;
using System.Collections.Generic;
using IxneTro;
using UnityEngine;
using App.Game.Actions.Traps;
using App.Game.Flows;

namespace App.Game.Actions.Concrete.FoodVendor {
    // From TrapController:
    // Start()
    // Snap()
    // Trap()
    public class FoodVendorController : TrapController {
        private MeshAnimator m_Animator;
        public MeshAnimationAsset Idle1;
        public MeshAnimationAsset Idle2;
        bool DontInterrupt;

        public override void Awake () {
            base.Awake ();
            m_Animator = GetComponent<Transform>().Find("Flow/Idle").GetComponent <MeshAnimator> ();
            StartCoroutine(FoodVendorIdle(Random.Range(2, 5)));
        }
        public override void OnMeshAnimatorFrame(MeshAnimator animator) {
            if (animator.IsPlaying) {
                DontInterrupt = true;
            } else {
                DontInterrupt = false;
            }
            base.OnMeshAnimatorFrame (animator);
        }

        IEnumerator FoodVendorIdle(float WaitTime) {
            yield return new WaitForSeconds(WaitTime);
            // Random.Range(0, 4) gives 0 to 3, so Idle1 is chosen three times in four and Idle2 on
            // a 3. While DontInterrupt is set neither clip plays, but the next wait is still
            // scheduled.
            if (Random.Range(0, 4) != 3 && !DontInterrupt) {
                m_Animator.Animation = Idle1;
                m_Animator.Play();
            } else if (!DontInterrupt) {
                m_Animator.Animation = Idle2;
                m_Animator.Play();
            }
            StartCoroutine(FoodVendorIdle(Random.Range(2, 5)));
        }
    }
}
