/*
 * Stand-in for Unity's Instantiate: clones a GameObject tree with its components. A script's public
 * and [SerializeField] fields are copied as Unity serializes them (lists, arrays and [Serializable]
 * classes copied deep); an engine component's fields are copied except [NonSerialized] ones.
 * References to objects inside the cloned tree point at their clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				// A source that is neither a GameObject nor a component keeps the original's name
				// here, whereas Unity's Instantiate appends (Clone) to the name of such a copy
				// too.
				var copy = (Object) RuntimeHelpers.GetUninitializedObject(original.GetType());
				CopyFields(original, copy, map, typeof(Object));
				copy.name = original.name;
				copy.m_Destroyed = false;
				return copy;
			}
			GameObject clone = CreateTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map)) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyComponent((Component) pair.Key, (Component) pair.Value, map);
				}
			}
			if (position.HasValue) {
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation.Value;
			}
			if (source.m_ActiveSelf) {
				clone.SetActive(true);
			}
			return map[original];
		}

		private static GameObject CreateTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var clone = new GameObject(source.name);
			clone.m_ActiveSelf = parent != null && source.m_ActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component component in source.m_Components) {
				if (component is Transform || component.m_Destroyed) {
					continue;
				}
				var copy = (Component) Activator.CreateInstance(component.GetType(), true);
				copy.m_GameObject = clone;
				clone.m_Components.Add(copy);
				map[component] = copy;
			}
			foreach (Transform child in source.transform.m_Children) {
				CreateTree(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		private static void CopyComponent(Component source, Component copy, Dictionary<Object, Object> map) {
			if (source is Behaviour) {
				((Behaviour) copy).m_Enabled = ((Behaviour) source).m_Enabled;
			}
			CopyFields(source, copy, map, source is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component));
		}

		private static void CopyFields(object source, object copy, Dictionary<Object, Object> map, Type stop) {
			bool script = stop == typeof(MonoBehaviour) || !(source is Object);
			for (Type type = source.GetType(); type != null && type != stop && type != typeof(object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(Fields)) {
					if (field.IsNotSerialized || field.IsInitOnly && script) {
						continue;
					}
					if (script && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) {
						continue;
					}
					if (script && !IsSerializable(field.FieldType)) {
						continue;
					}
					field.SetValue(copy, script ? CopyValue(field.GetValue(source), map) : Remap(field.GetValue(source), map));
				}
			}
		}

		private static bool IsSerializable(Type type) {
			if (type.IsArray) {
				return IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			// Any struct passes this test, but Unity serializes a custom struct only when it is
			// marked [Serializable]; nested lists or arrays also pass here, though Unity does not
			// serialize them.
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| type.IsValueType || type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			Object target;
			return value is Object && map.TryGetValue((Object) value, out target) ? target : value;
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map) {
			// A null field of a [Serializable] class type stays null in this stub, whereas Unity's
			// serializer fills such a field with a new instance.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) {
				return value;
			}
			if (value is Object) {
				return Remap(value, map);
			}
			if (value is Array) {
				var array = (Array) ((Array) value).Clone();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return array;
			}
			if (value is IList) {
				var list = (IList) Activator.CreateInstance(value.GetType());
				foreach (object item in (IList) value) {
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			if (value.GetType().IsValueType) {
				return value;
			}
			object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
			CopyFields(value, copy, map, typeof(object));
			return copy;
		}
	}
}
