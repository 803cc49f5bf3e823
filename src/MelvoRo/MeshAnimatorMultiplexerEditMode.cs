/*
 * Multiplexer edit scope: Animator, the default, or Everything.
 */
namespace MelvoRo {
	public enum MeshAnimatorMultiplexerEditMode {
		Animator,
		Everything
	}
}
