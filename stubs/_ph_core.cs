using System;
namespace UnityEngine {
public class Object { public static implicit operator bool(Object o) => (object)o != null; }
public class Component : Object {}
public class Behaviour : Component {}
public class MonoBehaviour : Behaviour {}
public class ScriptableObject : Object {}
public class GameObject : Object {}
public class Transform : Component, System.Collections.IEnumerable { public System.Collections.IEnumerator GetEnumerator() => null; }
public class Coroutine {}
public class YieldInstruction {}
public class WaitForSeconds : YieldInstruction { public WaitForSeconds(float s){} }
public class WaitForFixedUpdate : YieldInstruction {}
public static class Time {}
public static class Input {}
public static class Screen {}
public static class Application {}
public static class Resources {}
public static class PlayerPrefs {}
public static class Debug {}
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
public class SerializeField : Attribute {}
public class HideInInspector : Attribute {}
public class PropertyAttribute : Attribute {}
public class RangeAttribute : PropertyAttribute { public RangeAttribute(float a, float b){} }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t){} }
public class ContextMenu : Attribute { public ContextMenu(string s){} }
public class ExecuteInEditMode : Attribute {}
}
