/*
 * Stand-in for the host that loads these scripts: Unity's player loop. Not part of Unity's API. A
 * host program (the example, a test) builds objects, then steps frames: fixed steps with their
 * physics, Update, coroutines and invokes, animation, sound and particles, LateUpdate, deferred
 * destroys, visibility, a pending level load. It also feeds the mouse (one finger), registers
 * resources and scene builders by name, sets the screen size and resets the whole world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<float, Action>> s_Invokes = new List<KeyValuePair<float, Action>>();
		private static readonly List<KeyValuePair<float, Object>> s_Destroys = new List<KeyValuePair<float, Object>>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		private static float s_FixedTime;
		private static bool s_InFrame;
		private static string s_PendingLevel;

		// Exceptions thrown by scripts; the engine logs them and goes on, as Unity does.
		public static readonly List<Exception> Errors = new List<Exception>();

		// Steps one frame of the given length.
		public static void Step(float deltaTime) {
			s_InFrame = true;
			Time.frameCount++;
			Time.time += deltaTime;
			Input.BeginFrame();
			RunStarts();
			float frameTime = Time.time;
			while (s_FixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f) {
				s_FixedTime += Time.fixedDeltaTime;
				Time.time = s_FixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Resume(c => c.m_Current is WaitForFixedUpdate);
			}
			Time.time = frameTime;
			Time.deltaTime = deltaTime;
			RunStarts();
			Broadcast("Update");
			RunDue(s_Invokes, invoke => invoke());
			Resume(IsDue);
			Animation.Advance(deltaTime);
			AudioSource.Advance(deltaTime);
			ParticleSystem.Advance(deltaTime);
			Broadcast("LateUpdate");
			RunDue(s_Destroys, DestroyImmediately);
			Renderer.UpdateVisibility();
			s_InFrame = false;
			if (s_PendingLevel != null) {
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadLevelNow(level);
			}
		}

		// Steps frames of the given length until the given time has passed.
		public static void Run(float seconds, float deltaTime = 1f / 60f) {
			for (float elapsed = 0f; elapsed < seconds - 1e-5f; elapsed += deltaTime) {
				Step(deltaTime);
			}
		}

		// One finger on the touch screen, as the mouse: its position in pixels and whether it is down.
		public static void SetMouse(Vector2 position, bool pressed) {
			Input.Feed(position, pressed);
		}

		public static void SetScreenSize(int width, int height) {
			Screen.width = width;
			Screen.height = height;
		}

		// An asset for Resources.Load; a GameObject becomes a prefab: out of the world, never awake.
		public static void RegisterResource(string path, Object asset) {
			if (asset is GameObject) {
				((GameObject) asset).m_IsAsset = true;
			}
			Resources.s_Assets[path] = asset;
		}

		// The builder that makes the objects of a scene when Application.LoadLevel loads it.
		public static void RegisterScene(string name, Action builder) {
			s_Scenes[name] = builder;
		}

		// Sends a message by name to one script, as the editor does (Reset, a context menu item).
		public static void Send(MonoBehaviour target, string methodName) {
			Call(target, methodName, null);
		}

		// Destroys every object without messages and clears time, input, resources, scenes and settings.
		public static void Reset() {
			foreach (GameObject gameObject in s_Objects.ToArray()) {
				gameObject.DestroyNow();
			}
			foreach (Object asset in Resources.s_Assets.Values) {
				asset.DestroyNow();
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Scenes.Clear();
			Resources.s_Assets.Clear();
			PlayerPrefs.s_Ints.Clear();
			Errors.Clear();
			s_FixedTime = 0f;
			s_InFrame = false;
			s_PendingLevel = null;
			Time.time = Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Clear();
			Screen.Clear();
			Application.targetFrameRate = -1;
			Application.loadedLevelName = "";
			Physics.ResetStatics();
			Shader.ResetStatics();
			Camera.ResetStatics();
		}

		internal static void Register(GameObject gameObject) {
			s_Objects.Add(gameObject);
		}

		internal static List<GameObject> Objects() {
			s_Objects.RemoveAll(o => o.m_Destroyed);
			return new List<GameObject>(s_Objects);
		}

		internal static void LoadLevel(string name) {
			if (s_InFrame) {
				s_PendingLevel = name;
			} else {
				LoadLevelNow(name);
			}
		}

		private static void LoadLevelNow(string name) {
			Action builder;
			if (!s_Scenes.TryGetValue(name, out builder)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject gameObject in Objects()) {
				if (gameObject.transform.m_Parent == null && !gameObject.m_DontDestroyOnLoad && !gameObject.m_IsAsset) {
					DestroyImmediately(gameObject);
				}
			}
			Application.loadedLevelName = name;
			builder();
		}

		// Awake and OnEnable, per object, depth first, for what has become active in the hierarchy.
		internal static void Activate(GameObject gameObject) {
			if (!gameObject.activeInHierarchy) {
				return;
			}
			foreach (Component component in gameObject.m_Components.ToArray()) {
				if (component is AudioSource && gameObject.activeInHierarchy) {
					((AudioSource) component).Awaken();
				}
				if (component is MonoBehaviour && !component.m_Destroyed && gameObject.activeInHierarchy) {
					Awaken((MonoBehaviour) component);
				}
			}
			foreach (Transform child in gameObject.transform.m_Children.ToArray()) {
				Activate(child.gameObject);
			}
		}

		internal static void Awaken(MonoBehaviour behaviour) {
			if (!behaviour.m_Awoken) {
				behaviour.m_Awoken = true;
				Call(behaviour, "Awake", null);
			}
			if (behaviour.m_Enabled && behaviour.gameObject.activeInHierarchy && !behaviour.m_Destroyed) {
				Enable(behaviour);
			}
		}

		internal static void Enable(MonoBehaviour behaviour) {
			if (!behaviour.m_EnableSent) {
				behaviour.m_EnableSent = true;
				Call(behaviour, "OnEnable", null);
			}
		}

		internal static void Disable(MonoBehaviour behaviour) {
			if (behaviour.m_EnableSent) {
				behaviour.m_EnableSent = false;
				Call(behaviour, "OnDisable", null);
			}
		}

		// OnDisable down the tree for what is no longer active; its coroutines stop.
		internal static void Deactivate(GameObject gameObject) {
			foreach (Component component in gameObject.m_Components.ToArray()) {
				if (component is MonoBehaviour) {
					Disable((MonoBehaviour) component);
					StopCoroutines((MonoBehaviour) component, null);
				}
			}
			foreach (Transform child in gameObject.transform.m_Children.ToArray()) {
				Deactivate(child.gameObject);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			s_Destroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		// Runs, in the order they were scheduled, what is due by now, and lets go of it.
		private static void RunDue<T>(List<KeyValuePair<float, T>> scheduled, Action<T> run) {
			foreach (KeyValuePair<float, T> pending in scheduled.ToArray()) {
				if (pending.Key <= Time.time + 1e-5f) {
					scheduled.Remove(pending);
					run(pending.Value);
				}
			}
		}

		private static void DestroyImmediately(Object obj) {
			if (Object.IsNull(obj)) {
				return;
			}
			if (obj is GameObject) {
				var gameObject = (GameObject) obj;
				foreach (Transform child in gameObject.transform.m_Children.ToArray()) {
					DestroyImmediately(child.gameObject);
				}
				foreach (Component component in gameObject.m_Components.ToArray()) {
					if (!(component is Transform)) {
						DestroyImmediately(component);
					}
				}
				Transform parent = gameObject.transform.m_Parent;
				if (parent != null) {
					parent.m_Children.Remove(gameObject.transform);
				}
			} else if (obj is MonoBehaviour) {
				var behaviour = (MonoBehaviour) obj;
				Disable(behaviour);
				StopCoroutines(behaviour, null);
				if (behaviour.m_Awoken) {
					Call(behaviour, "OnDestroy", null);
				}
				behaviour.gameObject.m_Components.Remove(behaviour);
			} else if (obj is Component) {
				((Component) obj).gameObject.m_Components.Remove((Component) obj);
			}
			obj.DestroyNow();
		}

		private static bool IsRunning(MonoBehaviour behaviour) {
			return !behaviour.m_Destroyed && behaviour.m_Awoken && behaviour.m_Enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static List<MonoBehaviour> Behaviours() {
			var behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in Objects()) {
				foreach (Component component in gameObject.m_Components) {
					if (component is MonoBehaviour) {
						behaviours.Add((MonoBehaviour) component);
					}
				}
			}
			return behaviours;
		}

		private static void RunStarts() {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (!behaviour.m_Started && IsRunning(behaviour)) {
					behaviour.m_Started = true;
					object routine = Call(behaviour, "Start", null);
					if (routine is IEnumerator && IsRunning(behaviour)) {
						StartCoroutine(behaviour, (IEnumerator) routine, null);
					}
				}
			}
		}

		private static void Broadcast(string methodName) {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.m_Started && IsRunning(behaviour)) {
					Call(behaviour, methodName, null);
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string methodName) {
			string key = type.FullName + "." + methodName;
			MethodInfo found;
			if (!s_Methods.TryGetValue(key, out found)) {
				for (Type current = type; current != null && found == null; current = current.BaseType) {
					foreach (MethodInfo method in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (method.Name == methodName && method.GetParameters().Length <= 1 && !method.IsGenericMethod) {
							found = method;
							break;
						}
					}
				}
				s_Methods[key] = found;
			}
			return found;
		}

		// Calls a script's method by name, with the argument when it takes one; logs what it throws.
		internal static object Call(MonoBehaviour behaviour, string methodName, object argument) {
			MethodInfo method = FindMethod(behaviour.GetType(), methodName);
			if (method == null) {
				return null;
			}
			try {
				return method.Invoke(behaviour, method.GetParameters().Length == 1 ? new object[] { argument } : null);
			} catch (TargetInvocationException exception) {
				Report(exception.InnerException);
				return null;
			}
		}

		private static void Report(Exception exception) {
			Errors.Add(exception);
			Console.Error.WriteLine(exception);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName) {
			foreach (Coroutine coroutine in s_Coroutines.ToArray()) {
				if (coroutine.m_Owner == (object) owner && (methodName == null || coroutine.m_MethodName == methodName)) {
					Finish(coroutine);
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay) {
			s_Invokes.Add(new KeyValuePair<float, Action>(Time.time + delay, () => {
				if (!owner.m_Destroyed && owner.gameObject.activeInHierarchy) {
					Call(owner, methodName, null);
				}
			}));
		}

		private static bool IsDue(Coroutine coroutine) {
			object current = coroutine.m_Current;
			if (current is WaitForSeconds) {
				return Time.time >= coroutine.m_ResumeTime - 1e-5f;
			}
			if (current is AsyncOperation) {
				return ((AsyncOperation) current).isDone;
			}
			if (current is WaitForFixedUpdate || current is Coroutine) {
				return false;
			}
			return Time.frameCount >= coroutine.m_ResumeFrame;
		}

		private static void Resume(Predicate<Coroutine> due) {
			foreach (Coroutine coroutine in s_Coroutines.ToArray()) {
				if (!coroutine.m_Done && due(coroutine)) {
					Advance(coroutine);
				}
			}
		}

		// Runs a coroutine to its next yield and notes what it waits for.
		private static void Advance(Coroutine coroutine) {
			while (!coroutine.m_Done) {
				bool more;
				try {
					more = coroutine.m_Routine.MoveNext();
				} catch (Exception exception) {
					Report(exception);
					more = false;
				}
				if (!more || coroutine.m_Done) {
					Finish(coroutine);
					return;
				}
				object current = coroutine.m_Routine.Current;
				coroutine.m_Current = current;
				if (current is Coroutine && ((Coroutine) current).m_Done) {
					continue;
				}
				if (current is WaitForSeconds) {
					coroutine.m_ResumeTime = Time.time + ((WaitForSeconds) current).m_Seconds;
				}
				coroutine.m_ResumeFrame = Time.frameCount + 1;
				return;
			}
		}

		private static void Finish(Coroutine coroutine) {
			if (coroutine.m_Done) {
				return;
			}
			coroutine.m_Done = true;
			s_Coroutines.Remove(coroutine);
			foreach (Coroutine waiting in s_Coroutines.ToArray()) {
				if (waiting.m_Current == (object) coroutine && !waiting.m_Done) {
					Advance(waiting);
				}
			}
		}
	}
}
