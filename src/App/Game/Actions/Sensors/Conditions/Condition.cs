/*
 * Base for rules that SensorController tries in Priority order, with Apply reporting whether the
 * rule acted.
 */
using UnityEngine;

namespace App.Game.Actions.Sensors.Conditions
{
    public abstract class Condition : MonoBehaviour
    {
        public int Priority
        {
            get;
            set;
        }

        public abstract bool Apply(SensorController sensor);
    }
}
