/*
 * Controller lifecycle: Started, then scene will and did appear and disappear.
 */
namespace GalviBex {

	public enum ControllerState {
		Unknown,
		
		Started,
		SceneWillAppear,
		SceneDidAppear,
		SceneWillDisappear,
		SceneDidDisappear
	}
}
