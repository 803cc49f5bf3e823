/*
 * Parents states Loading, Complete and Error, after the default Unknown.
 */
namespace GalviBex {
	public enum ParentsState {
		Unknown,
		
		Loading,
		Complete,
		Error
	}
}
