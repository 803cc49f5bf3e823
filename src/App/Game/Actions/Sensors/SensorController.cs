/*
 * Runs a sensor as a state machine driven by its flow and by condition components. It plays an
 * Appear animation, or goes straight to Idle, then while Idle with a visible loader applies its
 * hit conditions, which may advance the flow and call Hit. A completed hit animation leads to
 * Done, where continue conditions decide when to return to Idle. Conditions are found under the
 * sensor and tried in descending Priority until one returns true, and MeshAnimator callbacks are
 * filtered by state before they reach the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Flows;
using App.Game.Triggers;
using IxneTro;

namespace App.Game.Actions.Sensors
{
    public class SensorController : ActionController<SensorState>, ITouchTriggerDelegate
    {
        //
        // Public Properties
        //
        #region Public Properties
        public Flow Flow { get; internal set; }
        /// <summary>
        /// Only a SensorLoader in the children is looked for; a null or invisible loader blocks hit
        /// conditions.
        /// </summary>
        public ActionLoader Loader { get; set; }
        public MeshSet MeshSet { get; internal set; }
        /// <summary>
        /// Looked up in Start just before Appear; when null, Appear goes straight to Idle.
        /// </summary>
        public MeshAnimator AppearAnimator { get; internal set; }
        public MeshAnimator IdleAnimator { get; internal set; }
        #endregion

        //
        // Internal Properties
        //
        #region Internal Properties
        internal ContinueCondition[] ContinueConditions { get; set; }
        internal HitCondition[] HitConditions { get; set; }
        #endregion

        //
        // Protected Methods
        //
        #region Protected Methods
        protected virtual bool ApplyConditions(Condition[] conditions)
        {
            // The loop stops at the first condition whose Apply returns true, so at most one
            // condition acts per call.
            foreach (Condition condition in conditions)
            {
                if (condition.Apply(this))
                {
                    return true;
                }
            }
            return false;
        }

        protected virtual T[] FindConditions<T>() where T : Condition
        {
            // Collects T components on this object and its active children, then sorts them by
            // Priority, highest first; for example, priorities 1, 5, 3 are tried as 5, 3, 1.
            // List.Sort is unstable, so equal priorities have no fixed order.
            List<T> conditions = new List<T>(GetComponentsInChildren<T>());
            conditions.Sort((T condition, T other) => {return condition.Priority.CompareTo(other.Priority) * -1; });
            return conditions.ToArray();
        }

        protected virtual bool ShouldApplyHitConditions
        {
            get
            {
                // Hit conditions are skipped while Loader is null, destroyed or not visible.
                return Loader && Loader.IsVisible;
            }
        }
        #endregion

        #region Public Methods
        public virtual void Appear()
        {
            State = SensorState.Appear;
            // Without an Appear animator there is nothing to wait for, so the sensor idles at
            // once; otherwise OnMeshAnimatorStop idles it when the Appear animator stops.
            if(AppearAnimator)
            {
                PlayAppearAnimation();
            }
            else
            {
                Idle();
            }
        }

        public virtual void Idle()
        {
            State = SensorState.Idle;
            PlayIdleAnimation();
            // Rewinds the flow unless a next element exists, which HitNextElementCondition and
            // OnTouchBegan test while Idle.
            Flow.RewindUnlessNextExists();
        }

        public virtual void Hide()
        {
            State = SensorState.Hidden;
            // Update handles only Done and Idle, so a hidden sensor stays hidden until another
            // call changes its state.
            MeshSet.Stop(string.Empty);
        }

        public virtual void Hit()
        {
            // Hit and Done need a current element, since their animations come from it;
            // HitNextElementCondition advances the flow before calling Hit.
            if (Flow.Current == null)
            {
                throw new InvalidOperationException("Cannot call SensorController.Hit() when Flow.Current is null");
            }

            State = SensorState.Hit;
            PlayHitAnimation();
        }

        public virtual void Done()
        {
            if (Flow.Current == null)
            {
                throw new InvalidOperationException("Cannot call SensorController.Done() when Flow.Current is null");
            }

            State = SensorState.Done;
            PlayDoneAnimation();
        }

        protected void PlayAppearAnimation()
        {
            MeshSet.Activate("Appear", (MeshSetElement element) =>
            {
                if (element.Animator && !element.Animator.IsPlaying)
                {
                    element.Animator.Play(0);
                }
            });
        }

        protected void PlayIdleAnimation()
        {
            // Same fallback as the portal: Idle when its animator is loaded, otherwise Poster.
            MeshSetElement element = null;
            if (element == null || element.Animator == null || !element.Animator.IsLoaded)
            {
                element = MeshSet.Find("Idle");
            }
            if(element == null || element.Animator == null || !element.Animator.IsLoaded)
            {
                element = MeshSet.Find("Poster");
            }
            MeshSet.Activate(element, (MeshSetElement e) =>
            {
                if(e.Animator && !e.Animator.IsPlaying)
                {
                    e.Animator.Play(0);
                }
            });
        }

        protected void PlayHitAnimation()
        {
            // Returns without playing when there is no current element or hit animator; a disabled
            // animator is logged but still activated.
            if (Flow.Current == null || Flow.Current.HitAnimator == null) return;
            if(!Flow.Current.HitAnimator.enabled)
            {
                Debug.Log(string.Format("{0}: Hit animator is disabled", name));
            }
            MeshSet.Activate(Flow.Current.HitKey, (MeshSetElement element) =>
            {
                if (element.Animator && !element.Animator.IsPlaying)
                {
                    element.Animator.Play(0);
                }
            });
        }

        protected void PlayDoneAnimation()
        {
            if (Flow.Current == null || Flow.Current.DoneAnimator == null) return;
            if(!Flow.Current.DoneAnimator.enabled)
            {
                Debug.Log(string.Format("{0}: Done animator is disabled", name));
            }
            MeshSet.Activate(Flow.Current.DoneKey, (MeshSetElement element) =>
            {
                if (element.Animator && !element.Animator.IsPlaying)
                {
                    element.Animator.Play(0);
                }
            });
        }
        #endregion

        //
        // Public Methods
        //
        #region Public Methods
        #region ActionController
        public override void OnMeshAnimatorFrame(MeshAnimator animator)
        {
            // Frames reach the base class only from the animator of the current state: Appear,
            // Idle, or the current element's hit or done animator.
            if (State == SensorState.Appear && AppearAnimator == animator)
            {
                base.OnMeshAnimatorFrame(animator);
            }

            if (State == SensorState.Idle && IdleAnimator == animator)
            {
                base.OnMeshAnimatorFrame(animator);
            }
            if (Flow.Current != null)
            {
                if (State == SensorState.Hit && Flow.Current.HitAnimator == animator)
                {
                    base.OnMeshAnimatorFrame(animator);
                }

                if (State == SensorState.Done && Flow.Current.DoneAnimator == animator)
                {
                    base.OnMeshAnimatorFrame(animator);
                }
            }
        }

        public override void OnMeshAnimatorStop(MeshAnimator animator)
        {
            // Any stop of the Appear animator, complete or not, moves Appear on to Idle.
            if (State == SensorState.Appear && AppearAnimator == animator)
            {
                Idle();
            }
            if (Flow.Current == null)
            {
                return;
            }

            // A hit animator that stops before completing leaves the sensor in Hit.
            if (State == SensorState.Hit && animator == Flow.Current.HitAnimator)
            {
                if (animator.IsComplete)
                {
                    Done();
                }
            }
        }
        #endregion

        #region UnityEngine.MonoBehaviour
        public virtual void Awake()
        {
            // Conditions are collected once here, so components added later are never tried.
            Flow = GetComponentInChildren<Flow>();
            Loader = GetComponentInChildren<SensorLoader>();
            // MeshSet is read from the flow's GameObject, so Flow must be found first.
            MeshSet = Flow.GetComponent<MeshSet>();
            ContinueConditions = FindConditions<ContinueCondition>();
            HitConditions = FindConditions<HitCondition>();
        }
        
        public override void Start()
        {
            base.Start();

            // Inactive triggers under the flow are included so each element sends its touches
            // here.
            TouchTrigger[] triggers = Flow.GetComponentsInChildren<TouchTrigger>(true);
            foreach (TouchTrigger trigger in triggers)
            {
                trigger.Delegate = this;
            }

            // Looked up after base.Start and before Appear, which needs AppearAnimator;
            // SensorLoader.Load reads both after waiting a frame.
            AppearAnimator = MeshSet.FindAnimator("Appear");
            IdleAnimator = MeshSet.FindAnimator("Idle");
            Appear();
        }

        public override void Update()
        {
            base.Update();
            // Done is handled before Idle, so a continue condition that idles the sensor lets hit
            // conditions run in the same frame.
            if (State == SensorState.Done)
            {
                ApplyConditions(ContinueConditions);
            }
            if (State == SensorState.Idle)
            {
                if (ShouldApplyHitConditions)
                {
                    ApplyConditions(HitConditions);
                }
            }
        }
        #endregion

        #region ITouchTriggerDelegate
        public virtual bool OnTouchBegan(TouchTrigger trigger, PelneTra.Touch touch)
        {
            // A touch is accepted only in Idle and only on a trigger under the flow's next
            // element.
            return State == SensorState.Idle && trigger.GetComponentInParent<FlowElement>() == Flow.Next;
        }

        public virtual void OnTouchMoved(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }

        public virtual void OnTouchEnded(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }

        public virtual void OnTouchCancelled(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }
        #endregion
        #endregion
    }
}
