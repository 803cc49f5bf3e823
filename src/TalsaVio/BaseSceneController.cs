/*
 * A scene controller that can leave its scene: NavigateToScene tells every scene controller that
 * this one's scene goes out, then has the engine load the named scene.
 */
using UnityEngine;
using WellaNia;

namespace TalsaVio {
	public class BaseSceneController : SceneController {
		public void NavigateToScene(string sceneName) {
			var _transition	= new SceneTransition();
			foreach(var _sceneController in FindObjectsOfType<SceneController>()) {
				_sceneController.OnSceneDidTransitionOut(this, _transition);
			}
			Application.LoadLevel(sceneName);
		}
	}
}
