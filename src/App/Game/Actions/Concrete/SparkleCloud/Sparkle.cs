/*
 * Per-quad state of one sparkle: its mesh-space center, current color, on and off colors, delay,
 * state and twinkle phase.
 */
using UnityEngine;

namespace App.Game.Actions.Concrete.SparkleCloud
{
	public class Sparkle
	{
		public Vector3 Center; 
		
		public Color Color;
		
		public Color ColorOff;
		
		public Color ColorOn;
		
		public float Delay;
		
		public SparkleState State;
		
		public float TwinkleOffset;
	}
}
