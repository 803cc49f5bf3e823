/*
 * Base of a scene's controller. When it starts, its scene has come in, and every scene controller
 * hears OnSceneDidTransitionIn with it; subclasses override the two notifications to act on a
 * scene coming in or going out.
 */
using UnityEngine;

namespace WellaNia
{
    public class SceneController : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            SceneTransition transition = new SceneTransition();
            foreach (SceneController sceneController in FindObjectsOfType<SceneController>())
                sceneController.OnSceneDidTransitionIn(this, transition);
        }

        public virtual void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition)
        {
        }

        public virtual void OnSceneDidTransitionOut(SceneController sceneController, SceneTransition transition)
        {
        }
    }
}
