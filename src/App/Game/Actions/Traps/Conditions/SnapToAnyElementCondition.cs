using App.Game.Flows;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps that allows the trap to snap to any element within
    /// the flow when the game element is either touching or colliding with the
    /// element.
    /// </summary>
    public class SnapToAnyElementCondition : SnapCondition
    {
        #region SnapCondition

        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Idle)
            {
                if(trap.PlayerController.IsAllowedToSnap)
                {
                    foreach (var element in trap.Flow.Elements)
                    {
                        if (element.IsLoaded)
                        {
                            if (element.IsColliding || element.IsTouching)
                            {
                                trap.Flow.Seek(element);
                                trap.Snap();
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
