/*
 * In Idle, once the next flow element is loaded and the player collides with or touches it,
 * advances the flow so that element becomes Current and starts a hit; returning true stops
 * lower-priority hit conditions.
 */
using UnityEngine;
using App.Game.Flows;

namespace App.Game.Actions.Sensors.Conditions
{
    public class HitNextElementCondition : HitCondition
    {
        public override bool Apply(SensorController sensor)
        {
            if (sensor.State == SensorState.Idle)
            {
                FlowElement next = sensor.Flow.Next;
                if (next != null && next.IsLoaded)
                {
                    if (next.IsColliding || next.IsTouching)
                    {
                        sensor.Flow.Advance();
                        sensor.Hit();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
