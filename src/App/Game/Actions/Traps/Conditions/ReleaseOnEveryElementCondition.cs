using App.Game.Flows;
using App.Game.Triggers;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps to release when the hit animation of the current element
    /// is complete. This condition is meant to be attached to every element in a flow.
    /// </summary>
    public class ReleaseOnEveryElementCondition : ReleaseCondition
    {
        #region ReleaseCondition

        public override bool Apply(TrapController trap)
        {
            var current = trap.Flow.Current;
            if (trap.State == TrapState.Trapped && current != null)
            {
                if (m_Touch != null && current.EarlyExitFrame > 0 && current.HitAnimator.CurrentFrame >= current.EarlyExitFrame)
                {
                    trap.ReleaseEarly();
                    m_ForwardTouches = true;
                    m_PlayerController.OnTouchBegan(m_Touch);
                    return true;
                }
                else if (current.HitAnimator.CurrentFrame == current.ExitFrame)
                {
                    trap.Release();
                    return true;
                }
                else if (current.HitAnimator.IsComplete && current.ExitFrame < 0)
                {
                    trap.Release();
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
