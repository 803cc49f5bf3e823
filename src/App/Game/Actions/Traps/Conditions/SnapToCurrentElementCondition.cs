using App.Game.Flows;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps that allows the trap to snap to the currently
    /// presented element when the game element is either touching or colliding
    /// with the element.
    /// </summary>
    public class SnapToCurrentElementCondition : SnapCondition
    {
        #region SnapCondition

        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Idle)
            {
                if(trap.PlayerController.IsAllowedToSnap)
                {
                    var current = trap.Flow.Current;
                    if (current != null && current.IsLoaded)
                    {
                        if (current.IsColliding || current.IsTouching)
                        {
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
