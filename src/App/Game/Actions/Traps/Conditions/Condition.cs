/*
 * Base for rules applied to a TrapController, each ranked by Priority, with Apply reporting
 * whether it acted.
 */
using UnityEngine;

namespace App.Game.Actions.Traps.Conditions
{
    public abstract class Condition : MonoBehaviour
    {
        public int Priority
        {
            get;
            set;
        }

        public abstract bool Apply(TrapController trap);
    }
}
