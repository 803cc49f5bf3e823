/*
 * Provides a MeshAnimation through a read-only Animation property.
 */
namespace MelvoRo {
	public interface IMeshAnimatorSource {
		MeshAnimation Animation { get; }
	}
}
