/*
 * The audio of a MeshAnimationAsset: the clips that sound at given frame indices. GetAudioClips
 * gives the clips of one frame, or null when that frame has none.
 */
using System;
using UnityEngine;

namespace IxneTro {

    [Serializable]
    public class MeshAnimationAudio {

        [Serializable]
        public class Frame {
            public int Index;
            public AudioClip[] Clips;
        }

        public Frame[] Frames = new Frame[0];

        public AudioClip[] GetAudioClips(int frameIndex) {
            foreach (Frame frame in Frames) {
                if (frame.Index == frameIndex)
                    return frame.Clips;
            }
            return null;
        }
    }

}
