/*
 * Stand-ins for Unity's static services: Time (advanced by Host.Step), Input (the mouse, fed by
 * Host.SetMouse), Screen (sized by Host.SetScreenSize), Application (frame rate and level loading
 * through the scene builders the host registered), Resources (what the host registered), PlayerPrefs
 * (in memory) and Debug (to the console).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static int frameCount { get; set; }
	}

	public static class Input {
		private static bool s_Held, s_Down, s_Up, s_Pressed;
		private static Vector3 s_Position, s_PendingPosition;

		public static Vector3 mousePosition {
			get { return s_Position; }
		}

		/// <summary>
		/// Only button 0, the fed mouse, is ever down here. Any other button gives false, unlike
		/// Unity, which also tracks the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) {
			return button == 0 && s_Down;
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && s_Held;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && s_Up;
		}

		internal static void Feed(Vector2 position, bool pressed) {
			s_PendingPosition = position;
			s_Pressed = pressed;
		}

		internal static void BeginFrame() {
			s_Down = s_Pressed && !s_Held;
			s_Up = !s_Pressed && s_Held;
			s_Held = s_Pressed;
			s_Position = s_PendingPosition;
		}

		internal static void Clear() {
			s_Held = s_Down = s_Up = s_Pressed = false;
			s_Position = s_PendingPosition = Vector3.zero;
		}
	}

	public static class Screen {
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		internal static void Clear() {
			width = 1024;
			height = 768;
			orientation = ScreenOrientation.LandscapeLeft;
			autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}

	public static class Application {
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) {
			Host.LoadLevel(name);
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object asset;
			return s_Assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object {
			Object asset = Load(path);
			if (asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T))) {
				return (T) (object) ((GameObject) asset).GetComponent(typeof(T));
			}
			return asset as T;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object {
			return new ResourceRequest { m_Asset = Load<T>(path), m_DoneFrame = Time.frameCount + 1 };
		}

		/// <summary>
		/// Frees nothing in this stub, unlike Unity, which unloads assets nothing references. It
		/// only returns an operation that is done next frame.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() {
			return new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held only in memory and cleared by Host.Reset, unlike Unity, which saves preferences
		/// across runs.
		/// </summary>
		internal static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) {
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			s_Ints[key] = value;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
