/*
 * Drifts a cloud right through its Wrap position by half a pixel's worth of meters each frame.
 * When it passes the screen width it moves back by one width, so 20.01 becomes 0.01 on a 20-meter
 * screen. It then asks the parent GameController's WrapController to wrap it immediately.
 */
using System;
using UnityEngine;

namespace App.Game.Environment
{
    public class CloudController : MonoBehaviour
    {
        private GameController m_GameController;
        private Wrap m_Wrap;

        public void Awake()
        {
            m_GameController = GetComponentInParent<GameController>();
            m_Wrap = GetComponent<Wrap>();
        }

        /// Move clouds slowly and wrap when leaving screen
        public void Update()
        {
            float speed = Game.PixelsToMeters(0.5f);
            Vector3 position = m_Wrap.Position + speed * Vector3.right;

            bool hardWrap = false;
            if (position.x > Game.WidthInMeters)
            {
                hardWrap = true;
                position.x -= Game.WidthInMeters;
            }

            m_Wrap.Position = position;

            // Cloud position was changed; avoid obvious soft wrap
            if (hardWrap)
            {
                m_GameController.WrapController.WrapImmediate(m_Wrap);
            }
        }
    }
}
