/*
 * Spins the sun about its local z axis by m_SpinSpeed degrees each frame. It also pulses the scale
 * around the value captured in Awake, adding the same offset to x, y and z. The pulse phase grows
 * by m_PulseSpeed degrees per frame, so the default 5 gives a 72-frame cycle.
 */
using System;
using UnityEngine;

namespace App.Game.Environment
{
    public class SunController : MonoBehaviour
    {
        private float m_PulseRadians;
        private Vector3 m_PulseScale;
        private Transform m_Transform;

        public float m_PulseAmplitude = 0.0005f; 
        public float m_PulseSpeed = 5.0f;
        public float m_SpinSpeed = 0.025f;

        public void Awake()
        {
            m_Transform = GetComponent<Transform>();
            m_PulseScale = m_Transform.localScale;
        }

        public void Update()
        {
            // Spin local z-axis
            Vector3 eulerAngles = m_Transform.localEulerAngles;
            eulerAngles.z += m_SpinSpeed;
            m_Transform.localEulerAngles = eulerAngles;

            // Pulse x & y scales
            m_PulseRadians += m_PulseSpeed * Mathf.Deg2Rad;
            m_Transform.localScale = m_PulseScale + Vector3.one * Mathf.Sin(m_PulseRadians) * m_PulseAmplitude;
        }
    }
}
