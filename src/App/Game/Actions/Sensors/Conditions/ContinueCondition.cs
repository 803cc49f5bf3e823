/*
 * Marker base for conditions SensorController applies only while the sensor is Done.
 */
using UnityEngine;

namespace App.Game.Actions.Sensors.Conditions
{
    public abstract class ContinueCondition : Condition
    {
    }
}
