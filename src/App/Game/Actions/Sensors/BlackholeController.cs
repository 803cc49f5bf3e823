/*
 * Spins faster while the player is in its trigger and slows down otherwise. The change is 0.1
 * degree per frame, within 0.3 to 8.5 degrees per frame, so going from slowest to fastest takes 82
 * frames. The hum fades toward 0.75 volume inside and toward silence outside, and it stops once
 * nearly silent. Start must run before Update, since Update reads the trigger and transform it
 * caches.
 */
using UnityEngine;

namespace App.Game.Actions.Sensors 
{
    public class BlackholeController : SensorController
    {
        protected Triggers.PlayerTrigger m_PlayerTrigger;

        protected float m_Increment = 0.1f;

        protected float m_Speed;

        protected float m_SpeedMin = 0.3f;
    
        protected float m_SpeedMax = 8.5f;

        protected Transform m_Transform;

        public override void Start()
        {
            base.Start();
            m_PlayerTrigger = GetComponentInChildren<Triggers.PlayerTrigger>();
            m_Transform = GetComponent<Transform>();
        }

        public override void Update()
        {
            // Speed up or slow down.
            int direction = m_PlayerTrigger.IsColliding ? 1 : -1;
            m_Speed += m_Increment * direction;
            // m_Speed starts at 0 and is raised to 0.3 on the first frame.
            m_Speed = Mathf.Clamp(m_Speed, m_SpeedMin, m_SpeedMax);

            // Rotate.
            Vector3 rotation = m_Transform.localEulerAngles;
            // Subtracting turns it clockwise when seen from the camera.
            rotation.z -= m_Speed;
            m_Transform.localEulerAngles = rotation;

            // Update audio volume.
            float volumeTarget = m_PlayerTrigger.IsColliding ? 0.75f : 0.0f;
            // Starts the clip as soon as the player enters, at the current volume.
            if (Mathf.Abs(volumeTarget) > 0.01f && GetComponent<AudioSource>().isPlaying == false) {
                GetComponent<AudioSource>().Play();
            }
            if (Mathf.Abs(volumeTarget - GetComponent<AudioSource>().volume) > 0.01f) {
                // Moves 4% of the remaining gap each frame, and only when that gap is larger than
                // 0.01.
                GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, volumeTarget, 0.04f);
            }
            if (Mathf.Abs(volumeTarget) < 0.01f && Mathf.Abs(GetComponent<AudioSource>().volume) < 0.01f) {
                // Stops only once the player has left and the fade has fallen below 0.01.
                GetComponent<AudioSource>().Stop();
            }
        }
    }
}
