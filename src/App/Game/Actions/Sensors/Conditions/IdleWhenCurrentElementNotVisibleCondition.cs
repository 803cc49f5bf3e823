/*
 * In Done, idles the sensor when its flow has no current element, or when none of the active
 * MeshAnimators under the sensor passes Game.ScreenTest against the sensor camera; one animator on
 * screen keeps it Done.
 */
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Sensors.Conditions
{
    public class IdleWhenCurrentElementNotVisibleCondition : ContinueCondition
    {
        // c.f. http://answers.unity3d.com/questions/8003/how-can-i-know-if-a-gameobject-is-seen-by-a-specifi.html
        public override bool Apply(SensorController sensor)
        {
            if (sensor.State == SensorState.Done)
            {
                var element = sensor.Flow.Current;
                if (element == null)
                {
                    sensor.Idle();
                    return true;
                }

                Camera camera = sensor.CameraController.GetComponent<Camera>();
                // Passing false leaves inactive animators out of the screen test.
                var animators = sensor.GetComponentsInChildren<MeshAnimator>(false);
                foreach (MeshAnimator animator in animators)
                {
                    if (Game.ScreenTest(camera, animator))
                    {
                        return false;
                    }
                }
                sensor.Idle();
                return true;
            }
            return false;
        }
    }
}
