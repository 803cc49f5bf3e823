// Stand-in for Unity's legacy AnimationState: the playback of one clip in an Animation (enabled,
// weight, time, speed). An enabled state advances with its Animation each frame.
namespace UnityEngine
{
    public class AnimationState
    {
        private readonly AnimationClip m_Clip;

        public bool enabled;
        public float weight;
        public float time;
        public float speed = 1f;

        internal AnimationState(AnimationClip clip)
        {
            m_Clip = clip;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public float length
        {
            get { return m_Clip.length; }
        }

        public float normalizedTime
        {
            set { time = value * length; }
        }
    }
}
