/*
 * Keeps a physics body that follows its player with a spring, so asteroids collide with a body
 * that lags behind the player instead of one fixed to it. At Start the object detaches from the
 * player to the player's parent and registers with the WrapController for hard wraps. Each physics
 * step first pulls the body back within SpringLimit of the player, then adds spring velocity
 * toward the player and damps it.
 */
using UnityEngine;

namespace App.Game.Players
{
    public class PlayerAsteroidCollider : MonoBehaviour, IHardWrapObserver
    {
        private Rigidbody m_Body;
        private GameController m_GameController;
        private Transform m_PlayerTransform;
        private Transform m_Transform;

        /// <summary>
        /// Fraction of velocity kept each physics step.
        /// </summary>
        public float SpringDamping = 0.6f;
        public float SpringStrength = 9.0f;
        public float SpringLimit = 1.0f;

        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ? m_Transform : transform;
                return m_Transform;
            }
        }
        
        /// <summary>
        /// Moves the body by whole field sizes in the same direction the world wraps, so it stays
        /// at the same place relative to the player.
        /// </summary>
        public void OnHardWrap(int dx, int dy)
        {
            Vector3 delta = new Vector2(Game.WidthInMeters * dx, Game.HeightInMeters * dy);
            Body.MovePosition(Body.position + delta);
        }
        /// <summary>
        /// Detaching keeps the body from being carried by the player's transform, and the player's
        /// transform stays reachable as m_PlayerTransform for the spring target.
        /// </summary>
        private void Start()
        {
            m_GameController = GetComponentInParent<GameController>();
            m_PlayerTransform = Transform.parent;
            Transform.parent = m_PlayerTransform.parent;
            Transform.position = TargetPosition;
            if (m_GameController)
                m_GameController.WrapController.Add(this);
        }

        private void OnDestroy()
        {
            if (m_GameController)
                m_GameController.WrapController.Remove(this);
        }

        private void FixedUpdate()
        {
            ApplySpringLimit();
            ApplySpring();
            ApplySpringDamping();
        }

        private void ApplySpring()
        {
            Body.velocity += SpringStrength * Delta;
        }

        private void ApplySpringDamping()
        {
            Body.velocity *= SpringDamping;
        }

        /// <summary>
        /// Removes only the part of the distance beyond the limit: at 1.5 meters with a limit of
        /// 1.0 the body moves 0.5 meters toward the player.
        /// </summary>
        private void ApplySpringLimit()
        {
            float distance = Delta.magnitude;
            if (distance > SpringLimit)
            {
                Vector3 delta = (distance - SpringLimit) * Delta.normalized;
                Body.MovePosition(Body.position + delta);
            }
        }

        private Rigidbody Body
        {
            get
            {
                m_Body = m_Body ? m_Body : GetComponent<Rigidbody>();
                return m_Body;
            }
        }

        /// <summary>
        /// Drops z through the Vector2 cast, so the spring acts only in the x–y plane.
        /// </summary>
        private Vector3 Delta
        {
            get
            {
                return (Vector2)(TargetPosition - Body.position);
            }
        }

        private Vector3 TargetPosition
        {
            get
            {
                return m_PlayerTransform.position;
            }
        }
    }
}
