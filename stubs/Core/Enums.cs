/*
 * Stand-in for the Unity enums and attributes that the scripts name. The attributes only mark fields
 * and classes; RequireComponent is honoured by GameObject.AddComponent.
 */
using System;

namespace UnityEngine {
	[Flags]
	public enum HideFlags {
		None = 0,
		DontSave = 52
	}

	/// <summary>
	/// Unity's TouchPhase also has Stationary between Moved and Ended, which this stub lacks.
	/// </summary>
	public enum TouchPhase {
		Began,
		Moved,
		Ended,
		Canceled
	}

	public enum ScreenOrientation {
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute {
	}

	public sealed class RangeAttribute : PropertyAttribute {
		public RangeAttribute(float min, float max) {
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}
}
