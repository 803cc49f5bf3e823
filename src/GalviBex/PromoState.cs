/*
 * Promo states Loading, Complete and Error, after the default Unknown.
 */
namespace GalviBex {
	public enum PromoState {
		Unknown,
		
		Loading,
		Complete,
		Error
	}
}
