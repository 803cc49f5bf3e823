/*
 * One serializable marker keyframe: an active flag, with 2D position, rotation, scale and skew,
 * all stored as public fields.
 */
using System;

namespace MelvoRo {

	[Serializable]
	public struct MarkerAnimationFrame {
		[UnityEngine.SerializeField]
		public bool Active;
		[UnityEngine.SerializeField]
		public UnityEngine.Vector2 Position;
		[UnityEngine.SerializeField]
		public float Rotation;
		[UnityEngine.SerializeField]
		public UnityEngine.Vector2 Scale;
		[UnityEngine.SerializeField]
		public UnityEngine.Vector2 Skew;
	}
}
