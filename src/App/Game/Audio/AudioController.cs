/*
 * Plays clips through a pool of AudioSourceController children. Idle sources sit under this
 * object. Play takes one, or creates one if none is found, and reparents it to the emitter, or to
 * the scene root when no emitter is given. Because a playing source is no longer a child,
 * FindSourceController only finds idle ones, so overlapping sounds each get their own source. Each
 * source moves itself back under this object when its clip ends.
 */
using UnityEngine;

namespace App.Game.Audio
{
    public class AudioController : MonoBehaviour
    {
        public void Play(AudioClip audioClip) 
        {
            // With no transform, the sound is played from the world origin.
            Play(audioClip, null);
        }
    
        public void Play(AudioClip audioClip, Transform transform) 
        {
            if (audioClip != null) {
                AudioSourceController audioSourceController = FindOrCreateSourceController();

                if (transform == null) {
                    // With no parent, the zeroed local values put the source at the world origin
                    // with no rotation and unit scale.
                    audioSourceController.GetComponent<Transform>().parent = null;
                    audioSourceController.GetComponent<Transform>().localPosition = Vector3.zero;
                    audioSourceController.GetComponent<Transform>().localRotation = Quaternion.identity;
                    audioSourceController.GetComponent<Transform>().localScale = Vector3.one;
                } else {
                    // Zeroing the local transform puts the source on the emitter, so the source
                    // moves with it while the clip plays.
                    audioSourceController.GetComponent<Transform>().parent = transform;
                    audioSourceController.GetComponent<Transform>().localPosition = Vector3.zero;
                    audioSourceController.GetComponent<Transform>().localRotation = Quaternion.identity;
                    audioSourceController.GetComponent<Transform>().localScale = Vector3.one;
                }

                AudioSource audioSource = audioSourceController.GetComponent<AudioSource>();

                audioSource.clip = audioClip;
                audioSource.Play();
            }
        }
    
        public AudioSourceController CreateSourceController() 
        {
            // Each new source starts as a child of this object, which marks it as idle in the
            // pool.
            GameObject gameObject = new GameObject();
            gameObject.name = "AudioSourceController";

            Transform transform = gameObject.GetComponent<Transform>();
            transform.parent = GetComponent<Transform>();
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;

            // RequireComponent on AudioSourceController makes Unity add the AudioSource as well.
            return gameObject.AddComponent<AudioSourceController>();
        }

        public AudioSourceController FindSourceController() 
        {
            // Returns an idle source or null. Sources out playing are parented elsewhere and
            // aren't found here.
            return GetComponentInChildren<AudioSourceController>();
        }

        public AudioSourceController FindOrCreateSourceController() 
        {
            AudioSourceController audioSourceController = FindSourceController();
            if (audioSourceController == null) {
                audioSourceController = CreateSourceController();
            }

            return audioSourceController;
        }
    
    }
}
