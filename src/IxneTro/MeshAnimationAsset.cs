/*
 * A mesh animation: its frames, one mesh each, played at FrameRate frames per second, and the
 * audio clips that go with its frames. Duration is the frame count over the frame rate, in seconds.
 */
using UnityEngine;

namespace IxneTro {

    public class MeshAnimationAsset : ScriptableObject {
        [SerializeField] private Mesh[] m_Frames = new Mesh[0];
        [SerializeField] private float m_FrameRate = 30f;
        [SerializeField] private MeshAnimationAudio m_Audio;

        public Mesh[] Frames {
            get { return m_Frames; }
            set { m_Frames = value; }
        }

        public float FrameRate {
            get { return m_FrameRate; }
            set { m_FrameRate = value; }
        }

        public MeshAnimationAudio Audio {
            get { return m_Audio; }
            set { m_Audio = value; }
        }

        public float Duration {
            get { return m_Frames.Length / m_FrameRate; }
        }
    }

}
