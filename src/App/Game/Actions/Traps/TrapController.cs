using App.Game.Actions.Traps.Conditions;
using App.Game.Audio;
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using System;
using System.Collections;
using System.Collections.Generic;
using IxneTro;
using PelneTra;

namespace App.Game.Actions.Traps
{
    /// <summary>
    /// An action that snaps and traps the player at the elements of its flow,
    /// releases the player when its release conditions apply and returns to
    /// the idle state when its continue conditions apply.
    /// </summary>
    public class TrapController : ActionController<TrapState>, ITouchTriggerDelegate
    {
        #region Variables

        #endregion
        #region Properties

        /// <summary>The level flow.</summary>
        public Flow Flow { get; private set; }
        /// <summary>The mesh animator corresponding to the idle animation. This value may be null.</summary>
        public MeshAnimator IdleAnimator { get; protected set; }
        /// <summary>The loader, may be nil. Provided for convenience.</summary>
        public ActionLoader Loader { get; set; }
        /// <summary>The trap mesh set.</summary>
        public MeshSet MeshSet { get; private set; }
        /// <summary>The mesh animator corresponding to the poster animation. This value may be null.</summary>
        public MeshAnimator PosterAnimator { get; protected set; }
        /// <summary>List of conditions that should be used to determine if the trap can continue.</summary>
        internal ContinueCondition[] ContinueConditions { get; set; }
        /// <summary>List of conditions that should be used to determine if the trap can release the user.</summary>
        internal ReleaseCondition[] ReleaseConditions { get; set; }
        /// <summary>List of conditions that should be used to determine if the trap can snap the user.</summary>
        internal SnapCondition[] SnapConditions { get; set; }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Test the array of conditions against the trap, stopping at the first condition
        /// that returns true.
        /// </summary>
        /// <returns><c>true</c>, if trap conditions was applyed, <c>false</c> otherwise.</returns>
        /// <param name="conditions">Conditions.</param>
        protected virtual bool ApplyConditions(Condition[] conditions)
        {
            foreach (var condition in conditions)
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
            var conditions = new List<T>(GetComponentsInChildren<T>());
            conditions.Sort((T condition, T other) =>
            {
                return condition.Priority.CompareTo(other.Priority) * -1;
            });
            return conditions.ToArray();
        }

        #endregion
        #region Methods

        /// <summary>Gets a value indicating whether or not the snap conditions will be applied
        /// depending on the current state of the trap. By default this value checks that the
        /// loader is visible but this may be overridden in subclasses.</summary>
        /// <value><c>true</c> if should apply snap conditions; otherwise, <c>false</c>.</value>
        protected virtual bool ShouldApplySnapConditions
        {
            get
            {
                return Loader && Loader.IsVisible;
            }
        }

        /// <summary>Sets the trap to the idle state.</summary>
        public virtual void Idle()
        {
            State = TrapState.Idle;
            PlayIdleAnimation();
            Flow.RewindUnlessNextExists();
        }

        /// <summary>
        /// Snaps the player controller and camera controller to the current element.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If flow.Current is <c>null</c></exception>
        public virtual void Snap()
        {
            if (Flow.Current == null)
            {
                throw new System.InvalidOperationException("Cannot call TrapController.Snap() when Flow.Current is null");
            }
            State = TrapState.Snap;
            var completion = GetComponent<ActionSnap>();
            completion.Reset(() =>
            {
                Trap();
            });
            CameraController.Snap(Flow.Current.CameraBlocking, completion.CameraComplete);
            PlayerController.Snap(Flow.Current.PlayerBlocking, completion.PlayerComplete);
        }

        /// <summary>
        /// Traps the player controller and camera controller at the current element.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If flow.Current is <c>null</c></exception>
        public virtual void Trap()
        {
            if (Flow.Current == null)
            {
                throw new System.InvalidOperationException("Cannot call TrapController.Trap() when Flow.Current is null");
            }
            State = TrapState.Trapped;
            CameraController.Trap(Flow.Current.CameraBlocking);
            PlayerController.Trap(Flow.Current.PlayerBlocking);
            PlayHitAnimation();
        }

        /// <summary>
        /// Releases the player controller and camera controller from the current element.
        /// </summary>
        public virtual void Release()
        {
            State = TrapState.Released;
            CameraController.Release(Flow.Current.CameraBlocking);
            PlayerController.Release(Flow.Current.PlayerBlocking);
        }

        /// <summary>
        /// Releases the player controller and camera controller from the current element
        /// earlier than would normally be done. In addition the hit animation will be
        /// stopped at the last frame.
        /// </summary>
        public virtual void ReleaseEarly()
        {
            State = TrapState.Released;
            CameraController.ReleaseEarly(Flow.Current.CameraBlocking);
            PlayerController.ReleaseEarly(Flow.Current.PlayerBlocking);
            FastForwardHitAnimation();
            StopCoroutine("ReleaseEarlyAudioFadeOut");
            StartCoroutine("ReleaseEarlyAudioFadeOut");
            Done();
        }

        /// <summary>
        /// Sets the state to the done state.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If flow.Current is <c>null</c></exception>
        public virtual void Done()
        {
            if (Flow.Current == null)
            {
                throw new System.InvalidOperationException("Cannot call TrapController.Done() when Flow.Current is null");
            }
            State = TrapState.Done;
            PlayDoneAnimation();
        }

        private IEnumerator ReleaseEarlyAudioFadeOut()
        {
            var sources = new List<AudioSourceController>(GetComponentsInChildren<AudioSourceController>());
            while (sources.Count > 0)
            {
                var count = sources.Count;
                while(--count >= 0)
                {
                    var source = sources[count].GetComponent<UnityEngine.AudioSource>();
                    source.volume = UnityEngine.Mathf.Lerp(source.volume, 0.0f, 0.1f);
                    if (source.volume < 0.01f)
                    {
                        source.Stop();
                        source.volume = 1.0f;
                        sources.RemoveAt(count);
                    }
                }
                yield return null;        
            }
        }

        /// <summary>Play the idle animation for this trap.</summary>
        public virtual void PlayIdleAnimation()
        {
            if (MeshSet == null)
            {
                return;
            }
            MeshSetElement element = null;
            if (element == null || element.Animator == null || element.Animator.IsLoaded == false)
            {
                element = MeshSet.Find("Idle");
            }
            if (element == null || element.Animator == null || element.Animator.IsLoaded == false)
            {
                element = MeshSet.Find("Poster");
            }
            MeshSet.Activate(element, (MeshSetElement e) =>
            {
                if (e.Animator && e.Animator.IsPlaying == false)
                {
                    e.Animator.Play(0);
                }
            });
        }

        /// <summary>Play the hit animation corresponding to the current flow element.</summary>
        private void PlayHitAnimation()
        {
            if (MeshSet == null)
            {
                return;
            }
            if (Flow.Current == null || Flow.Current.HitAnimator == null)
            {
                return;
            }
            if (Flow.Current.HitAnimator.enabled == false)
            {
                UnityEngine.Debug.Log(String.Format("{0}: Hit animator is disabled", name));
            }
            MeshSet.Activate(Flow.Current.HitKey, element =>
            {

                if (element.Animator && element.Animator.IsPlaying == false)
                {
                    element.Animator.Play(0);
                }
            });
        }

        /// <summary>Fast forward the hit animation to its last frame if the animator is currently playing.</summary>
        private void FastForwardHitAnimation()
        {
            var animator = Flow != null && Flow.Current != null ? Flow.Current.HitAnimator : null;
            var activeAnimator = MeshSet != null && MeshSet.ActiveElement != null ? MeshSet.ActiveElement.Animator : null;
            if (activeAnimator != null && animator != null && activeAnimator == animator)
            {
                animator.Stop(animator.LastIndex);
            }
        }

        /// <summary>Play the done animation corresponding to the current flow element.</summary>
        private void PlayDoneAnimation()
        {
            if (MeshSet == null)
            {
                return;
            }
            if (Flow.Current == null || Flow.Current.DoneAnimator == null)
            {
                return;
            }
            if (Flow.Current.DoneAnimator.enabled == false)
            {
                UnityEngine.Debug.Log(String.Format("{0}: Done animator is disabled", name));
            }
            MeshSet.Activate(Flow.Current.DoneKey, element =>
            {

                if (element.Animator && element.Animator.IsPlaying == false)
                {
                    element.Animator.Play(0);
                }
            });
        }
        #endregion
        #region ActionController
        #region MeshAnimatorDelegate Implementation

        public override void OnMeshAnimatorFrame(MeshAnimator animator)
        {
            if (State == TrapState.Idle && IdleAnimator == animator)
            {
                base.OnMeshAnimatorFrame(animator);
            }
            if (Flow.Current != null)
            {
                if (State == TrapState.Trapped || State == TrapState.Released)
                {
                    if (Flow.Current.HitAnimator == animator)
                    {
                        base.OnMeshAnimatorFrame(animator);
                    }
                }
                if (State == TrapState.Done && Flow.Current.DoneAnimator == animator)
                {
                    base.OnMeshAnimatorFrame(animator);
                }
            }
            if (State == TrapState.Trapped && Flow.Current != null && Flow.Current.HitAnimator == animator)
            {
                ApplyConditions(ReleaseConditions);
            }
        }

        public override void OnMeshAnimatorStop(MeshAnimator animator)
        {
            OnMeshAnimatorFrame(animator);
            if (State == TrapState.Trapped || State == TrapState.Released)
            {
                if (Flow.Current != null && Flow.Current.HitAnimator == animator && animator.IsComplete)
                {
                    Done();
                }
            }
        }
        #endregion

        #region ITouchTriggerDelegate implementation

        public bool OnTouchBegan(TouchTrigger trigger, Touch touch)
        {
            if (State == TrapState.Idle && Flow.Next != null && Flow.Next.IsLoaded && PlayerController.IsAllowedToSnap && trigger.GetComponentInParent<FlowElement>() == Flow.Next)
            {
                return true;
            }
            else if (State == TrapState.Done && Flow.Current != null && PlayerController.State == PlayerState.Trapped && trigger.GetComponentInParent<FlowElement>() == Flow.Current)
            {
                return true;
            }
            return false;

        }

        public void OnTouchMoved(TouchTrigger trigger, Touch touch)
        {

        }


        public void OnTouchEnded(TouchTrigger trigger, Touch touch)
        {

        }

        public void OnTouchCancelled(TouchTrigger trigger, Touch touch)
        {

        }

        #endregion

        #region MonoBehaviour

        public virtual void Awake()
        {
            Flow = GetComponentInChildren<Flow>();
            MeshSet = Flow.GetComponent<MeshSet>();
            IdleAnimator = MeshSet.FindAnimator("Idle");
            PosterAnimator = MeshSet.FindAnimator("Poster");
            Loader = GetComponentInChildren<TrapLoader>();
            ContinueConditions = FindConditions<ContinueCondition>();
            ReleaseConditions = FindConditions<ReleaseCondition>();
            SnapConditions = FindConditions<SnapCondition>();

        }

        public override void Start()
        {
            base.Start();
            if (GetComponent<ActionSnap>() == null)
            {
                gameObject.AddComponent<ActionSnap>();
            }
            foreach (var trigger in Flow.GetComponentsInChildren<TouchTrigger>(true))
            {
                trigger.Delegate = this;
            }
            Idle();
        }

        public override void Update()
        {
            base.Update();
            if (State == TrapState.Idle && PlayerController.IsAllowedToSnap && ShouldApplySnapConditions)
            {
                ApplyConditions(SnapConditions);
            }
            if (State == TrapState.Done)
            {
                ApplyConditions(ContinueConditions);
            }
        }

        #endregion
        #endregion
    }
}
