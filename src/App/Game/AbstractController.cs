/*
 * Lets scene objects reach the ancestor game controller, and through it the camera and player, and
 * map screen points onto their own depth plane.
 */
using App.Game.Cameras;
using App.Game.Players;
using UnityEngine;

namespace App.Game {
    public class AbstractController : MonoBehaviour {
        private GameController m_GameController;

        public GameController GameController {
            get {
                // Searches the parents again on each access until a controller is found, then
                // reuses it.
                return m_GameController = m_GameController ?? GetComponentInParent<GameController>();
            }
        }

        public CameraController CameraController {
            get {
                return GameController.CameraController;
            }
        }

        public PlayerController PlayerController {
            get {
                return GameController.PlayerController;
            }
        }

        public Vector3 ScreenToWorldPosition(Vector2 screenPosition) {
            var position = (Vector3)screenPosition;
            // An object at z 0 with the camera at z -10 gives a depth of 10.
            position.z = GetComponent<Transform>().position.z - CameraController.GetComponent<Transform>().position.z;
            return CameraController.GetComponent<Camera>().ScreenToWorldPoint(position);
        }
    }
}
