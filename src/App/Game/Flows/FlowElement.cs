/*
 * Gives one step of a flow access to the camera, player and touch pieces beneath it and to up to
 * three mesh animations ("Hit", "Done", "DoneToIdle") held by the enclosing MeshSet. Start caches
 * the child components and resolves each animation by building a path from the MeshSet down to
 * this object and looking it up under the MeshSet. Load, LoadCoroutine and WaitCoroutine share the
 * IsLoading flag, so repeated Load calls join a single running load instead of starting another.
 * Unload releases whichever of the three animators were found.
 */
using App.Game.Cameras;
using App.Game.Players;
using App.Game.Triggers;

using IxneTro;

using System.Collections;

using UnityEngine;

namespace App.Game.Flows
{
    public class FlowElement : MonoBehaviour
    {
        private CameraBlocking m_CameraBlocking;
        private CameraTracking m_CameraTracking;
        private MeshAnimator m_DoneAnimator;
        private MeshAnimator m_DoneToIdleAnimator;
        private string m_DoneKey;
        private string m_DoneToIdleKey;
        private MeshAnimator m_HitAnimator;
        private string m_HitKey;
        private MeshSet m_MeshSet;
        private PlayerBlocking m_PlayerBlocking;
        private PlayerTrigger m_PlayerTrigger;
        private TouchTrigger m_TouchTrigger;

        /// <summary>
        /// Start needs a MeshSet on this object or an ancestor, because every Find call below goes
        /// through m_MeshSet; an animator stays null when no child sits at the computed path, and
        /// everything else in this class treats that as "no such animation".
        /// </summary>
        private void Start()
        {
            m_CameraBlocking = GetComponentInChildren<CameraBlocking>();
            m_CameraTracking = GetComponentInChildren<CameraTracking>();
            m_MeshSet = GetComponentInParent<MeshSet>();
            m_PlayerBlocking = GetComponentInChildren<PlayerBlocking>();
            m_PlayerTrigger = GetComponentInChildren<PlayerTrigger>();
            m_TouchTrigger = GetComponentInChildren<TouchTrigger>();
            m_DoneKey = FindMeshSetKey("Done");
            Transform doneTransform = m_MeshSet.GetComponent<Transform>().Find(m_DoneKey);
            m_DoneAnimator = doneTransform ? doneTransform.GetComponent<MeshAnimator>() : null;
            m_DoneToIdleKey = FindMeshSetKey("DoneToIdle");
            Transform doneToIdleTransform = m_MeshSet.GetComponent<Transform>().Find(m_DoneToIdleKey);
            m_DoneToIdleAnimator = doneToIdleTransform ? doneToIdleTransform.GetComponent<MeshAnimator>() : null;
            m_HitKey = FindMeshSetKey("Hit");
            Transform hitTransform = m_MeshSet.GetComponent<Transform>().Find(m_HitKey);
            m_HitAnimator = hitTransform ? hitTransform.GetComponent<MeshAnimator>() : null;
        }

        public CameraBlocking CameraBlocking
        {
            get
            {
                return m_CameraBlocking;
            }
        }

        public CameraTracking CameraTracking
        {
            get
            {
                return m_CameraTracking;
            }
        }

        public MeshAnimator DoneAnimator
        {
            get
            {
                return m_DoneAnimator;
            }
        }

        public MeshAnimator DoneToIdleAnimator
        {
            get
            {
                return m_DoneToIdleAnimator;
            }
        }

        public string DoneKey
        {
            get
            {
                return m_DoneKey;
            }
        }

        public string DoneToIdleKey
        {
            get
            {
                return m_DoneToIdleKey;
            }
        }

        public MeshAnimator HitAnimator
        {
            get
            {
                return m_HitAnimator;
            }
        }

        public string HitKey
        {
            get
            {
                return m_HitKey;
            }
        }

        /// <summary>
        /// False when there is no PlayerTrigger child, so callers can poll it for any element.
        /// </summary>
        public bool IsColliding
        {
            get
            {
                return m_PlayerTrigger != null ? m_PlayerTrigger.IsColliding : false;
            }
        }

        public bool IsTouching
        {
            get
            {
                return m_TouchTrigger != null ? m_TouchTrigger.IsTouching : false;
            }
        }

        public PlayerBlocking PlayerBlocking
        {
            get
            {
                return m_PlayerBlocking;
            }
        }

        /// <summary>
        /// -1 stands for "no exit frame" when the element has no PlayerBlocking, matching the value
        /// PlayerBlocking.Reset gives its own field.
        /// </summary>
        public int ExitFrame
        {
            get
            {
                return m_PlayerBlocking ? m_PlayerBlocking.ExitFrame : -1;
            }
        }

        public int EarlyExitFrame
        {
            get
            {
                return m_PlayerBlocking ? m_PlayerBlocking.EarlyExitFrame : -1;
            }
        }

        /// <summary>
        /// Builds the path of this object relative to the MeshSet by walking up the hierarchy and
        /// prepending each name; e.g. with MeshSet/Actions/Jump and name "Done" the loop prepends
        /// "Jump", then "Actions", giving "Actions/Jump/Done". When the MeshSet is on this object
        /// itself the result is just the name.
        /// </summary>
        protected string FindMeshSetKey(string name)
        {
            Transform meshSetTransform = m_MeshSet.GetComponent<Transform>();
            Transform actionTransform = GetComponent<Transform>();
            string key = name;
            while (actionTransform != null && actionTransform != meshSetTransform)
            {
                key = actionTransform.name + "/" + key;
                actionTransform = actionTransform.parent;
            }
            return key;
        }

        /// <summary>
        /// Loads the present animators one after another in the order Hit, Done, DoneToIdle, each
        /// waiting for the last, and clears IsLoading only when all are done.
        /// </summary>
        internal IEnumerator LoadCoroutine(int priority)
        {
            IsLoading = true;
            if (HitAnimator)
                yield return HitAnimator.Load(priority);
            if (DoneAnimator)
                yield return DoneAnimator.Load(priority);
            if (DoneToIdleAnimator)
                yield return DoneToIdleAnimator.Load(priority);
            IsLoading = false;
        }

        /// <summary>
        /// Lets any number of callers wait on one load started by Load.
        /// </summary>
        internal IEnumerator WaitCoroutine()
        {
            while (IsLoading)
                yield return null;
        }

        /// <summary>
        /// True when every present animator reports loaded, so an element with no animators counts
        /// as loaded.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                if (DoneAnimator && !DoneAnimator.IsLoaded)
                    return false;
                if (DoneToIdleAnimator && !DoneToIdleAnimator.IsLoaded)
                    return false;
                if (HitAnimator && !HitAnimator.IsLoaded)
                    return false;
                return true;
            }
        }

        public bool IsLoading { get; internal set; }

        public Coroutine Load()
        {
            return Load(0);
        }

        /// <summary>
        /// Returns null when already loaded, which a caller can still yield on. While a load is
        /// running a second call starts no new LoadCoroutine, so its priority is ignored, and it
        /// only gets a fresh waiter. IsLoading is set before starting the coroutine so the flag is
        /// up even if LoadCoroutine finishes at once.
        /// </summary>
        public Coroutine Load(int priority)
        {
            if (IsLoaded)
                return null;
            if (!IsLoading)
            {
                IsLoading = true;
                StartCoroutine(LoadCoroutine(priority));
            }
            return StartCoroutine(WaitCoroutine());
        }

        public void Unload()
        {
            if (DoneAnimator)
                DoneAnimator.Unload();
            if (DoneToIdleAnimator)
                DoneToIdleAnimator.Unload();
            if (HitAnimator)
                HitAnimator.Unload();
        }
    }
}
