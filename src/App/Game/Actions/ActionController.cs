/*
 * Base for action objects whose state enum is set only by subclasses. On Start it registers itself
 * as the delegate of every mesh animator in its MeshSet and passes frame events on to a delegate
 * on the animator's own object.
 */
using System;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions {
    public class ActionController<StateEnum> : AbstractController, IMeshAnimatorDelegate where StateEnum : struct, IConvertible {
        public StateEnum State {
            get;
            protected set;
        }

        public virtual void OnMeshAnimatorPlay(MeshAnimator animator) {
        }

        public virtual void OnMeshAnimatorFrame(MeshAnimator animator) {
            // Subclasses that override this call the base to keep this forwarding.
            var animatorDelegate = animator.GetComponent(typeof(IMeshAnimatorDelegate));
            if(animatorDelegate != null)
                ((IMeshAnimatorDelegate)animatorDelegate).OnMeshAnimatorFrame(animator);
        }

        public virtual void OnMeshAnimatorStop(MeshAnimator animator) {
        }

        public virtual void Start() {
            GetComponentInChildren<MeshSet>().Each(delegate(MeshSetElement element) {
                if(element.Animator)
                    element.Animator.Delegate = this;
            });
        }

        public virtual void Update() {
        }
    }
}
