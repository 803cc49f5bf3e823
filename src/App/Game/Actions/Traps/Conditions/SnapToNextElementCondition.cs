using App.Game.Flows;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps that allows the trap to snap to the next element
    /// inside of the flow when the game element is either touching or colliding with
    /// the element.
    /// </summary>
    public class SnapToNextElementCondition : SnapCondition
    {
        #region SnapCondition

        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Idle)
            {
                if(trap.PlayerController.IsAllowedToSnap)
                {
                    var next = trap.Flow.Next;
                    if (next != null && next.IsLoaded)
                    {
                        if (next.IsColliding || next.IsTouching)
                        {
                            trap.Flow.Advance();
                            trap.Snap();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
