/*
 * Service mode with fixed values: Unknown 0, Local 1, Debug 2, Release 3.
 */
namespace GalviBex {
	public enum ServiceMode {
		Unknown = 0,
		
		Local = 1,
		Debug = 2,
		Release = 3
	}
}
