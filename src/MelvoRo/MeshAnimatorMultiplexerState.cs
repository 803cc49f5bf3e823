/*
 * Multiplexer states Generate and Ready, after the default Unknown.
 */
namespace MelvoRo {

	public enum MeshAnimatorMultiplexerState {
		Unknown,
		
		Generate,
		Ready
	}
}
