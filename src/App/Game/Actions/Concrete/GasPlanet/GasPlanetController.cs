/*
 * Runs a planet that passes gas at a player standing in its trigger, using two states. The primary
 * state climbs from Idle through four gas stages, and the secondary state steps from Hit to Done
 * to DoneToIdle and back to Idle. Trigger callbacks start and end a bout, and Update advances the
 * states on timers and on animator completion. Update also drives sound, particles, the player's
 * disgust and a shake every frame. Each state change plays the mesh set key built from both
 * states, and a stage is entered only once its flow element has loaded.
 */
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.GasPlanet {
    public class GasPlanetController : MonoBehaviour, IPlayerTriggerDelegate {
        /// <summary>
        /// Order matters here: Update moves to the next stage with + 1 and compares stages with
        /// &gt;=, so stages must stay in ascending order.
        /// </summary>
        enum PrimaryState {
            Idle,
            Gas1,
            Gas2,
            Gas3,
            Gas4
        };
        enum SecondaryState {
            Idle,
            Hit,
            Done,
            DoneToIdle
        };

        private const string showPreferenceKeyName = "fartingPlanet";

        /// <summary>
        /// Seconds to wait in Done after its animation stops before DoneToIdle starts.
        /// m_HitDuration is the number of seconds spent in each gas stage before moving to the
        /// next.
        /// </summary>
        public float m_DoneDuration = 2.0f;
        public float m_HitDuration = 4.0f;

        private AudioSource m_AudioSource;
        private Transform m_ContainerTransform;
        /// <summary>
        /// One timer is shared by the Hit stage time and the Done wait. It is reset on every state
        /// change, so time from one phase never carries into the next.
        /// </summary>
        private float m_Elapsed;
        private ParticleSystem m_Gas;
        private MeshSet m_MeshSet;
        private PlayerController m_PlayerController;
        private PlayerTrigger m_PlayerTrigger;

        private PrimaryState m_PrimaryState;
        private SecondaryState m_SecondaryState;

        public MeshAnimator IdleAnimator {
            get {
                return m_MeshSet.FindAnimator("Idle");
            }
        }

        public void OnLoad() {
            PlayAnimator(m_PrimaryState, m_SecondaryState);
        }

        public void OnUnload() {
            m_PrimaryState = PrimaryState.Idle;
            m_SecondaryState = SecondaryState.Idle;

            PlayAnimator(m_PrimaryState, m_SecondaryState);
        }

        /// <summary>
        /// A missing key counts as 1, so the planet is allowed unless the preference is stored as 0
        /// or less.
        /// </summary>
        public bool SettingsAllowGasPlanet {
            get {
                return PlayerPrefs.GetInt(showPreferenceKeyName, 1) > 0;
            }
        }

        /// <summary>
        /// True only when both states are Idle, meaning no bout is running or winding down.
        /// </summary>
        public bool ActiveStateCanBeToggled {
            get {
                return m_PrimaryState == PrimaryState.Idle &&
                 m_SecondaryState == SecondaryState.Idle;
            }
        }

        #region Mono Behaviour
        public void Awake() {
        }

        /// <summary>
        /// All references are looked up here rather than in Awake, so IdleAnimator and the state
        /// methods can't be used before Start has run.
        /// </summary>
        public void Start() {
            m_AudioSource = GetComponentInChildren<AudioSource>();
            m_AudioSource.Stop();

            m_ContainerTransform = GetComponent<Transform>().Find("Container");
            m_Elapsed = 0;
            m_Gas = GetComponentInChildren<ParticleSystem>();
            m_MeshSet = GetComponentInChildren<MeshSet>();
            m_PlayerController = GetComponentInParent<GameController>().PlayerController;
            m_PlayerTrigger = GetComponentInChildren<PlayerTrigger>();
            // Registering as the delegate routes the trigger's enter, stay and exit callbacks to
            // this controller.
            m_PlayerTrigger.Delegate = this;
            m_PrimaryState = PrimaryState.Idle;
            m_SecondaryState = SecondaryState.Idle;

            PlayAnimator(m_PrimaryState, m_SecondaryState);
        }

        public void Update() {
            // Advancing through gas stages
            if (m_PrimaryState != PrimaryState.Gas4 && m_SecondaryState == SecondaryState.Hit) {
                // Time counts only while in Hit below Gas4, so Gas4 lasts until the player leaves.
                m_Elapsed += Time.deltaTime;
                if (m_Elapsed > m_HitDuration) {
                    // If the next stage isn't loaded, m_Elapsed keeps growing and this check
                    // repeats every frame, so the stage advances on the first frame it is loaded.
                    // With the default 4 seconds, a player who stays goes from Gas1 to Gas4 in
                    // about 12 seconds.
                    if (PrimaryStateIsLoaded(m_PrimaryState + 1)) {
                        m_Elapsed = 0;
                        m_PrimaryState = m_PrimaryState + 1;
                        PlayAnimator(m_PrimaryState, m_SecondaryState);
                    }
                }
            }

            // Go to done state if we were in hit and animator idled
            if (m_SecondaryState == SecondaryState.Done && AnimatorHasStopped) {
                // The 2-second default wait starts only after the Done animation has stopped, so a
                // long Done clip is never cut short.
                m_Elapsed += Time.deltaTime;
                if (m_Elapsed > m_DoneDuration) {
                    m_Elapsed = 0;
                    m_SecondaryState = SecondaryState.DoneToIdle;
                    PlayAnimator(m_PrimaryState, m_SecondaryState);
                }
            }

            // Go to idle if we were in DoneToIdle and animator idled
            if (m_SecondaryState == SecondaryState.DoneToIdle && AnimatorHasStopped) {
                // DoneToIdle ends as soon as its animation stops. Both states return to Idle, so
                // OnPlayerStay can start a new bout.
                m_Elapsed = 0;
                m_PrimaryState = PrimaryState.Idle;
                m_SecondaryState = SecondaryState.Idle;
                PlayAnimator(m_PrimaryState, m_SecondaryState);
            }

            // AudioSource
            if (m_SecondaryState == SecondaryState.Hit) {
                // During Hit, the sound restarts at 0.7 volume whenever it isn't playing.
                if (m_AudioSource.isPlaying == false) {
                    m_AudioSource.volume = 0.7f;
                    m_AudioSource.Play();
                }
            } else if (m_AudioSource.volume > 0.01f) {
                // Outside Hit the volume loses a tenth per frame and the sound stops once the
                // volume is at or below 0.01. From 0.7 that takes about 41 frames, so the fade
                // length depends on frame rate.
                m_AudioSource.volume *= 0.9f;
            } else if (m_AudioSource.isPlaying) {
                m_AudioSource.Stop();
            }

            // PlayerController.Disgust
            if (m_SecondaryState == SecondaryState.Hit && m_PrimaryState >= PrimaryState.Gas3) {
                // Set every frame. Gas3 and Gas4 in Hit give GonnaHurl, Gas1 and Gas2 in Hit give
                // Mild, and every other combination, including Done, gives None.
                m_PlayerController.Disgust = PlayerDisgust.GonnaHurl;
            } else if (m_SecondaryState == SecondaryState.Hit && m_PrimaryState >= PrimaryState.Gas1) {
                m_PlayerController.Disgust = PlayerDisgust.Mild;
            } else {
                m_PlayerController.Disgust = PlayerDisgust.None;
            }

            // ParticleSystem
            if (m_SecondaryState == SecondaryState.Hit) {
                // Particles play only during Hit and stop in the first frame of any other state.
                if (m_Gas.isPlaying == false) {
                    m_Gas.Play();
                }
            } else if (m_Gas.isPlaying) {
                m_Gas.Stop();
            }

            // Shake
            if (m_SecondaryState == SecondaryState.Hit) {
                // Each frame moves the container to a new random x and y offset between 0 and the
                // amount. Gas1 uses 0, which holds the container at the origin.
                switch (m_PrimaryState) {
                    case PrimaryState.Gas2: Shake(0.01f); break;
                    case PrimaryState.Gas3: Shake(0.03f); break;
                    case PrimaryState.Gas4: Shake(0.05f); break;
                    default: Shake(0.0f); break;
                }
            }
        }
        #endregion

        #region PlayerTriggerDelegate
        public void OnPlayerEnter(PlayerTrigger trigger, Collider collider) {
        }
        public void OnPlayerStay(PlayerTrigger trigger, Collider collider) {
            // Stay rather than Enter starts a bout. A player already inside when the planet
            // returns to Idle, or when Gas1 finishes loading, therefore triggers it again without
            // leaving.
            if (m_PrimaryState == PrimaryState.Idle &&
                m_SecondaryState == SecondaryState.Idle &&
                PrimaryStateIsLoaded(PrimaryState.Gas1)) {
                m_Elapsed = 0;
                m_PrimaryState = PrimaryState.Gas1;
                m_SecondaryState = SecondaryState.Hit;
                PlayAnimator(m_PrimaryState, m_SecondaryState);
            }
        }

        /// <summary>
        /// Leaving during Hit keeps the current stage and plays its Done clip. Leaving in any other
        /// state changes nothing.
        /// </summary>
        public void OnPlayerExit(PlayerTrigger trigger, Collider collider) {
            // Initate backwards fart
            if (m_SecondaryState == SecondaryState.Hit) {
                m_Elapsed = 0;
                m_SecondaryState = SecondaryState.Done;
                PlayAnimator(m_PrimaryState, m_SecondaryState);
            }
        }
        #endregion

        #region Planet State
        /// <summary>
        /// Builds the mesh set key from both states; for example, Gas2 with Done gives
        /// "Element2/Done". If either state is Idle, the key is "Idle".
        /// </summary>
        private string GetAnimatorKey(PrimaryState primaryState, SecondaryState secondaryState) {
            if (primaryState == PrimaryState.Idle ||
                secondaryState == SecondaryState.Idle) {
                return "Idle";
            }

            string targetPrimaryState = null;
            switch (primaryState) {
                case PrimaryState.Gas1: targetPrimaryState = "Element1"; break;
                case PrimaryState.Gas2: targetPrimaryState = "Element2"; break;
                case PrimaryState.Gas3: targetPrimaryState = "Element3"; break;
                case PrimaryState.Gas4: targetPrimaryState = "Element4"; break;
            }

            string targetSecondaryState = null;
            switch (secondaryState) {
                case SecondaryState.Hit: targetSecondaryState = "Hit"; break;
                case SecondaryState.Done: targetSecondaryState = "Done"; break;
                case SecondaryState.DoneToIdle: targetSecondaryState = "DoneToIdle"; break;
            }

            return string.Format("{0}/{1}", targetPrimaryState, targetSecondaryState);
        }

        /// <summary>
        /// False when there is no active element or it has no animator, so the Done and DoneToIdle
        /// steps in Update wait instead of advancing.
        /// </summary>
        private bool AnimatorHasStopped {
            get {
                return m_MeshSet.ActiveElement != null &&
                    m_MeshSet.ActiveElement.Animator != null &&
                    !m_MeshSet.ActiveElement.Animator.IsPlaying;
            }
        }

        /// <summary>
        /// Uses the "Poster" key while idle if the Idle animator isn't loaded, for example before
        /// the loader finishes or after OnUnload.
        /// </summary>
        private void PlayAnimator(PrimaryState primaryState, SecondaryState secondaryState) {
            if (primaryState == PrimaryState.Idle &&
                !IdleAnimator.IsLoaded) {
                m_MeshSet.Play("Poster", 0);
            } else {
                m_MeshSet.Play(GetAnimatorKey(primaryState, secondaryState), 0);
            }
        }

        /// <summary>
        /// A gas stage counts as loaded when the mesh set's matching ElementN child reports its
        /// FlowElement as loaded.
        /// </summary>
        private bool PrimaryStateIsLoaded(PrimaryState primaryState) {
            if (primaryState == PrimaryState.Idle) {
                return IdleAnimator.IsLoaded;
            }

            string targetElement = null;
            switch (primaryState) {
                case PrimaryState.Gas1: targetElement = "Element1"; break;
                case PrimaryState.Gas2: targetElement = "Element2"; break;
                case PrimaryState.Gas3: targetElement = "Element3"; break;
                case PrimaryState.Gas4: targetElement = "Element4"; break;
            }

            return m_MeshSet.GetComponent<Transform>().Find(targetElement).GetComponent<FlowElement>().IsLoaded;
        }

        /// <summary>
        /// The assignment is skipped when the offset equals the current position, as with an amount
        /// of 0 once the container is already at the origin.
        /// </summary>
        private void Shake(float amount) {
            Vector3 offset = new Vector3(Random.Range(0.0f, amount), Random.Range(0.0f, amount), 0.0f);
            if (m_ContainerTransform.localPosition != offset) {
                m_ContainerTransform.localPosition = offset;
            }
        }
        #endregion
    }
}
