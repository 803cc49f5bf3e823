/*
 * In Done, idles the trap when its loader exists but is not visible, whatever the element's state,
 * or when the current element is missing or no longer colliding or touched.
 */
using UnityEngine;

namespace App.Game.Actions.Traps.Conditions
{
    public class IdleWhenCurrentElementNotTriggeredCondition : ContinueCondition
    {
        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Done)
            {
                var element = trap.Flow.Current;
                if (trap.Loader && !trap.Loader.IsVisible)
                {
                    trap.Idle();
                    return true;
                }
                // && binds tighter than ||, so this reads as no element, or an element that is
                // neither colliding nor touched.
                if (element == null || !element.IsColliding && !element.IsTouching)
                {
                    trap.Idle();
                    return true;
                }
            }
            return false;
        }
    }
}
