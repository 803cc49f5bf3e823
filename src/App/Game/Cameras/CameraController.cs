/*
 * Moves the camera according to its state. In Player it eases toward the player with a speed cap
 * and a drag dead zone. In Other it copies a followed transform each frame. In Idle it holds
 * still. m_PositionCurrent is the real position, and Update writes it to the transform, so Trap,
 * Release, Wrap and Snap set it together with the transform. Start caches the player and the
 * transforms, so it must run before any other call. Snap eases to a blocking's entry point through
 * a hidden CameraSnap object and waits while the player is in the ufo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Game.Cameras 
{
    [RequireComponent(typeof(Camera))]
    [RequireComponent(typeof(Transform))]
    public class CameraController : MonoBehaviour
    {
        private Camera m_Camera;

        private Transform m_CameraTransform;

        private Transform m_OtherTransform;

        private GameController m_GameController;

        private Players.PlayerController m_PlayerController;

        private Transform m_PlayerTransform;

        private Vector3 m_PositionCurrent;

        private Vector3 m_PositionTarget;

        private Vector3 m_PositionVelocity;
        
        private Transform m_SnapTransform;

        private CameraState m_State;
        
        public CameraState State {
            get { return m_State; }
        }
        
        public void Idle() 
        {
            // Stop.
            m_OtherTransform = null;
            
            // Player state.
            m_State = CameraState.Idle;
        }

        /// <summary>
        /// Goes to the blocking's entry point, taking the copy nearest the camera on the wrapping
        /// world. It calls completionHandler at once when no move is needed, or after the ease
        /// ends.
        /// </summary>
        public void Snap(CameraBlocking blocking, System.Action completionHandler) 
        {
            // Wait until the player has left the ufo.
            if (m_PlayerController && m_PlayerController.IsUfo) {
                // Any earlier snap coroutine is cancelled, so its completion handler never runs.
                StopAllCoroutines();
                StartCoroutine(SnapAfterPlayerExitsUfo(blocking, completionHandler));
            }

            // Wrap the position if the distance is to far away.
            else {
                // Ensure from.
                Vector3 from = WrapCameraPosition(blocking.InPosition);

                // Ensure duration given camera max movement speed.
                float speed = Game.PixelsToMeters(200.0f);
                float distance = (from - m_PositionCurrent).magnitude;
                // The duration is distance over speed, capped at one second. A distance of half
                // the speed takes 0.5 s, and anything beyond the speed still takes 1 s.
                float duration = Mathf.Min(distance / speed, 1.0f);

                // Skip, unneccessary.
                if (Mathf.Approximately(duration, 0.0f)) {
                    // Player state.
                    m_State = CameraState.Idle;

                    // Position.
                    m_PositionCurrent = from;
                    m_PositionTarget = from;
                    m_PositionVelocity = Vector3.zero;
                    m_CameraTransform.position = from;

                    // Stop
                    m_OtherTransform = null;

                    // Handle Completion
                    if (completionHandler != null) {
                        completionHandler();
                    }
                }

                // Perform easing.
                else {
                    // The snap object is created once and reused; DontSave keeps it out of saved
                    // scenes, and OnDisable destroys it.
                    if (m_SnapTransform == null) {
                        GameObject gameObject = new GameObject();
                        gameObject.hideFlags = HideFlags.DontSave;
                        gameObject.name = "CameraSnap";

                        m_SnapTransform = gameObject.GetComponent<Transform>();
                        m_SnapTransform.position = m_PositionCurrent;
                    }
                
                    // Other state.
                    m_State = CameraState.Other;

                    // Perform easing.
                    m_OtherTransform = m_SnapTransform;
                    StopAllCoroutines();
                    // The state stays Other after the ease ends, so the camera rests on the snap
                    // point until Idle, Release or another call.
                    StartCoroutine(SnapCoroutine(m_PositionCurrent, from, duration, completionHandler));
                }

                // Update.
                Update();
            }
        }

        private IEnumerator SnapAfterPlayerExitsUfo(CameraBlocking blocking, System.Action completionHandler) {
            while (m_PlayerController && m_PlayerController.IsUfo) {
                yield return null;
            }

            // Snap.
            Snap(blocking, completionHandler);
        }

        private IEnumerator SnapCoroutine(Vector3 fromPosition, Vector3 toPosition, float duration, System.Action completionHandler)
        {
            float elapsed = 0.0f;
            while (elapsed < duration) {
                // Time stops counting while the player is in the ufo, so the ease pauses rather
                // than skipping ahead.
                if (m_PlayerController && m_PlayerController.IsUfo) {
                    yield return null;
                }
            
                else if (m_SnapTransform != null) {
                    // Eases with an exponential in-out curve from the start to the target, with
                    // time as a fraction of the duration.
                    m_SnapTransform.position = CalterelEasing.Exponential.EaseInOut(fromPosition, toPosition, Mathf.Clamp(elapsed / duration, 0.0f, 1.0f));
                    elapsed += Time.deltaTime;

                    yield return null;
                }

                // OnDisable destroyed the snap object: the ease ends here.
                else {
                    break;
                }
            }

            if (completionHandler != null) {
                completionHandler();
            }
        }
        
        /// <summary>
        /// Jumps to the entry point. If there is a tracking child, the camera then follows it while
        /// its clip plays from the start.
        /// </summary>
        public void Trap(CameraBlocking blocking) 
        {
            // Position.
            m_PositionCurrent = blocking.InPosition;
            m_PositionTarget = blocking.InPosition;
            m_PositionVelocity = Vector3.zero;
            m_CameraTransform.position = m_PositionCurrent;

            // Other state.
            if (blocking.Tracking == null) {
                m_State = CameraState.Idle;
                m_OtherTransform = null;
            } 
        
            // Other state.
            else {
                m_State = CameraState.Other;
                m_OtherTransform = blocking.Tracking.GetComponent<Transform>();
                // The tracking object is set at the entry point so the first frame of following
                // matches the jump.
                blocking.Tracking.GetComponent<Transform>().position = blocking.InPosition;

                // Rewind and play.
                if (blocking.Tracking.GetComponent<Animation>() != null) {
                    blocking.Tracking.GetComponent<Animation>().Rewind();
                    blocking.Tracking.GetComponent<Animation>().Play();
                }
            }
        }
        
        /// <summary>
        /// Jumps to the exit point and goes back to following the player.
        /// </summary>
        public void Release(CameraBlocking blocking) 
        {
            // Position.
            m_PositionCurrent = blocking.OutPosition;
            m_PositionTarget = blocking.OutPosition;
            m_PositionVelocity = Vector3.zero;
            m_CameraTransform.position = blocking.OutPosition;
            
            // Stop.
            m_OtherTransform = null;

            // Player state.
            m_State = CameraState.Player;
        }

        /// <summary>
        /// Goes back to following the player from where the camera is now, without a jump.
        /// </summary>
        public void ReleaseEarly(CameraBlocking blocking)
        {
            // Position.
            m_PositionCurrent = m_CameraTransform.position;
            m_PositionTarget = m_CameraTransform.position;
            m_PositionVelocity = Vector3.zero;

            // Stop.
            m_OtherTransform = null;

            // Player state.
            m_State = CameraState.Player;
        }

        /// <summary>
        /// Moves by whole world sizes when the world wraps; the velocity is kept.
        /// </summary>
        public void Wrap(int dx, int dy)
        {
            Vector3 position = CalculateHardWrappedPosition(dx, dy);
            m_PositionCurrent = position;
            m_PositionTarget = position;
            m_CameraTransform.position = position;
        }

        public Vector3 CalculateHardWrappedPosition(int dx, int dy) 
        {
            // For example, dx = 1 and dy = -1 add one world width to x and subtract one world
            // height from y.
            return m_PositionCurrent + new Vector3(Game.WidthInMeters * dx, Game.HeightInMeters * dy, 0.0f);
        }
    
        public void OnDisable()
        {
            if (m_SnapTransform) {
                Destroy(m_SnapTransform.gameObject);
                m_SnapTransform = null;
            }
        }

        public void Start()
        {
            // Stop.
            m_OtherTransform = null;
        
            // Cache.
            m_GameController = GetComponentInParent<GameController>();
            m_PlayerController = m_GameController.PlayerController;
            m_PlayerTransform = m_PlayerController.GetComponent<Transform>();

            // Correct position.
            m_PositionCurrent = new Vector3(m_PlayerTransform.position.x, m_PlayerTransform.position.y, -7.5f);
            m_PositionTarget = m_PositionCurrent;
            m_PositionVelocity = Vector3.zero;

            // Default state.
            m_State = CameraState.Player;

            // Cache.
            m_Camera = GetComponent<Camera>();
            m_Camera.transparencySortMode = TransparencySortMode.Orthographic;

            // Cache.
            m_CameraTransform = GetComponent<Transform>();
            m_CameraTransform.position = m_PositionCurrent;
        }

        public void Update()
        {
            // Track player.
            if (m_State == CameraState.Player) {
                // Target.
                m_PositionTarget = m_PlayerController.GetComponent<Transform>().position;
                // z is held at -7.5 whatever depth the player has.
                m_PositionTarget.z = -7.5f;

                // Vector.
                m_PositionVelocity = m_PositionTarget - m_PositionCurrent;
            
                // Apply easing.
                m_PositionVelocity = ApplyEasing(m_PositionVelocity);

                // Apply limit.
                m_PositionVelocity = ApplyLimit(m_PositionVelocity);
            
                // Constrain "perfectly" straight drag.
                m_PositionVelocity = ApplyDeadZone(m_PositionVelocity);

                // Position.
                m_PositionCurrent += m_PositionVelocity;
            }
        
            // Track other.
            if (m_State == CameraState.Other && m_OtherTransform != null) {
                // Target.
                m_PositionTarget = m_OtherTransform.position;
                // Forcing z negative matches CameraBlocking's in and out points.
                m_PositionTarget.z = -Mathf.Abs(m_PositionTarget.z);

                // Vector.
                m_PositionVelocity = m_PositionTarget - m_PositionCurrent;

                // Position.
                m_PositionCurrent += m_PositionVelocity;
            }
            
            // Position.
            m_CameraTransform.position = m_PositionCurrent;
        }

        /// <summary>
        /// While the player is dragged, the camera's step is scaled by how far the player, or its
        /// drag target, is from screen centre. Below an eighth of the screen height it doesn't
        /// move; at half or more it moves fully. With a screen 800 high, fullSpeedDistance = 400 and
        /// deadZoneDistance = 100, so a distance of 250 px gives a factor of (250 - 100) / 300 = 0.5.
        /// </summary>
        private Vector3 ApplyDeadZone(Vector3 velocity)
        {
            if (m_PlayerController.IsDragging) {

                Bounds bounds = m_PlayerController.GetComponent<Collider>().bounds;

                // Camera in screen space on player's Z value.
                Vector2 cameraScreenPosition = m_Camera.WorldToScreenPoint(
                                                   new Vector3(m_CameraTransform.position.x, m_CameraTransform.position.y, bounds.center.z));

                // Start drag in screen space on player's Z value
                Vector2 dragStartScreenPosition = m_Camera.WorldToScreenPoint(bounds.center);

                // Drag end in screen space on player's Z value.
                Vector2 dragEndScreenPosition = m_Camera.WorldToScreenPoint(m_PlayerController.PositionTarget);

                // Choose desired drag direction.
                float delta = 0.0f;
                // The larger of the two distances is used, so the camera answers whichever point
                // is further out.
                delta = Mathf.Max(delta, (dragStartScreenPosition - cameraScreenPosition).magnitude);
                delta = Mathf.Max(delta, (dragEndScreenPosition - cameraScreenPosition).magnitude);

                // Calculate ratio.
                float fullSpeedDistance = Screen.height * 0.5f;
                float deadZoneDistance = Screen.height * 0.125f; // Ensure some leniency.
                return velocity * Mathf.Clamp((delta - deadZoneDistance) / (fullSpeedDistance - deadZoneDistance), 0.0f, 1.0f);
            }

            return velocity;
        }

        private Vector3 ApplyEasing(Vector3 velocity)
        {
            // The camera closes 5% of the remaining gap each frame.
            return velocity * 0.05f;
        }

        private Vector3 ApplyLimit(Vector3 velocity)
        {
            // Caps the step per frame at 64 pixels in meters. A zero vector stays zero, because
            // its normalized form is zero.
            return velocity.normalized * Mathf.Min(velocity.magnitude, Game.PixelsToMeters(64.0f));
        }

        /// <summary>
        /// Moves the target by one world size toward the camera when it is more than half a world
        /// away on an axis. With a width of 20, a camera at x 1 and a target at x 18 differ by 17,
        /// so the target becomes -2.
        /// </summary>
        private Vector3 WrapCameraPosition(Vector3 position)
        {
            // Position difference.
            Vector3 difference = position - m_PositionCurrent;

            // X wrapping.
            if (Mathf.Abs(difference.x) > Game.WidthInMeters * 0.5f) {
                position.x -= Mathf.Abs(Game.WidthInMeters) * (difference.x < 0.0f ? -1.0f : 1.0f); 
            }

            // Y wrapping.
            if (Mathf.Abs(difference.y) > Game.HeightInMeters * 0.5f) { 
                position.y -= Mathf.Abs(Game.HeightInMeters) * (difference.y < 0.0f ? -1.0f : 1.0f);
            }

            return position;
        }
    }
}
