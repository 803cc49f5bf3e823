/*
 * Makes an object bob up and down and rock about z each frame, on top of the position its Wrap
 * component reports. One phase value drives both motions: sine sets the height and cosine sets the
 * tilt, so the tilt peaks as the boat passes its rest height. The phase grows by m_Speed every
 * frame, so the rate depends on frame rate; the default 0.02 radians gives one cycle in about 314
 * frames.
 */
using UnityEngine;
using System;

namespace App.Game.Environment
{
	public class BoatController : MonoBehaviour
    {

        [SerializeField]
        private float m_Amplitude; 
        
        [SerializeField]
        private float m_Rotation;

        [SerializeField]
        private float m_Speed;

        [NonSerialized]
        private float m_Radians;
        
        [NonSerialized]
        private Transform m_Transform;

        [NonSerialized]
        private Wrap m_Wrap;

        public void Reset()
        {
            m_Amplitude = 0.1f;
            m_Rotation = 3.0f;
            m_Speed = 0.02f;
        }

        public void Start()
        {
            m_Radians = 0.0f;
            m_Transform = GetComponent<Transform>();
            m_Wrap = GetComponent<Wrap>();
        }

        public void LateUpdate()
        {
            m_Radians += m_Speed;

            // Update position
            Vector3 displayPosition = m_Wrap.DisplayPosition;
            displayPosition.y += Mathf.Sin(m_Radians) * m_Amplitude;
            m_Transform.localPosition = displayPosition;

            // Update rotation
            Vector3 eulerAngles = m_Transform.localEulerAngles;
            eulerAngles.z = Mathf.Cos(m_Radians) * m_Rotation;
            m_Transform.localEulerAngles = eulerAngles;
        }
    }
}
