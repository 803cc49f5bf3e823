/*
 * Analytics mode with fixed values: Unknown 0, Debug 1, Release 2.
 */
namespace GalviBex {
	public enum AnalyticsMode {
		Unknown = 0,
		
		Debug = 1,
		Release = 2
	}
}
