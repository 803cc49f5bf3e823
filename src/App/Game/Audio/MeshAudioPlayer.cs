/*
 * Ties mesh-animation frames to sound. On every frame event it asks the animation's audio data for
 * the clips at the current frame index. It plays each clip through the game's AudioController,
 * attached to this object's transform so the sound follows it. The play and stop events are
 * ignored.
 */
using App.Game;
using IxneTro;
using UnityEngine;

namespace App.Game.Audio
{
    public class MeshAudioPlayer : MonoBehaviour, IMeshAnimatorDelegate
    {
        private GameController m_GameController;

        public GameController GameController {
            get {
                m_GameController = m_GameController ?? GetComponentInParent<GameController>();
                return m_GameController;
            }
        }
        
        public void OnMeshAnimatorPlay(MeshAnimator animator) 
        {
        }
    
        public void OnMeshAnimatorFrame(MeshAnimator animator) 
        {
            AudioClip[] audioClips = null;

            if (animator.Animation != null && animator.Animation.Audio != null) {
                // Returns the clips for this frame index, if any; no audio data means silence.
                audioClips = animator.Animation.Audio.GetAudioClips(animator.CurrentIndex);
            }
        
            if (audioClips != null) {
                foreach (AudioClip audioClip in audioClips) {
                    // Each clip draws its own pooled source, so several clips on one frame play
                    // together.
                    GameController.AudioController.Play(audioClip, GetComponent<Transform>());
                }
            }
        }

        public void OnMeshAnimatorStop(MeshAnimator animator) 
        {
        }
    }
}
