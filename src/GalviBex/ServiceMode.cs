/*
 * Lists the backend environments a client can choose, with None first.
 */
using UnityEngine;

namespace GalviBex {
	public enum ServiceMode {
		None,
		Development,
		Staging,
		Production,
		Local,

		Unknown = 0,
		Debug = 2,
		Release = 3
	}
}
