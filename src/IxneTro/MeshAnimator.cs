/*
 * Plays a MeshAnimationAsset by putting its frames one after another into the MeshFilter, at the
 * asset's frame rate, wrapping to the first frame Loop times (negative: for ever) before it stops.
 * The delegate (by default an IMeshAnimatorDelegate on this object) hears when playback starts,
 * every frame shown while playing, none skipped however long the frame was, and when it stops. A
 * play ends at once on the last frame when no wrap is left: that frame is told by the stop alone.
 * The animation is either set directly or loaded from Resources by m_ResourcePath.
 */
using System.Collections;
using UnityEngine;

namespace IxneTro {

    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class MeshAnimator : MonoBehaviour {
        [SerializeField] private MeshAnimationAsset m_Animation;
        [SerializeField] private string m_ResourcePath;
        [SerializeField] private int m_Loop;
        [SerializeField] private bool m_PlayOnStart;
        private IMeshAnimatorDelegate m_Delegate;
        private int m_Index;
        private bool m_IsPlaying;
        private float m_Time;
        private int m_Wraps;
        private MeshAnimationAsset m_LoadedAnimation;

        #region Unity
        private void Awake() {
            if (m_Animation != null)
                Show(m_Index);
        }

        private void Start() {
            if (m_PlayOnStart)
                Play();
        }

        private void Update() {
            if (!m_IsPlaying || m_Animation == null)
                return;
            m_Time += Time.deltaTime;
            while (m_IsPlaying && m_Animation != null && m_Time >= 1f / m_Animation.FrameRate) {
                m_Time -= 1f / m_Animation.FrameRate;
                if (m_Index < LastIndex) {
                    Advance(m_Index + 1);
                } else if (m_Loop < 0 || m_Wraps < m_Loop) {
                    m_Wraps++;
                    Advance(0);
                } else {
                    Stop();
                }
            }
        }
        #endregion

        public MeshAnimationAsset Animation {
            get { return m_Animation; }
            set {
                m_Animation = value;
                m_Time = 0f;
                Show(0);
            }
        }

        public IMeshAnimatorDelegate Delegate {
            get { return m_Delegate; }
            set { m_Delegate = value; }
        }

        public int Loop {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool IsPlaying {
            get { return m_IsPlaying; }
        }

        public bool IsComplete {
            get { return !m_IsPlaying && m_Index == LastIndex; }
        }

        public int CurrentIndex {
            get { return m_Index; }
        }

        public int CurrentFrame {
            get { return m_Index + 1; }
        }

        public int LastIndex {
            get { return FrameCount - 1; }
        }

        public int LastFrame {
            get { return FrameCount; }
        }

        public bool IsLoaded {
            get { return m_Animation != null; }
        }

        // The world bounds of the mesh shown.
        public Bounds Crop {
            get {
                Transform meshTransform = GetComponent<Transform>();
                Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
                if (mesh == null)
                    return new Bounds(meshTransform.position, Vector3.zero);
                Vector3 min = mesh.bounds.min;
                Vector3 max = mesh.bounds.max;
                Bounds crop = new Bounds(meshTransform.TransformPoint(min), Vector3.zero);
                for (int corner = 1; corner < 8; corner++) {
                    crop.Encapsulate(meshTransform.TransformPoint(new Vector3(
                        (corner & 1) == 0 ? min.x : max.x,
                        (corner & 2) == 0 ? min.y : max.y,
                        (corner & 4) == 0 ? min.z : max.z)));
                }
                return crop;
            }
        }

        // Plays on from the frame shown, or from the first once the last was reached.
        public void Play() {
            if (m_IsPlaying)
                return;
            Play(m_Index < LastIndex ? m_Index : 0);
        }

        public void Play(int index) {
            bool wasPlaying = m_IsPlaying;
            m_IsPlaying = true;
            m_Time = 0f;
            m_Wraps = 0;
            if (!wasPlaying && Listener != null)
                Listener.OnMeshAnimatorPlay(this);
            Advance(index);
        }

        public void Stop() {
            Stop(m_Index);
        }

        public void Stop(int index) {
            bool wasPlaying = m_IsPlaying;
            m_IsPlaying = false;
            m_Time = 0f;
            Show(index);
            if (wasPlaying && Listener != null)
                Listener.OnMeshAnimatorStop(this);
        }

        public void Jump(int index) {
            Show(index);
        }

        public Coroutine Load() {
            return Load(0);
        }

        public Coroutine Load(int priority) {
            if (IsLoaded)
                return null;
            return StartCoroutine(LoadCoroutine(priority));
        }

        // Lets go of the animation only if this animator loaded it.
        public void Unload() {
            if (m_LoadedAnimation != null && m_Animation == m_LoadedAnimation)
                Animation = null;
            m_LoadedAnimation = null;
        }

        private IEnumerator LoadCoroutine(int priority) {
            ResourceRequest request = Resources.LoadAsync<MeshAnimationAsset>(m_ResourcePath);
            request.priority = priority;
            yield return request;
            m_LoadedAnimation = (MeshAnimationAsset)request.asset;
            Animation = m_LoadedAnimation;
        }

        // The delegate set, or else one on this object.
        private IMeshAnimatorDelegate Listener {
            get { return m_Delegate ?? GetComponent(typeof(IMeshAnimatorDelegate)) as IMeshAnimatorDelegate; }
        }

        private int FrameCount {
            get { return m_Animation != null ? m_Animation.Frames.Length : 0; }
        }

        // Shows the frame that playback reaches; the last one, with no wrap left, ends the play.
        private void Advance(int index) {
            if (Wrapped(index) == LastIndex && m_Loop >= 0 && m_Wraps >= m_Loop)
                Stop(index);
            else
                Show(index);
        }

        private int Wrapped(int index) {
            int count = FrameCount;
            return count > 0 ? (index % count + count) % count : 0;
        }

        // Shows the frame at the index, wrapped into range; while playing, the delegate hears of it.
        private void Show(int index) {
            int count = FrameCount;
            m_Index = Wrapped(index);
            GetComponent<MeshFilter>().sharedMesh = count > 0 ? m_Animation.Frames[m_Index] : null;
            if (m_IsPlaying && count > 0 && Listener != null)
                Listener.OnMeshAnimatorFrame(this);
        }
    }

}
