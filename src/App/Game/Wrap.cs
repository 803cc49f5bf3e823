/*
 * Gives an object two positions: a logical Position in the wrapping world, and a DisplayPosition
 * where its transform is drawn, offset by whole world sizes. While enabled, the object is
 * registered with the WrapController of the GameController found in its parents, which moves
 * DisplayPosition near the camera. IHardWrapObserver receives the dx, dy step of each hard wrap of
 * the camera.
 */
using UnityEngine;

namespace App.Game {

    public interface IHardWrapObserver {
        void OnHardWrap(int dx, int dy);
    }

    public class Wrap : MonoBehaviour {
        #region Fields
        [SerializeField]
        private bool m_UseZ = false;
        private Vector3 m_DisplayPosition;
        private GameController m_GameController;
        private Vector3 m_Position;
        private Transform m_Transform;
        #endregion
        #region Properties
        public Vector3 DisplayPosition {
            get { return m_DisplayPosition; }
            set {
                if (m_DisplayPosition != value) {
                    m_DisplayPosition = value;
                    m_Transform.position = m_DisplayPosition;
                }
            }
        }
        public GameController GameController { get { m_GameController = m_GameController ?? GetComponentInParent<GameController>(); return m_GameController; } }
        public Vector3 Position {
            get { return m_Position; }
            set {
                if (m_Position != value) {
                    // The current display offset is kept: with Position (1,0,0) and
                    // DisplayPosition (11,0,0), setting Position to (2,0,0) gives DisplayPosition
                    // (12,0,0).
                    m_DisplayPosition = value + (m_DisplayPosition - m_Position);
                    m_Position = value;
                    m_Transform.position = m_DisplayPosition;
                }
            }
        }
        public bool UseZ { get { return m_UseZ; } }
        #endregion
        #region Unity
        public void OnEnable() { if (GameController) GameController.WrapController.Add(this); }
        public void OnDisable() { if (GameController) GameController.WrapController.Remove(this); }
        public void Awake() {
            m_Transform = GetComponent<Transform>();
            m_DisplayPosition = m_Transform.position;
            m_Position = m_Transform.position;
        }
        #endregion
    }
}
