/*
 * In Done, returns the trap to Idle only when no element of its flow is colliding or touched; a
 * single triggered element returns false and keeps the trap Done.
 */
using UnityEngine;

namespace App.Game.Actions.Traps.Conditions
{
    public class IdleWhenAllElementsNotTriggeredCondition : ContinueCondition
    {
        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Done)
            {
                foreach (var element in trap.Flow.Elements)
                {
                    if (element.IsColliding || element.IsTouching)
                    {
                        return false;
                    }
                }
                trap.Idle();
                return true;
            }
            return false;
        }
    }
}
