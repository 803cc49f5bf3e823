/*
 * Decides when a finished seagull sensor may go back to idle, using different tests depending on
 * which flow element is current.
 */
using App.Game.Actions.Sensors;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Flows;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Seagull
{
	public class SeagullContinueCondition : ContinueCondition
	{
		private int numberOfFramesOffScreen = 0;
		
		public override bool Apply(SensorController sensor)
		{
			if ((sensor.State != SensorState.Done) || (sensor.Flow.Current == null))
			{
				return false;
			}
			// On the first element, it waits until no element of the flow is colliding or
			// touching.
			if (sensor.Flow.Current.name == "Element1")
			{
				foreach (FlowElement element in sensor.Flow.Elements)
				{
					if (element.IsColliding || element.IsTouching)
					{
						return false;
					}
				}
				
				sensor.Idle();
				
				return true;
			}
			// On the second element, it waits until none of the sensor's mesh animators passes the
			// screen test, inactive ones included.
			if (sensor.Flow.Current.name == "Element2")
			{
				Camera camera = sensor.CameraController.GetComponent<Camera>();
				
				MeshAnimator[] meshAnimators = sensor.GetComponentsInChildren<MeshAnimator>(true);
				
				foreach (MeshAnimator meshAnimator in meshAnimators)
				{
					if (Game.ScreenTest(camera, meshAnimator))
					{
						numberOfFramesOffScreen = 0;
						
						return false;
					}
				}
				
				// Idling needs two consecutive off-screen checks. Any on-screen result resets the
				// counter, and so does idling.
				numberOfFramesOffScreen++;
				
				if (numberOfFramesOffScreen > 1)
				{
					numberOfFramesOffScreen = 0;
					
					sensor.Idle();
					
					return true;
				}
			}
			return false;
		}
	}
}
