using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// A condition used by traps to continue when a currently presented element
    /// has finished and is no longer visible on screen.
    /// </summary>
    public class IdleWhenCurrentElementNotVisibleConditionAlienEyes : ContinueCondition
    {
        /// <summary>Alien Eyes object that will be turned off when the condition has been met.</summary>
        public GameObject m_AlienEyesTracking;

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
                var camera = trap.CameraController.GetComponent<Camera>();
                var animators = trap.GetComponentsInChildren<MeshAnimator>(false);
                foreach (var animator in animators)
                {
                    if (Game.ScreenTest(camera, animator))
                    {
                        return false;
                    }
                }
                m_AlienEyesTracking.SetActive(false);
                trap.Idle();
                return true;
            }
            return false;
        }

        #endregion
    }
}
