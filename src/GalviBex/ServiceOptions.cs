/*
 * A scene component that holds the chosen service mode and defaults to Local when reset in the
 * editor.
 */
using GalviBex;
using UnityEngine;

namespace GalviBex {
	public class ServiceOptions : MonoBehaviour {
		[SerializeField]	public ServiceMode	Mode;

		void Reset() {
			this.Mode	= ServiceMode.Local;
		}
	}
}
