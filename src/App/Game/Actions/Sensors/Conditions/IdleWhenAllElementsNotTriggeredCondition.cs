/*
 * In Done, returns the sensor to Idle only when no element of its flow is colliding or touched; a
 * single triggered element returns false, keeping Done and letting later conditions run.
 */
using UnityEngine;

namespace App.Game.Actions.Sensors.Conditions
{
    public class IdleWhenAllElementsNotTriggeredCondition : ContinueCondition
    {
        public override bool Apply(SensorController sensor)
        {
            if(sensor.State == SensorState.Done)
            {
                foreach(var element in sensor.Flow.Elements)
                {
                    if(element.IsColliding || element.IsTouching)
                    {
                        return false;
                    }
                }
                sensor.Idle();
                return true;
            }
            return false;
        }
    }
}
