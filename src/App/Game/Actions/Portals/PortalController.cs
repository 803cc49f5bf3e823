/*
 * Drives a portal through its states. In Idle, Update starts a Disappear when the player collides
 * with or touches the next Disappear element. That element snaps, traps and plays its hit
 * animation, then its done animation, after which Appear starts on the partner portal or, with
 * none set, on this one. Appear advances its own flow, traps player and camera once its element
 * has loaded, releases them at an exit frame or on completion, and plays its done animation.
 * MeshAnimator callbacks move the states forward, and Update returns to Idle once the player is
 * off the current element.
 */
using UnityEngine;
using System;
using System.Collections;
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using IxneTro;

namespace App.Game.Actions.Portals
{
    public class PortalController : ActionController<PortalState>, ITouchTriggerDelegate
    {
        //
        // Public Properties
        //
        #region Public Properties
        public Flow AppearFlow { get; private set; }
        public Flow DisappearFlow { get; private set; }
        /// <summary>
        /// Found once in Awake under the Idle key; OnMeshAnimatorFrame forwards its frames only in
        /// Idle, and PortalLoader loads and unloads it.
        /// </summary>
        public MeshAnimator IdleAnimator { get; private set; }
        public ActionLoader Loader { get; set; }
        public MeshSet MeshSet { get; set; }

        // Not sure why properties don't show up in the inspector
        [SerializeField]
        PortalController _otherPortalController;
        /// <summary>
        /// Partner that receives AppearSnap when this portal's Disappear finishes; when null, this
        /// portal plays its own Appear instead.
        /// </summary>
        public PortalController OtherPortalController
        {
            get { return _otherPortalController; }
            set { _otherPortalController = value; }
        }
        /// <summary>
        /// False while Loader is null, destroyed or not visible, which keeps Update from starting a
        /// Disappear; subclasses may override the rule.
        /// </summary>
        protected virtual bool ShouldApplyDisappearSnapConditions
        {
            get
            {
                return Loader && Loader.IsVisible;
            }
        }
        #endregion

        //
        // Private Methods
        //
        #region Private Methods
        void PlayIdleAnimation()
        {
            if (MeshSet == null) return;

            // Prefers the Idle element and falls back to Poster when Idle is missing, has no
            // animator or its animator is not loaded yet, so an unloaded portal still shows a
            // mesh; PortalLoader calls Idle again after loading so the swap to Idle happens.
            MeshSetElement element = null;
            if (element == null || element.Animator == null || !element.Animator.IsLoaded)
            {
                element = MeshSet.Find("Idle");
            }
            if(element == null || element.Animator == null || !element.Animator.IsLoaded)
            {
                element = MeshSet.Find("Poster");
            }
            // Restarts at frame 0 only when the animator is not already playing, so repeated Idle
            // calls do not rewind a running loop.
            MeshSet.Activate(element, (MeshSetElement e) =>
            {
                if(e.Animator && !e.Animator.IsPlaying)
                {
                    e.Animator.Play(0);
                }
            });
        }

        void PlayHitAnimation(Flow flow)
        {
            if (MeshSet == null) return;
            // Returns without playing when the flow has no current element or that element has no
            // hit animator; a disabled animator is only logged and is still activated.
            if (flow.Current == null || flow.Current.HitAnimator == null) return;
            if (!flow.Current.HitAnimator.enabled)
            {
                Debug.Log(string.Format("{0}: Hit animator is disabled", name));
            }
            MeshSet.Activate(flow.Current.HitKey, (MeshSetElement element) =>
            {
                if (element.Animator && !element.Animator.IsPlaying)
                {
                    element.Animator.Play(0);
                }
            });
        }

        /// <summary>
        /// Same steps as PlayHitAnimation, but with the current element's DoneAnimator and DoneKey.
        /// </summary>
        void PlayDoneAnimation(Flow flow)
        {
            if (MeshSet == null) return;
            if (flow.Current == null || flow.Current.DoneAnimator == null) return;
            if (!flow.Current.DoneAnimator.enabled)
            {
                Debug.Log(string.Format("{0}: Done animator is disabled", name));
            }
            MeshSet.Activate(flow.Current.DoneKey, (MeshSetElement element) =>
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
            // Passes a frame on to the base class only from the animator that belongs to the
            // current state: the idle animator in Idle, a flow's hit animator in its Trapped and
            // Released states, and its done animator in its Done state; frames from any other
            // animator are dropped.
            if (State == PortalState.Idle && IdleAnimator == animator)
            {
                base.OnMeshAnimatorFrame(animator);
            }

            if (AppearFlow.Current != null)
            {
                if (State == PortalState.AppearTrapped || State == PortalState.AppearReleased)
                {
                    if (AppearFlow.Current.HitAnimator == animator)
                    {
                        base.OnMeshAnimatorFrame(animator);
                    }
                }
                if (State == PortalState.AppearDone && AppearFlow.Current.DoneAnimator == animator)
                {
                    base.OnMeshAnimatorFrame(animator);
                }
            }

            if (DisappearFlow.Current != null)
            {
                if (State == PortalState.DisappearTrapped || State == PortalState.DisappearReleased)
                {
                    if (DisappearFlow.Current.HitAnimator == animator)
                    {
                        base.OnMeshAnimatorFrame(animator);
                    }
                }
                if (State == PortalState.DisappearDone && DisappearFlow.Current.DoneAnimator == animator)
                {
                    base.OnMeshAnimatorFrame(animator);
                }
            }

            // Trap Release Hack
            FlowElement element = AppearFlow.Current;
            // While Appear is trapped, camera and player are released as soon as the hit animator
            // reaches ExitFrame; for example, ExitFrame 12 releases on frame 12 while the
            // animation keeps playing. A negative ExitFrame releases only once the animation is
            // complete. After that the state is AppearReleased, so this branch no longer matches
            // and AppearRelease runs once.
            if (State == PortalState.AppearTrapped && element != null && element.HitAnimator == animator)
            {
                if (element.HitAnimator.CurrentFrame == element.ExitFrame)
                {
                    AppearRelease();
                }
                else if (element.HitAnimator.IsComplete && element.ExitFrame < 0)
                {
                    AppearRelease();
                }
            }
        }

        public override void OnMeshAnimatorStop(MeshAnimator animator)
        {
            // Runs the frame logic first so a last frame can still trigger the ExitFrame release,
            // moving AppearTrapped to AppearReleased before the completion checks below.
            OnMeshAnimatorFrame(animator);

            // A hit animator that stops without completing leaves the state as it is; only a
            // complete one moves Appear or Disappear on to Done.
            if (State == PortalState.AppearTrapped || State == PortalState.AppearReleased)
            {
                if(AppearFlow.Current != null && AppearFlow.Current.HitAnimator == animator)
                {
                    if(animator.IsComplete)
                    {
                        AppearDone();
                    }
                }
            }

            if (State == PortalState.DisappearTrapped || State == PortalState.DisappearReleased)
            {
                if (DisappearFlow.Current != null && DisappearFlow.Current.HitAnimator == animator)
                {
                    if(animator.IsComplete)
                    {
                        DisappearDone();
                    }
                }
            }
        }
        #endregion

        #region Idle
        /// <summary>
        /// Shows the idle mesh and rewinds each flow unless it still has a next element, which
        /// Update and OnTouchBegan test while Idle.
        /// </summary>
        public virtual void Idle()
        {
            State = PortalState.Idle;
            PlayIdleAnimation();

            AppearFlow.RewindUnlessNextExists();
            DisappearFlow.RewindUnlessNextExists();
        }
        #endregion

        #region Appear
        public virtual void AppearSnap()
        {
            // Requires a next Appear element; Advance makes it Current, the player is trapped with
            // its blocking, and the camera snap calls AppearTrap when it finishes.
            if (AppearFlow.Next == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.AppearSnap() when DisappearFlow.Next is null");
            }

            State = PortalState.AppearSnap;

            AppearFlow.Advance();
            PlayerController.Trap(AppearFlow.Current.PlayerBlocking);
            CameraController.Snap(AppearFlow.Current.CameraBlocking, AppearTrap);
        }

        Vector3 WrapCameraPosition(Vector3 cameraPosition)
        {
            Vector3 cameraDifference = cameraPosition - CameraController.GetComponent<Transform>().position;
            if (Math.Abs(cameraDifference.x) > Game.WidthInMeters * 0.5f)
            {
                cameraPosition.x -= Mathf.Abs(Game.WidthInMeters) * (cameraDifference.x < 0f ? -1 : 1);
            }
            return cameraPosition;
        }

        public virtual void AppearTrap()
        {
            if (AppearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.AppearTrap() when AppearFlow.Current is null");
            }

            // The trap waits in a coroutine until the current Appear element has loaded;
            // PortalLoader.Load loads it at level 1 while the portal is in an appear state and its
            // renderer is visible.
            StartCoroutine(WaitUntilCurrentElementIsLoaded());
        }

        IEnumerator WaitUntilCurrentElementIsLoaded()
        {
            while (!AppearFlow.Current.IsLoaded)
            {
                yield return null;
            }

            // The state changes only after loading, so until then OnMeshAnimatorFrame and
            // OnMeshAnimatorStop ignore this element's hit animator.
            State = PortalState.AppearTrapped;

            CameraController.Trap(AppearFlow.Current.CameraBlocking);
            PlayerController.Trap(AppearFlow.Current.PlayerBlocking);

            // Start animation
            PlayHitAnimation(AppearFlow);
        }

        public virtual void AppearRelease()
        {
            if (AppearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.AppearRelease() when AppearFlow.Current is null");
            }

            // Releases camera and player with the same blocking they were trapped with, while the
            // hit animation keeps running; OnMeshAnimatorStop still accepts AppearReleased and
            // moves on to AppearDone on completion.
            State = PortalState.AppearReleased;

            CameraController.Release(AppearFlow.Current.CameraBlocking);
            PlayerController.Release(AppearFlow.Current.PlayerBlocking);
        }

        public virtual void AppearDone()
        {
            if (AppearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.AppearDone() when AppearFlow.Current is null");
            }

            // Plays the done animation; Update returns to Idle once the current Appear element is
            // neither colliding nor touched.
            State = PortalState.AppearDone;
            PlayDoneAnimation(AppearFlow);
        }
        #endregion

        #region Disappear
        public virtual void DisappearSnap()
        {
            // Update advances DisappearFlow before calling this, so Current is the element the
            // player just reached.
            if (DisappearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.DisappearSnap() when DisappearFlow.Current is null");
            }

            State = PortalState.DisappearSnap;

            // The Reset callback leads to DisappearTrap, and the camera and player snaps each
            // report to the ActionSnap through their own completion method.
            ActionSnap snap = GetComponent<ActionSnap>();
            snap.Reset(() =>
            {
                DisappearTrap();
            });

            CameraController.Snap(DisappearFlow.Current.CameraBlocking, snap.CameraComplete);
            PlayerController.Snap(DisappearFlow.Current.PlayerBlocking, snap.PlayerComplete);
        }

        public virtual void DisappearTrap()
        {
            if (DisappearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.DisappearTrap() when DisappearFlow.Current is null");
            }

            // Camera and player are held with the current element's blocking while its hit
            // animation plays; OnMeshAnimatorStop moves on to DisappearDone when the animation
            // completes.
            State = PortalState.DisappearTrapped;

            CameraController.Trap(DisappearFlow.Current.CameraBlocking);
            PlayerController.Trap(DisappearFlow.Current.PlayerBlocking);

            // Start animation
            PlayHitAnimation(DisappearFlow);
        }

        public virtual void DisappearRelease()
        {
            if (DisappearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.DisappearRelease() when DisappearFlow.Current is null");
            }

            // Mirrors AppearRelease for the Disappear element; OnMeshAnimatorStop still accepts
            // DisappearReleased.
            State = PortalState.DisappearReleased;
            
            CameraController.Release(DisappearFlow.Current.CameraBlocking);
            PlayerController.Release(DisappearFlow.Current.PlayerBlocking);
        }

        public virtual void DisappearDone()
        {
            if (DisappearFlow.Current == null)
            {
                throw new InvalidOperationException("Cannot call PortalController.DisappearDone() when DisappearFlow.Current is null");
            }

            State = PortalState.DisappearDone;
            PlayDoneAnimation(DisappearFlow);

            // With a partner, that portal's Appear starts while this one stays in DisappearDone
            // until Update sees its current element cleared; without one, DisappearFlow is
            // advanced and this portal's own AppearSnap replaces DisappearDone at once.
            if (OtherPortalController != null)
            {
                OtherPortalController.AppearSnap();
            }
            else
            {
                DisappearFlow.Advance();
                AppearSnap();
            }
        }
        #endregion

        #region UnityEngine.MonoBehaviour
        public virtual void Awake()
        {
            // Expects children named Container, Container/Appear and Container/Disappear;
            // Transform.Find returns null for a missing one, and the chained GetComponent then
            // throws.
            MeshSet = GetComponent<Transform>().Find("Container").GetComponent<MeshSet>();
            IdleAnimator = MeshSet.FindAnimator("Idle");
            AppearFlow = GetComponent<Transform>().Find("Container/Appear").GetComponent<Flow>();
            DisappearFlow = GetComponent<Transform>().Find("Container/Disappear").GetComponent<Flow>();

            // Only a portal with a partner looks up its PortalLoader; without one Loader stays
            // null, so ShouldApplyDisappearSnapConditions is false and Update never starts a
            // Disappear.
            if (_otherPortalController != null)
            {
                Loader = GetComponentInChildren<PortalLoader>();
            }
        }
        
        public override void Start()
        {
            base.Start();

            // DisappearSnap reads an ActionSnap from this object, so one is added when the prefab
            // lacks it.
            if(GetComponent<ActionSnap>() == null)
            {
                gameObject.AddComponent<ActionSnap>();
            }
            
            // Includes inactive triggers so elements enabled later still report their touches to
            // this portal.
            TouchTrigger[] triggers = GetComponentsInChildren<TouchTrigger>(true);
            foreach (TouchTrigger trigger in triggers)
            {
                trigger.Delegate = this;
            }

            Idle();
        }

        public override void Update()
        {
            base.Update();
           
            if (State == PortalState.Idle)
            {
                // An automatic Disappear needs a visible loader, a player allowed to snap and a
                // loaded next element; colliding with or touching that element advances the flow
                // so it becomes Current before DisappearSnap checks it.
                if (ShouldApplyDisappearSnapConditions &&
                    PlayerController.IsAllowedToSnap &&
                    DisappearFlow.Next.IsLoaded)
                {
                    if(DisappearFlow.Next.IsColliding || DisappearFlow.Next.IsTouching)
                    {
                        DisappearFlow.Advance();
                        DisappearSnap();
                    }
                }
            }

            // After a done animation the portal stays in that state until the player is off the
            // current element, then returns to Idle.
            if (State == PortalState.AppearDone)
            {
                if (!AppearFlow.Current.IsColliding && !AppearFlow.Current.IsTouching)
                {
                    Idle();
                }
            }

            if (State == PortalState.DisappearDone)
            {
                if (!DisappearFlow.Current.IsColliding && !DisappearFlow.Current.IsTouching)
                {
                    Idle();
                }
            }
        }
        #endregion

        #region ITouchTriggerDelegate
        public bool OnTouchBegan(TouchTrigger trigger, PelneTra.Touch touch)
        {
            // Accepts a touch only in Idle, on a loaded next Disappear element, while the player
            // may snap, and only when the trigger sits under that same FlowElement; the truth test
            // on DisappearFlow.Next fails on null.
            return
                State == PortalState.Idle &&
                DisappearFlow.Next &&
                DisappearFlow.Next.IsLoaded &&
                PlayerController.IsAllowedToSnap &&
                DisappearFlow.Next == trigger.GetComponentInParent<FlowElement>();
        }

        /// <summary>
        /// Moved, ended and cancelled touches are ignored; only OnTouchBegan has a body.
        /// </summary>
        public void OnTouchMoved(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }

        public void OnTouchEnded(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }

        public void OnTouchCancelled(TouchTrigger trigger, PelneTra.Touch touch)
        {
        }
        #endregion
        #endregion
    }
}
