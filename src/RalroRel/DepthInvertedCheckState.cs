/*
 * Depth inverted check steps Begin, Render, End and Complete, after the default Unknown.
 */
namespace RalroRel {
	public enum DepthInvertedCheckState {
		Unknown,
		
		Begin,
		Render,
		End,
		Complete
	}
}
