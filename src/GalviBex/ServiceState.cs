/*
 * Service states with fixed values: Unknown 0, Loading 1, Complete 2, Error 3.
 */
namespace GalviBex {
	public enum ServiceState {
		Unknown = 0,
		
		Loading = 1,
		Complete = 2,
		Error = 3
	}
}
