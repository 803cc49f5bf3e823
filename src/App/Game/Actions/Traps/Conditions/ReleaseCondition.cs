using App.Game.Players;
using PelneTra;
using UnityEngine;
using Touch = PelneTra.Touch;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// The abstract base class for all release conditions.
    /// </summary>
    public abstract class ReleaseCondition : Condition, ISingleTouchObserver
    {
        /// <summary>The camera used to translate screen coordinates to world coordinates.</summary>
        protected Camera m_Camera;
        /// <summary>A value indicating if subsequent touch events should be foward to the hero.
        /// A value of <c>true</c> indicates that several touch events should be sent to the hero
        /// until <c>OnTouchEnded</c> or <c>OnTouchCancelled</c>is invoked.</summary>
        protected bool m_ForwardTouches = false;
        /// <summary>The game controller.</summary>
        protected GameController m_GameController;
        /// <summary>The player controller. This value may be <c>null</c> and is provided for convenience.</summary>
        protected PlayerController m_PlayerController;
        /// <summary>The touch managed by this condition. For the release condition to apply this value must be
        /// <c>null</c> after another element in the game sets the value.</summary>
        protected Touch m_Touch;
        /// <summary>The trap controller.; Provided for convenience.</summary>
        protected TrapController m_TrapController;

        #region ISingleTouchObserver

        public bool OnTouchBegan(Touch touch)
        {
            if (m_Touch != null)
            {
                return false;
            }
            if (m_TrapController == null || m_TrapController.State != TrapState.Trapped)
            {
                return false;
            }
            if (m_PlayerController == null || m_PlayerController.State != PlayerState.Trapped)
            {
                return false;
            }
            if (!HitTest(touch))
            {
                return false;
            }
            m_ForwardTouches = false;
            m_Touch = touch;
            return true;
        }

        public void OnTouchMoved(Touch touch)
        {
            if (m_PlayerController && m_ForwardTouches)
            {
                m_PlayerController.OnTouchMoved(touch);
            }
        }

        public void OnTouchEnded(Touch touch)
        {
            if (m_PlayerController && m_ForwardTouches)
            {
                m_PlayerController.OnTouchEnded(touch);
            }
            m_ForwardTouches = false;
            m_Touch = null;
        }

        public void OnTouchCancelled(Touch touch)
        {
            if (m_PlayerController && m_ForwardTouches)
            {
                m_PlayerController.OnTouchCancelled(touch);
            }
            m_ForwardTouches = false;
            m_Touch = null;
        }

        #endregion
        #region MonoBehaviour

        protected void Start()
        {
            m_GameController = GetComponentInParent<GameController>();
            m_Camera = m_GameController.CameraController.GetComponent<Camera>();
            m_PlayerController = m_GameController.PlayerController;
            m_Touch = null;
            m_TrapController = GetComponentInParent<TrapController>();
        }

        protected void OnEnable()
        {
            if (TouchDispatcher.Instance)
            {
                TouchDispatcher.Instance.Add(this, -1, true);
            }
        }

        protected void OnDisable()
        {
            if (TouchDispatcher.Instance)
            {
                TouchDispatcher.Instance.Remove(this);
            }
        }

        #endregion
        #region Methods

        protected bool HitTest(Touch touch)
        {
            if (!m_TrapController)
            {
                return false;
            }
            if (!m_TrapController.Flow)
            {
                return false;
            }
            if (!m_TrapController.Flow.Current)
            {
                return false;
            }
            if (!m_TrapController.Flow.Current.PlayerBlocking)
            {
                return false;
            }
            // Distance from position to touch
            var position = m_TrapController.Flow.Current.PlayerBlocking.OutPosition;
            var touchPosition = ScreenToWorld(touch.Position);
            var difference = position - touchPosition;
            difference.z = 0.0f;
            return difference.magnitude < m_PlayerController.GetComponent<SphereCollider>().radius * 1.5f;
        }

        private Vector3 ScreenToWorld(Vector3 point)
        {
            return m_Camera.ScreenToWorldPoint(new Vector3(point.x, point.y, -m_Camera.GetComponent<Transform>().position.z));
        }
        #endregion
    }
}
