using App.Game.Flows;
using App.Game.Triggers;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps to release when the hit animation of the current element
    /// is complete. This condition should only be used on the final element in a flow and
    /// used following elements must be set to null.
    /// </summary>
    public class ReleaseOnLastElementCondition : ReleaseCondition
    {
        #region ReleaseCondition

        public override bool Apply(TrapController trap)
        {
            var current = trap.Flow.Current;
            var next = trap.Flow.Next;
            if (trap.State == TrapState.Trapped && current != null && next == null)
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
