/*
 * Bobs an object up and down and rocks it about z around the position its Wrap reports, fading the
 * motion in once an attached sensor or trap reports Idle or Done.
 */
using System;
using App.Game.Actions.Sensors;
using App.Game.Actions.Traps;
using UnityEngine;

namespace App.Game.Actions {
    public class ActionBob : MonoBehaviour {
        [NonSerialized]
        private SensorController m_SensorController;
        [NonSerialized]
        private TrapController m_TrapController;

        [SerializeField]
        private float m_Amplitude;
        [NonSerialized]
        private float m_Multiplier;
        [NonSerialized]
        private float m_MultiplierEasing;
        [NonSerialized]
        private float m_MultiplierTarget;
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

        public void Reset() {
            m_Amplitude = 0.1f;
            m_Rotation = 3;
            m_Speed = 0.02f;
        }

        public void Start() {
            // A random starting phase keeps separate objects out of step.
            m_Radians = UnityEngine.Random.value * 360 * Mathf.Deg2Rad;
            m_SensorController = GetComponent<SensorController>();
            m_TrapController = GetComponent<TrapController>();
            m_Transform = GetComponent<Transform>();
            m_Wrap = GetComponent<Wrap>();
        }

        public void LateUpdate() {
            // Idle or Done in either controller sets the target to 1; other states keep the
            // earlier values.
            if(m_SensorController)
                switch(m_SensorController.State) {
                    case SensorState.Idle:
                    case SensorState.Done:
                        m_MultiplierEasing = 0.01f;
                        m_MultiplierTarget = 1;
                        break;
                }
            if(m_TrapController)
                switch(m_TrapController.State) {
                    case TrapState.Idle:
                    case TrapState.Done:
                        m_MultiplierEasing = 0.01f;
                        m_MultiplierTarget = 1;
                        break;
                }
            // Closes 1% of the gap each frame: from 0, the multiplier is about 0.63 after 100
            // frames.
            m_Multiplier += (m_MultiplierTarget - m_Multiplier) * m_MultiplierEasing;
            // Until a controller reports Idle or Done, the target and the multiplier both stay 0,
            // so the phase is held at 0.
            if(m_MultiplierTarget == 0 && m_Multiplier < 0.01f) {
                m_Radians = 0;
            }
            else {
                // At the default 0.02 radians per frame, one cycle takes about 314 frames; the
                // modulo keeps the phase in 0 to 2π.
                m_Radians += m_Speed;
                m_Radians %= Mathf.PI * 2;
            }
            // Starting from the Wrap position each frame keeps the offset from accumulating.
            Vector3 position = m_Wrap.DisplayPosition;
            position.y += Mathf.Sin(m_Radians) * m_Amplitude * m_Multiplier;
            m_Transform.position = position;
            Vector3 rotation = m_Transform.localEulerAngles;
            rotation.z = Mathf.Cos(m_Radians) * m_Rotation * m_Multiplier;
            m_Transform.localEulerAngles = rotation;
        }
    }
}
