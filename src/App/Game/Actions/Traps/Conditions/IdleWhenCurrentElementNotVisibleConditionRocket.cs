using IxneTro;
using UnityEngine;
using App.Game.Actions.Concrete.RocketLaunch;


namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps to continue when the currently presented element
    /// has finished and both the trap and the space ship allow the rocket to be reset.
    /// </summary>
    public class IdleWhenCurrentElementNotVisibleConditionRocket : ContinueCondition
    {
        /// <summary>Space ship controller whose rocket will be reset when the condition has been met.</summary>
        public SpaceShipController m_SpaceShipController;

        #region ContinueCondition

        public override bool Apply(TrapController trap)
        {
            if (trap.State == TrapState.Done)
            {
                var current = trap.Flow.Current;
                // prevent a null reference exception for traps with no elements in its flow
                if (current == null)
                {
                    trap.Idle();
                    return true;
                }
                
                if ((trap as App.Game.Actions.Concrete.RocketLaunch.RocketLaunch).IsAllowedToResetRocket && m_SpaceShipController.IsAllowedToResetRocket)
                {
                    m_SpaceShipController.ResetRocket();
                    trap.Idle();
                    return true;

                }
                
                
            }
            return false;
        }

        #endregion
    }
}
