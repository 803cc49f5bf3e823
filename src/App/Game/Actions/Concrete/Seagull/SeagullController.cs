/*
 * Seagull sensor that a submarine trap can hide and bring back. When its flow has no next element
 * it flips its facing. At frame 48 of the second element's hit animation it marks itself done,
 * stops its mesh set and spawns a flying clone of the second element's done mesh.
 */
using UnityEngine;

using App.Game.Actions.Sensors;

using IxneTro;

namespace App.Game.Actions.Concrete.Seagull
{
	public class SeagullController : SensorController
	{
		[System.NonSerialized]
		public bool BelongsToSubmarine;
		
		[SerializeField]
		public bool ShouldChangeDirection;
		private MeshAnimator m_DoneAnimator2;
		
		private MeshAnimator m_HitAnimator2;
		
		public void BeginSubmarine()
		{
			Hide();
		}
		
		public void EndSubmarine()
		{
			Flow.Rewind();
			
			Appear();
		}
		
		public override void Idle()
		{
			// The facing flips only when idling with no next flow element.
			if (this.Flow.Next == null)
			{
				ChangeDirection();
			}
			
			base.Idle();
		}
		
		public override void Awake()
		{
			base.Awake();
			// Both animators are looked up once. OnMeshAnimatorFrame compares the hit animator by
			// reference, and CreateFlyingSeagull clones the done animator's object.
			this.m_DoneAnimator2 = MeshSet.FindAnimator("Element2/Done");
			this.m_HitAnimator2 = MeshSet.FindAnimator("Element2/Hit");
		}
		
		public override void OnMeshAnimatorFrame(MeshAnimator animator)
		{
			base.OnMeshAnimatorFrame(animator);
			
			if ((State == SensorState.Hit) && (animator == m_HitAnimator2) && (animator.CurrentFrame == 48))
			{
				Done();
				
				MeshSet.Stop(string.Empty);
				
				CreateFlyingSeagull();
			}
		}
		
		public void ChangeDirection()
		{
			if (ShouldChangeDirection)
			{
				Vector3 euler = GetComponent<Transform>().localEulerAngles;
				// Toggles the y angle between 0 and 180; any other starting angle becomes 0.
				euler.y = (euler.y == 0f) ? 180 : 0;
				
				GetComponent<Transform>().localEulerAngles = euler;
			}
		}
		
		public void CreateFlyingSeagull()
		{
			MeshAnimator meshAnimator = this.m_DoneAnimator2;
			
			GameObject doneObject = meshAnimator.gameObject;
			
			// The clone gets the done object's parent and local position.
			// FlyingSeagullController.Start later moves it under the game controller.
			GameObject clone = GameObject.Instantiate(doneObject);
			clone.name = "FlyingSeagull";
			clone.GetComponent<Transform>().parent = doneObject.GetComponent<Transform>().parent;
			clone.GetComponent<Transform>().localPosition = doneObject.GetComponent<Transform>().localPosition;
			
			MeshAnimator animator = clone.GetComponent<MeshAnimator>();
			
			animator.Animation = meshAnimator.Animation;
			
			FlyingSeagullController flyingSeagull = clone.AddComponent<FlyingSeagullController>();
			// Direction is -1 when turned past 90 degrees about y (for example 180 after
			// ChangeDirection), otherwise +1. The flying controller multiplies its horizontal step
			// by this value.
			flyingSeagull.Direction = (GetComponent<Transform>().localEulerAngles.y > 90f) ? -1 : 1;
		}
	}
}
