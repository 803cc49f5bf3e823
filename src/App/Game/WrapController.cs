/*
 * Keeps every registered Wrap drawn at its world copy nearest the camera, using one endless
 * coroutine that starts after a one-second wait. Each pass re-places a few items per frame. When
 * the player is idle or moving and the camera has left the 0..Game.WidthInMeters by
 * 0..Game.HeightInMeters area, a hard wrap comes first: the camera, the player, depth-using items
 * and all particle systems shift by one world size, observers receive the step, and the pass
 * restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Game.Cameras;
using App.Game.Players;

namespace App.Game {
    public class WrapController : MonoBehaviour {
        #region Fields
        private CameraController m_CameraController;
        private Transform m_CameraTransform;
        private GameController m_GameController;
        private List<Wrap> m_Items;
        private List<IHardWrapObserver> m_Observers;
        private PlayerController m_PlayerController;
        #endregion
        #region Unity
        public void Awake() {
            m_GameController = GetComponentInParent<GameController>();
            m_CameraController = m_GameController.CameraController;
            m_CameraTransform = m_CameraController.GetComponent<Transform>();
            m_Items = new List<Wrap>();
            m_PlayerController = m_GameController.PlayerController;
            m_Observers = new List<IHardWrapObserver>();
        }
        public IEnumerator Start() {
            yield return new WaitForSeconds(1.0f);
            while (true) {
                var i = 0;
                while (i < m_Items.Count) {
                    // A snapping, snapped or trapped player puts off any hard wrap until the state
                    // returns to Idle or Move.
                    var isAllowedToWrapCameraAndPlayer = m_PlayerController.State == PlayerState.Idle || m_PlayerController.State == PlayerState.Move;
                    var didWrapCameraAndPlayer = false;
                    if (isAllowedToWrapCameraAndPlayer) {
                        int dx = 0;
                        // A camera x just past the width gives dx -1 and one below 0 gives dx 1;
                        // inside the range, dx stays 0.
                        if (m_CameraTransform.position.x > Game.WidthInMeters) dx = -1;
                        else if (m_CameraTransform.position.x < 0) dx = 1;
                        int dy = 0;
                        if (m_CameraTransform.position.y > Game.HeightInMeters) dy = -1;
                        else if (m_CameraTransform.position.y < 0) dy = 1;
                        if (dx != 0 || dy != 0) {
                            var cameraPosition = m_CameraTransform.position;
                            var cameraPositionWrapped = m_CameraController.CalculateHardWrappedPosition(dx, dy);
                            // Depth-using items first move by the camera's own jump, which keeps
                            // their Position at the same offset from the camera.
                            foreach (var item in m_Items) if (item.UseZ) item.Position = item.Position - cameraPosition + cameraPositionWrapped;
                            m_CameraController.Wrap(dx, dy);
                            m_PlayerController.Wrap(dx, dy);
                            foreach (var item in m_Items) WrapImmediate(item);
                            foreach (var observer in m_Observers) if (observer != null) observer.OnHardWrap(dx, dy);
                            foreach (var ps in FindObjectsOfType(typeof(ParticleSystem))) Game.WrapParticleSystem((ParticleSystem)ps, dx, dy);
                            didWrapCameraAndPlayer = true;
                        }
                    }
                    if (didWrapCameraAndPlayer) {
                        didWrapCameraAndPlayer = false;
                        // The increment below makes i equal 1, so the restarted pass begins at
                        // item 1; item 0 was just re-placed along with the rest.
                        i = 0;
                        yield return null;
                    } else {
                        WrapImmediate(m_Items[i]);
                        // With fewer than ten items this yields after every item, otherwise about
                        // ten times a pass: 45 items give a step of 45/10 = 4, so it yields at i =
                        // 0, 4, ... 44.
                        if (m_Items.Count < 10 || i % (m_Items.Count / 10) == 0) yield return null;
                    }
                    i++;
                }
                // Stops the outer loop from spinning without a yield when nothing is registered.
                if (m_Items.Count == 0) yield return null;
            }
        }
        #endregion
        #region Functions
        public void Add(Wrap item) {
            // The list is created here if Add comes before Awake; duplicates are ignored.
            m_Items = m_Items ?? new List<Wrap>();
            if (!m_Items.Contains(item)) m_Items.Add(item);
        }
        public void Add(IHardWrapObserver observer) {
            m_Observers = m_Observers ?? new List<IHardWrapObserver>();
            if (!m_Observers.Contains(observer)) m_Observers.Add(observer);
        }
        public void Remove(Wrap item) {
            m_Items = m_Items ?? new List<Wrap>();
            if (m_Items.Contains(item)) m_Items.Remove(item);
        }
        public void Remove(IHardWrapObserver observer) {
            m_Observers = m_Observers ?? new List<IHardWrapObserver>();
            if (m_Observers.Contains(observer)) m_Observers.Remove(observer);
        }
        /// <summary>
        /// Picks the nearest copy by rounding the camera-to-item distance in world sizes: with
        /// width 10, camera x 23 and item x 4, 19/10 rounds to 2, so display x is 24.
        /// </summary>
        public void WrapImmediate(Wrap item) {
            var cameraOffset = new Vector2();
            cameraOffset.x = m_CameraTransform.position.x - item.Position.x;
            cameraOffset.y = m_CameraTransform.position.y - item.Position.y;
            var displaySize = new Vector2();
            // Depth-using items wrap by the visible size at their own z instead of the fixed world
            // size.
            displaySize.x = item.UseZ ? Game.WidthInMetersAtZ(item.Position.z) : Game.WidthInMeters;
            displaySize.y = item.UseZ ? Game.HeightInMetersAtZ(item.Position.z) : Game.HeightInMeters;
            var displayOffset = new Vector2();
            displayOffset.x = Mathf.Round(cameraOffset.x / displaySize.x);
            displayOffset.y = Mathf.Round(cameraOffset.y / displaySize.y);
            var displayPosition = item.Position;
            displayPosition.x += displayOffset.x * displaySize.x;
            displayPosition.y += displayOffset.y * displaySize.y;
            item.DisplayPosition = displayPosition;
        }
        #endregion
    }
}
