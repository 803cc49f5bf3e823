/*
 * The scene's service controller: Instance is the one found in the scene (null when there is
 * none), and Native is the device's native bridge.
 */
using UnityEngine;

namespace GalviBex {
	public class Controller : MonoBehaviour {
		private static Controller	s_Instance;

		[System.NonSerialized]	private NativeBridge	m_Native	= new NativeBridge();

		public static Controller Instance {
			get {
				if(s_Instance == null) {
					s_Instance	= FindObjectOfType<Controller>();
				}
				return s_Instance;
			}
		}

		public NativeBridge Native {
			get { return this.m_Native; }
		}
	}
}
