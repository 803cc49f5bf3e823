/*
 * Scale presets with fixed values: None 0, Phone 1, Tablet 2, Custom 3.
 */
namespace ZenneVex {
	public enum ScalePreset {
		None = 0,
		
		Phone = 1,
		Tablet = 2,
		Custom = 3
	}
}
