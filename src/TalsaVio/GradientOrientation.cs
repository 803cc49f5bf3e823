/*
 * Gradient direction: Horizontal, the default, or Vertical.
 */
namespace TalsaVio {
	public enum GradientOrientation {
		Horizontal,
		Vertical
	}
}
