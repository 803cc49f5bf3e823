/*
 * Makes a planet react while the player overlaps its child PlayerTrigger. Each reaction has its
 * own flag: pulse the scale of its child Flow's transform, jitter that transform's position, or
 * spin the planet's own transform. Pulse strength and spin speed ramp up by fixed steps each frame
 * while triggered and ramp back down afterwards, clamped between zero and a cap. Start captures
 * the Flow transform's initial position and scale as the rest state that every reaction returns
 * to.
 */
using System;
using App.Game.Triggers;
using App.Game.Flows;
using UnityEngine;

namespace App.Game.Actions.Sensors
{
    public class PlanetSensor : SensorController
    {
        public bool PulsePlanet;
        public bool ShakePlanet;
        public bool SpinPlanet;

        private Transform m_FlowTransform;
        private Vector3 m_InitialPosition;
        private Vector3 m_InitialScale;
        private PlayerTrigger m_PlayerTrigger;

        private float m_ShakeAmount = 0.1f;
        private float m_SpinSpeed, m_SpinSpeedIncrement = 0.1f, m_SpinSpeedMax = 8.5f, m_SpinSpeedMin;
        private float m_PulseElapsed, m_Pulse, m_PulseIncrement = 0.01f, m_PulseMax = 0.3f, m_PulseMin, m_PulseSpeed = 3, m_PulseTime;

        /// <summary>
        /// False when there is no PlayerTrigger child, so all reactions then stay at rest.
        /// </summary>
        private bool IsTriggered
        {
            get { return m_PlayerTrigger != null && m_PlayerTrigger.IsColliding; }
        }

        public override void Start()
        {
            base.Start();

            m_FlowTransform = GetComponentInChildren<Flow>().GetComponent<Transform>();
            m_InitialPosition = m_FlowTransform.localPosition;
            m_InitialScale = m_FlowTransform.localScale;

            m_PlayerTrigger = GetComponentInChildren<PlayerTrigger>();
        }

        public override void Update() 
        {
            UpdatePulse();
            UpdateShake();
            UpdateSpin();
        }

        private void UpdatePulse()
        {
            if (!PulsePlanet) return;

            int direction = IsTriggered ? 1 : -1;

            // Strength moves 0.01 per frame, so it reaches the 0.3 cap after 30 triggered frames;
            // m_PulseMin defaults to zero.
            m_Pulse += m_PulseIncrement * direction;
            m_Pulse = Mathf.Clamp(m_Pulse, m_PulseMin, m_PulseMax);

            // The oscillation clock runs only while strength is above zero, and it restarts once
            // the pulse fades out, so every new pulse begins at rest size.
            if (m_Pulse > 0)
            {
                m_PulseTime += Time.deltaTime;
            }
            else
            {
                m_PulseTime = 0;
            }

            // Scale swings around the initial scale by up to m_Pulse of it; at strength 0.3 with
            // sine at 1, a scale of 1 becomes 1.3.
            Vector3 scale = m_InitialScale + m_InitialScale * Mathf.Sin(m_PulseTime * m_PulseSpeed) * m_Pulse;
            // True when x scale crosses the rest value between last frame and this one. Once the
            // player has left, the pulse snaps to rest at that crossing instead of stopping
            // mid-swing.
            bool bounce = m_FlowTransform.localScale.x > m_InitialScale.x && scale.x < m_InitialScale.x || m_FlowTransform.localScale.x < m_InitialScale.x && scale.x > m_InitialScale.x;

            if (bounce && !IsTriggered) 
            {
                m_Pulse = 0;
                m_PulseTime = 0;
                scale = m_InitialScale;
            }
            
            if (m_FlowTransform.localScale != scale)
            {
                m_FlowTransform.localScale = scale;
            }
        }

        private void UpdateShake()
        {
            if (!ShakePlanet) return;

            Vector3 position = m_InitialPosition;
            
            if (IsTriggered)
            {
                // Each axis gets a fresh random offset from 0 to 0.1 every frame, so the shake
                // only pushes up and to the right of rest.
                position = m_InitialPosition + new Vector3(UnityEngine.Random.Range(0, m_ShakeAmount), UnityEngine.Random.Range(0, m_ShakeAmount), 0);
            }
            
            if (m_FlowTransform.localPosition != position)
            {
                m_FlowTransform.localPosition = position;
            }
        }
        
        private void UpdateSpin()
        {
            if (!SpinPlanet) return;

            int direction = IsTriggered ? 1 : -1;
            // Speed moves 0.1 degrees per frame, reaching the 8.5 cap after 85 triggered frames
            // and slowing back to zero after release. Subtracting from z turns the planet
            // clockwise.
            m_SpinSpeed += m_SpinSpeedIncrement * direction;
            m_SpinSpeed = Mathf.Clamp(m_SpinSpeed, m_SpinSpeedMin, m_SpinSpeedMax);

            Vector3 rotation = transform.localEulerAngles;
            rotation.z -= m_SpinSpeed;
            transform.localEulerAngles = rotation;
        }
    }
}
