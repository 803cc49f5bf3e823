/*
 * Stand-in for Unity's MonoBehaviour: the base of the game's scripts. The engine (Host) sends its
 * messages by name; this class adds coroutines (by IEnumerator or by method name) and Invoke.
 */
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableSent;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = Host.FindMethod(GetType(), methodName);
			if (method == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] arguments = method.GetParameters().Length == 1 ? new object[] { value } : null;
			return Host.StartCoroutine(this, (IEnumerator) method.Invoke(this, arguments), methodName);
		}

		public void StopCoroutine(string methodName) {
			Host.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines() {
			Host.StopCoroutines(this, null);
		}

		public void Invoke(string methodName, float time) {
			Host.Invoke(this, methodName, time);
		}
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only constructs the object, so it gets no Awake or OnEnable here, unlike Unity, which
		/// sends both to a new ScriptableObject.
		/// </summary>
		public static ScriptableObject CreateInstance(System.Type type) {
			return (ScriptableObject) System.Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T) CreateInstance(typeof(T));
		}
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Current;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {
	}

	public class AsyncOperation : YieldInstruction {
		internal int m_DoneFrame;

		public bool isDone {
			get { return Time.frameCount >= m_DoneFrame; }
		}

		public int priority { get; set; }
	}

	public class ResourceRequest : AsyncOperation {
		internal Object m_Asset;

		/// <summary>
		/// Gives null until the request is done, unlike Unity, where reading asset early stalls
		/// until the load completes and then returns it.
		/// </summary>
		public Object asset {
			get { return isDone ? m_Asset : null; }
		}
	}
}
