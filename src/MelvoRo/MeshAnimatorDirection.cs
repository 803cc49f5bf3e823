/*
 * Playback direction: Forward, the default, or Reverse.
 */
namespace MelvoRo {
	public enum MeshAnimatorDirection {
		Forward,
		Reverse
	}
}
