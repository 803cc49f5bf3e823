/*
 * Device class for scaling: Unknown 0, Phone 1, Tablet 2.
 */
namespace ZenneVex {
	public enum ScaleDevice {
		Unknown = 0,
		
		Phone = 1,
		Tablet = 2
	}
}
