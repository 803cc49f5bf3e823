/*
 * After a one-frame wait, loads a sensor's Appear and Idle animators, then its next flow element,
 * then each remaining unloaded element, one at a time at level 0, and ends after that single pass.
 * Unload unloads the idle animator and all elements and idles the sensor.
 */
using System.Collections;
using UnityEngine;
using App.Game.Flows;

namespace App.Game.Actions.Sensors
{
    public class SensorLoader : ActionLoader
    {
        protected Flow m_Flow;
        protected SensorController m_Sensor;

        protected override void Awake()
        {
            base.Awake();

            m_Sensor = GetComponentInParent<SensorController>();
            m_Flow = m_Sensor.GetComponentInChildren<Flow>();
        }

        protected override IEnumerator Load()
        {
            yield return null;

            if (m_Sensor.AppearAnimator && !m_Sensor.AppearAnimator.IsLoaded)
            {
                yield return m_Sensor.AppearAnimator.Load(0);
            }
            if (m_Sensor.IdleAnimator && !m_Sensor.IdleAnimator.IsLoaded)
            {
                yield return m_Sensor.IdleAnimator.Load(0);
            }
            // The next element is loaded before the rest because HitNextElementCondition fires
            // only once it is loaded.
            if (m_Flow.Next && !m_Flow.Next.IsLoaded)
            {
                yield return m_Flow.Next.Load(0);
            }
            
            // The IsLoaded check skips elements already loaded, including the next one.
            foreach (var element in m_Flow.Elements)
            {
                if (!element.IsLoaded)
                {
                    yield return element.Load(0);
                }
            }
            yield break;
        }

        protected override void Unload()
        {
            if (m_Sensor.IdleAnimator)
            {
                m_Sensor.IdleAnimator.Unload();
            }
            // Unlike PortalLoader, this idles the sensor whatever its state, leaving Hit or Done.
            m_Sensor.Idle();

            foreach (var element in m_Flow.Elements)
            {
                element.Unload();
            }
        }
    }
}
