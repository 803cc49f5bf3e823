// Stand-in for Unity's legacy AnimationState: the playback of one clip in an Animation (enabled,
// weight, time, speed). An enabled state advances with its Animation each frame.
namespace UnityEngine
{
    public class AnimationState
    {
        private readonly AnimationClip m_Clip;
        private readonly string m_Name;

        public bool enabled;
        public float weight;
        public float time;
        public float speed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }

        public string name
        {
            get { return m_Name; }
        }

        public float length
        {
            get { return m_Clip.length; }
        }

        public float normalizedTime
        {
            get { return length == 0f ? 0f : time / length; }
            set { time = value * length; }
        }
    }
}
