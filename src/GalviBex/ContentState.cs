/*
 * Content visibility cycle TurnOn, On, TurnOff and Off, after the default Unknown.
 */
namespace GalviBex {
	public enum ContentState {
		Unknown,
		
		TurnOn,
		On,
		TurnOff,
		Off,
	}
}
