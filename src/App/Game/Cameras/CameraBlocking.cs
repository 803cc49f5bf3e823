/*
 * Holds the camera's entry and exit points and its tracking path for one blocking area. Setup runs
 * on Awake and finds or creates the children CameraIn, CameraOut and CameraTracking, with new ones
 * placed at this object's x and y at z -7.5. It then samples the tracking animation at its first
 * and last frame to move CameraIn and CameraOut onto the path's ends. CameraController reads
 * InPosition and OutPosition for Trap and Release and follows Tracking's transform.
 */
using UnityEngine;

namespace App.Game.Cameras 
{
    public class CameraBlocking : MonoBehaviour
    {
        public void Awake() 
        {
            Setup();
        }

        public Vector3 InPosition {
            get {
                Vector3 position = InTransform.position;
                // A positive z is flipped to negative, so 7.5 becomes -7.5 and -3 stays -3,
                // keeping the camera on its usual side of the scene.
                position.z = position.z > 0.0f ? -position.z : position.z; // Camera Z

                return position;
            }
        }

        public Transform InTransform {
            get;
            protected set;
        }
    
        public Vector3 OutPosition {
            get {
                Vector3 position = OutTransform.position;
                position.z = position.z > 0.0f ? -position.z : position.z; // Camera Z
            
                return position;
            }
        }

        public Transform OutTransform {
            get;
            protected set;
        }

        public CameraTracking Tracking {
            get;
            protected set;
        }

        public void Setup()
        {
            // The names matter: on later runs Find reuses these children instead of creating
            // duplicates.
            InTransform = FindOrCreateTransform("CameraIn");
            OutTransform = FindOrCreateTransform("CameraOut");
            Tracking = FindOrCreateTracking("CameraTracking");
            
            FindInAndOutPositions();
        }

        private CameraTracking CreateTracking(string name) 
        {
            GameObject gameObject = new GameObject();
            gameObject.name = name;

            Transform transform = gameObject.GetComponent<Transform>();
            transform.parent = GetComponent<Transform>();
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            // World z -7.5 matches the depth CameraController keeps while following the player.
            transform.position = new Vector3(GetComponent<Transform>().position.x, GetComponent<Transform>().position.y, -7.5f);

            // RequireComponent on CameraTracking adds the Animation component, so the lookup below
            // finds one.
            CameraTracking cameraTracking = gameObject.AddComponent<CameraTracking>();

            Animation animation = gameObject.GetComponent<Animation>();
            // Turned off so the clip plays only when CameraController.Trap rewinds and plays it.
            animation.playAutomatically = false;
            
            return cameraTracking;
        }

        private Transform CreateTransform(string name) 
        {
            GameObject gameObject = new GameObject();
            gameObject.name = name;

            Transform transform = gameObject.GetComponent<Transform>();
            transform.parent = GetComponent<Transform>();
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            transform.position = new Vector3(GetComponent<Transform>().position.x, GetComponent<Transform>().position.y, -7.5f);

            return transform;
        }

        private CameraTracking FindTracking(string name) 
        {
            Transform transform = FindTransform(name);
            return transform ? transform.GetComponent<CameraTracking>() : null;
        }
    
        private Transform FindTransform(string name) 
        {
            // Transform.Find only searches direct children by name.
            return GetComponent<Transform>().Find(name);
        }

        private CameraTracking FindOrCreateTracking(string name) 
        {
            CameraTracking tracking = FindTracking(name);
            if (tracking == null) {
                tracking = CreateTracking(name);
            }

            return tracking;
        }
    
        private Transform FindOrCreateTransform(string name) 
        {
            Transform transform = FindTransform(name);
            if (transform == null) {
                transform = CreateTransform(name);
            }

            return transform;
        }

        /// <summary>
        /// Leaves the In and Out points where they were if there is no tracking child, no
        /// Animation, or no clip, or if the clip's length is zero.
        /// </summary>
        private void FindInAndOutPositions()
        {
            // Uses the first CameraTracking found under this object.
            CameraTracking tracking = GetComponentInChildren<CameraTracking>();
            if (tracking == null) {
                return;
            }
            
            Animation animation = tracking.GetComponent<Animation>();
            if (animation == null) {
                return;
            }
            
            AnimationClip clip = animation.clip;
            if (clip == null || clip.length == 0.0f) {
                return;
            }

            AnimationState state = animation[clip.name];
            // The state is enabled at full weight so that Sample applies this clip's pose fully.
            state.enabled = true;
            state.weight = 1.0f;
            
            state.normalizedTime = 0.0f;
            // Sample poses the tracking object at the clip's start; its world position becomes the
            // entry point.
            animation.Sample();
            InTransform.position = tracking.GetComponent<Transform>().position;
            
            state.normalizedTime = 1.0f;
            // After this second sample the tracking object stays at the end pose until Trap moves
            // and replays it.
            animation.Sample();
            OutTransform.position = tracking.GetComponent<Transform>().position;
            state.enabled = false;
        }
    }
}
