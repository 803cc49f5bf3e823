/*
 * Frame timing mode: Variable, the default, or Fixed.
 */
namespace MelvoRo {
	public enum MeshAnimatorFramerate {
		Variable,
		Fixed
	}
}
