/*
 * Pooled sound player. Awake sets the spatial blend to 0.5, halfway between 2D and 3D, and turns
 * off play-on-awake. Every frame in which nothing is playing, it clears its clip and moves back
 * under the AudioController, so FindSourceController can hand it out again.
 */
using App.Game;
using UnityEngine;

namespace App.Game.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceController : MonoBehaviour
    {
        private GameController m_GameController;

        public AudioController AudioController {
            get {
                return GameController.AudioController;
            } 
        }

        public GameController GameController {
            get {
                // Looked up once and cached. Later calls keep returning it even after the object
                // is reparented away from the game hierarchy.
                m_GameController = m_GameController ?? GetComponentInParent<GameController>();
                return m_GameController;
            }
        }
    
        public void Awake() 
        {
            AudioSource audioSource = GetComponent<AudioSource>();
        
            audioSource.spatialBlend = 0.5f;
            audioSource.playOnAwake = false;
        }

        public void Update() 
        {
            AudioSource audioSource = GetComponent<AudioSource>();

            if (!audioSource.isPlaying) {
                GetComponent<AudioSource>().clip = null;
                // This reparenting is what returns the source to the pool; a source left elsewhere
                // would never be found again.
                GetComponent<Transform>().parent = AudioController.GetComponent<Transform>();
                // This sets the world position, not the local one.
                GetComponent<Transform>().position = Vector3.zero;
            }
        }
    
    }
}
