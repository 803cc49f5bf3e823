/*
 * A draggable toy that rests at an anchor and swaps to its hit animation when the player's
 * collider enters it. A touch that hits its collider drags it towards the finger, and releasing
 * flings it with decaying velocity and spin. It respawns at the anchor once both the toy and the
 * anchor are out of view. Update runs the ToyState machine, touch callbacks set m_Target, and
 * OnHardWrap shifts positions when the world wraps. Changes to m_Wrap.Position are followed by
 * WrapController.WrapImmediate so the wrapped display stays in step.
 */
using App.Game.Players;
using IxneTro;
using PelneTra;
using System.Collections.Generic;
using UnityEngine;
using Touch = PelneTra.Touch;

namespace App.Game.Actions.Concrete.Toys {
  public class ToyController: MonoBehaviour, ISingleTouchObserver, IHardWrapObserver {
    protected ToyAnchor m_Anchor;
    protected Renderer m_AnchorRenderer;
    protected Transform m_AnchorTransform;
    protected Camera m_Camera;
    protected Collider m_Collider;
    protected MeshAnimator m_HitAnimator;
    protected Renderer m_HitRenderer;
    protected MeshAnimator m_IdleAnimator;
    protected Renderer m_IdleRenderer;
    protected Transform m_PlayerTransform;
    protected float m_Spin;
    /// <summary>
    /// The AnchoredHit and FloatingHit states are one-frame requests: Update plays the hit
    /// animation and drops back to Anchored or Floating.
    /// </summary>
    protected ToyState m_State;
    protected Vector3 m_Target;
    /// <summary>
    /// The touch currently dragging the toy, or null when no drag is in progress, so only one touch
    /// can hold the toy at a time.
    /// </summary>
    protected Touch m_Touch;
    protected Transform m_Transform;
    protected Vector3 m_Velocity;
    protected Wrap m_Wrap;
    protected WrapController m_WrapController;
    protected GameController m_GameController;

    //--------------------------------------------------------------------------
    protected void Start() {
      m_GameController = GetComponentInParent<GameController>();
      // The anchor is searched under this object's parent, so the toy and its ToyAnchor must share
      // a parent.
      m_Anchor = GetComponent<Transform>().parent.GetComponentInChildren<ToyAnchor>();
      m_AnchorRenderer = m_Anchor.GetComponent<Renderer>();
      m_AnchorTransform = m_Anchor.GetComponent<Transform>();
      m_Camera = m_GameController.CameraController.GetComponent<Camera>();
      m_Collider = GetComponent<Collider>();
      m_HitAnimator = GetComponent<Transform>().Find("Hit").GetComponent<MeshAnimator>();
      m_HitRenderer = m_HitAnimator.GetComponent<Renderer>();
      m_IdleAnimator = GetComponent<Transform>().Find("Idle").GetComponent<MeshAnimator>();
      m_IdleRenderer = m_IdleAnimator.GetComponent<Renderer>();
      m_PlayerTransform = m_GameController.PlayerController.GetComponent<Transform>();
      m_State = ToyState.Anchored;
      m_Transform = GetComponent<Transform>();
      m_Wrap = GetComponent<Wrap>();
      m_WrapController = m_GameController.WrapController;
      // Registering here matters because the first OnEnable runs before Start, while
      // m_GameController is still null, so that OnEnable skips the WrapController.
      m_WrapController.Add(this);
      PlayIdleAnimation();
    }

    //--------------------------------------------------------------------------
    protected void Update() {
      bool updated = false;
      // These are separate ifs rather than else-ifs, so a state set by one block can be handled by
      // a later block in the same frame, such as Floating turning Hidden and then respawning at
      // once.
      if (m_State == ToyState.AnchoredHit) {
        PlayHitAnimation();
        m_State = ToyState.Anchored;
      } if (m_State == ToyState.Dragging) {
        // Spin loses 2% per frame, so a spin of 5 becomes 4.9 and then 4.802.
        m_Spin *= 0.98f;
        // Velocity is 10% of the remaining gap to the target, so the toy eases towards the finger;
        // at 2 units away it moves 0.2 this frame.
        m_Velocity = (m_Target - m_Wrap.Position) * 0.1f;
        m_Transform.localEulerAngles += new Vector3(0, 0, m_Spin);
        m_Wrap.Position += m_Velocity;
        updated = true;
      } if (m_State == ToyState.Floating || m_State == ToyState.FloatingHit) {
        if (m_State == ToyState.FloatingHit) {
          PlayHitAnimation();
          m_State = ToyState.Floating;
        } else if (!m_HitRenderer.isVisible && !m_IdleRenderer.isVisible) {
          // Out of camera view, return to anchor point
          m_State = ToyState.Hidden;
          StopAllAnimations();
          updated = true;
        } else {
          m_Spin *= 0.98f;
          m_Transform.localEulerAngles += new Vector3(0, 0, m_Spin);
          // After release no target pulls the toy, and the fling velocity shrinks by 2% per frame
          // until it coasts to rest.
          m_Velocity *= 0.98f;
          m_Wrap.Position += m_Velocity;
          updated = true;
        }
      } if (m_State == ToyState.Hidden && !m_AnchorRenderer.isVisible) {
        m_Spin = 0;
        m_State = ToyState.Anchored;
        m_Transform.localEulerAngles = Vector3.zero;
        m_Velocity = Vector3.zero;
        m_Wrap.Position = m_Anchor.GetComponent<Wrap>().Position;
        PlayIdleAnimation();
        updated = true;
      } if (updated) {
        // Any frame that moved or reset the toy refreshes its wrapped display copy.
        m_WrapController.WrapImmediate(m_Wrap);
      }
    }
    
    //--------------------------------------------------------------------------
    private void OnTriggerEnter(Collider collider) {
      // Hits count only while the toy rests at its anchor and only from a collider tagged
      // "Player".
      if (m_State == ToyState.Anchored && collider.tag == "Player") {
        m_State = ToyState.AnchoredHit;
      }
    }
    
    //--------------------------------------------------------------------------
    private void OnEnable() {
      if (m_GameController && m_GameController.WrapController) {
        m_GameController.WrapController.Add(this);
      } if (TouchDispatcher.Instance) {
        TouchDispatcher.Instance.Add(this, 1, true);
      }
    }

    //--------------------------------------------------------------------------
    private void OnDisable() {
      if (m_GameController && m_GameController.WrapController) {
        m_GameController.WrapController.Remove(this);
      } if (TouchDispatcher.Instance) {
        TouchDispatcher.Instance.Remove(this);
      }
    }

    //==========================================================================
    // BEGIN: ISINGLETOUCHOBSERVER
    //==========================================================================
    public bool OnTouchBegan(Touch touch) {
      // A touch is claimed, by returning true, only when no drag is active and the camera ray hits
      // this collider.
      if (m_Touch == null && HitTest(touch.Position)) {
        m_State = ToyState.Dragging;
        // The drag starts from the position the toy is drawn at, not from its unwrapped position.
        m_Wrap.Position = m_Wrap.DisplayPosition;
        m_WrapController.WrapImmediate(m_Wrap);
        m_Target = ScreenToWorld(touch.Position);
        // Target depth is fixed at 0.01 less than the player's z, so dragging never changes the
        // toy's depth.
        m_Target.z = m_PlayerTransform.position.z - 0.01f;
        m_Touch = touch;
        PlayIdleAnimation();
        return true;
      } return false;
    }

    //--------------------------------------------------------------------------
    public void OnTouchMoved(Touch touch) {
      m_Target = ScreenToWorld(touch.Position);
      m_Target.z = m_PlayerTransform.position.z - 0.01f;
    }

    //--------------------------------------------------------------------------
    public void OnTouchEnded(Touch touch) {
      if (m_Touch == touch) {
        // Spin comes from the horizontal speed at release with its sign flipped: a velocity x of
        // 0.03 gives -3, and 0.1 gives 10, clamped to 5, so -5.
        m_Spin =  Mathf.Clamp(m_Velocity.x * 100, -5, 5) * -1;
        m_State = ToyState.Floating;
        m_Touch = null;
      }
    }

    //--------------------------------------------------------------------------
    public void OnTouchCancelled(Touch touch) {
      // A cancelled touch is handled like a release, so the toy is flung rather than left
      // dragging.
      OnTouchEnded(touch);
    }
    //==========================================================================
    // END: ISINGLETOUCHOBSERVER
    //==========================================================================

    //==========================================================================
    // BEGIN: IHARDWRAPOBSERVER
    //==========================================================================
    public void OnHardWrap(int dx, int dy) {
      // The position shifts by whole world sizes. When not dragging, % folds it back into range
      // and keeps the sign: with a width of 20, 25 becomes 5 and -25 becomes -5.
      var offset = m_Wrap.Position;
      offset.x += Game.WidthInMeters * dx;
      offset.y += Game.HeightInMeters * dy;
      // While dragging, the offset is not folded, so the toy keeps pace with a target shifted by
      // the same amount.
      if (m_State != ToyState.Dragging) {
        offset.x %= Game.WidthInMeters;
        offset.y %= Game.HeightInMeters;
      } m_Wrap.Position = offset;
      m_WrapController.WrapImmediate(m_Wrap);
      // The target gets the same shift so the seek step in Update does not pull the toy back
      // across the wrap.
      m_Target.x += Game.WidthInMeters * dx;
      m_Target.y += Game.HeightInMeters * dy;
      if (m_State != ToyState.Dragging) {
        m_Target.x %= Game.WidthInMeters;
        m_Target.y %= Game.HeightInMeters;
      }
    }
    //==========================================================================
    // END: IHARDWRAPOBSERVER
    //==========================================================================

    //--------------------------------------------------------------------------
    private bool HitTest(Vector2 point) {
      if (m_Collider) {
        RaycastHit hit;
        // Casts from the camera through the screen point and counts only hits within 50 units.
        return m_Collider.Raycast(m_Camera.ScreenPointToRay(point), out hit, 50);
      } return false;
    }
    
    //--------------------------------------------------------------------------
    private void PlayIdleAnimation() {
      m_HitAnimator.Stop();
      m_HitRenderer.enabled = false;
      m_IdleAnimator.Play(0);
      m_IdleRenderer.enabled = true;
    }
    
    //--------------------------------------------------------------------------
    private void PlayHitAnimation() {
      m_HitAnimator.Play(0);
      m_HitRenderer.enabled = true;
      m_IdleAnimator.Stop();
      m_IdleRenderer.enabled = false;
    }
    
    //--------------------------------------------------------------------------
    private void StopAllAnimations() {
      // Disabling both renderers makes both report not visible, which keeps the toy Hidden until
      // it respawns.
      m_HitAnimator.Stop();
      m_HitRenderer.enabled = false;
      m_IdleAnimator.Stop();
      m_IdleRenderer.enabled = false;
    }
    
    //--------------------------------------------------------------------------
    // Converts screen to world point - z depth is based on the Camera.
    private Vector3 ScreenToWorld(Vector3 point) {
      // Depth is the negated camera z, so for a camera at z = -10 the point lands on the z = 0
      // plane.
      return m_Camera.ScreenToWorldPoint(new Vector3(point.x, point.y, -m_Camera.GetComponent<Transform>().position.z));
    }
  }
}
