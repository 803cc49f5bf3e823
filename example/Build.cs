/*
 * The editor's part of making a scene, for the host: objects under a root, the serialized values a
 * scene file would hold, and blank placeholder art (quads, silent clips).
 */
using System;
using System.Reflection;
using IxneTro;
using UnityEngine;

namespace Example {
	public static class Build {
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// A root that stays inactive while its tree is built, so that Awake runs once it is whole.
		public static GameObject Root(string name) {
			var root = new GameObject(name);
			root.SetActive(false);
			return root;
		}

		public static GameObject Node(string name, Transform parent, Vector3 localPosition = default(Vector3)) {
			var node = new GameObject(name);
			node.transform.SetParent(parent, false);
			node.transform.localPosition = localPosition;
			return node;
		}

		// Adds a component and sets its serialized values: field name, value, field name, value...
		public static T Add<T>(GameObject node, params object[] values) where T : Component {
			var component = node.AddComponent<T>();
			for (int i = 0; i < values.Length; i += 2) {
				Set(component, (string) values[i], values[i + 1]);
			}
			return component;
		}

		// Sets a field or property by name, private ones and those of base classes included.
		public static void Set(object target, string name, object value) {
			for (Type type = target.GetType(); type != null; type = type.BaseType) {
				FieldInfo field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (field != null) {
					field.SetValue(target, value);
					return;
				}
				PropertyInfo property = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (property != null) {
					property.SetValue(target, value);
					return;
				}
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		public static T Get<T>(object target, string name) {
			for (Type type = target.GetType(); type != null; type = type.BaseType) {
				FieldInfo field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (field != null) {
					return (T) field.GetValue(target);
				}
				PropertyInfo property = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (property != null) {
					return (T) property.GetValue(target);
				}
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		// A blank square of the given size, centred on its origin.
		public static Mesh Quad(float size = 1f) {
			float h = size * 0.5f;
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-h, -h, 0f), new Vector3(h, -h, 0f), new Vector3(h, h, 0f), new Vector3(-h, h, 0f) };
			mesh.colors = new[] { Color.white, Color.white, Color.white, Color.white };
			return mesh;
		}

		public static Material Material() {
			return new Material(Shader.Find("Unlit/Transparent"));
		}

		// A mesh animation of blank frames.
		public static MeshAnimationAsset Animation(int frames, float frameRate = 30f, float size = 1f) {
			var asset = ScriptableObject.CreateInstance<MeshAnimationAsset>();
			var meshes = new Mesh[frames];
			for (int i = 0; i < frames; i++) {
				meshes[i] = Quad(size);
			}
			asset.Frames = meshes;
			asset.FrameRate = frameRate;
			return asset;
		}

		// A visible quad with a material, the plainest drawn object.
		public static GameObject Sprite(string name, Transform parent, Vector3 localPosition = default(Vector3), float size = 1f) {
			GameObject node = Node(name, parent, localPosition);
			node.AddComponent<MeshFilter>().sharedMesh = Quad(size);
			node.AddComponent<MeshRenderer>().sharedMaterial = Material();
			return node;
		}

		// A MeshAnimator with blank frames, set in the scene as the animation or, given a path, loaded
		// from the resources.
		public static MeshAnimator Animator(string name, Transform parent, int frames, string resourcePath = null, float frameRate = 30f) {
			GameObject node = Node(name, parent);
			node.AddComponent<MeshRenderer>().sharedMaterial = Material();
			var animator = node.AddComponent<MeshAnimator>();
			MeshAnimationAsset asset = Animation(frames, frameRate);
			if (resourcePath == null) {
				Set(animator, "m_Animation", asset);
			} else {
				Set(animator, "m_ResourcePath", resourcePath);
				Host.RegisterResource(resourcePath, asset);
			}
			return animator;
		}

		// A silent clip of the given length.
		public static AudioClip Clip(float seconds, string name = "clip") {
			return AudioClip.Create(name, (int) (seconds * 44100), 1, 44100, false);
		}
	}
}
