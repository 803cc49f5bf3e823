/*
 * A scene component that holds the store identifier and clears it to null when reset in the
 * editor.
 */
using UnityEngine;

namespace GalviBex {
	public class iOSOptions : MonoBehaviour {
		[SerializeField]	public string AppStoreId;

		void Reset() {
			this.AppStoreId	= null;
		}
	}
}
