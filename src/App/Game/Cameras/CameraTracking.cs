/*
 * Keeps its Animation posed at the first frame of the clip from the moment it wakes, in the editor
 * too, thanks to ExecuteInEditMode. CameraBlocking samples the same clip to find its end points,
 * and CameraController plays it to move the camera.
 */
using UnityEngine;

namespace App.Game.Cameras 
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Animation))]
    public class CameraTracking : MonoBehaviour
    {
        [SerializeField]
        private float _time;

        public float Time {
            get { 
                return _time; 
            }
            set {
                _time = value;
            }
        }
    
        public void Awake() 
        {
            Animation animation = GetComponent<Animation>();
            if (animation == null) {
                return;
            }
            
            AnimationClip clip = animation.clip;
            // Nothing is sampled if there is no clip or the clip's length is zero.
            if (clip == null || clip.length == 0.0f) {
                return;
            }

            AnimationState state = animation[clip.name];
            state.enabled = true;
            state.weight = 1.0f;
            
            state.normalizedTime = 0.0f;
            // Sample applies the start pose at once, without waiting for playback.
            animation.Sample();
            state.enabled = false;
        }

        public void Update()
        {
        }
    }
}
