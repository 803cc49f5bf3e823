/*
 * Scene controller of the game scene, acting as the hub that other game objects reach through
 * GetComponentInParent. Its properties find the audio, camera, music, player, wrap, home button
 * and gas planet components among its children on first use and cache them. Start launches
 * independent coroutines that, a frame or more later, show the home button, keep the gas planet's
 * active state in line with settings, fade the music in and place the player at the dog house. The
 * home button leads back to the "Title" scene after disabling touch input and fading the music
 * out.
 */
using GalviBex;

using IxneTro;

using WellaNia;

using PelneTra;

using System;
using System.Collections;

using UnityEngine;

using App.Game.Actions.Concrete.DogHouse;
using App.Game.Actions.Concrete.GasPlanet;
using App.Game.Audio;
using App.Game.Cameras;
using App.Game.Players;

namespace App.Game
{
    public class GameController : TalsaVio.BaseSceneController
    {
        [NonSerialized]
        protected AudioController m_AudioController;
        [NonSerialized]
        protected CameraController m_CameraController;
        [NonSerialized]
        protected GasPlanetController m_GasPlanetController;
        [NonSerialized]
        protected TalsaVio.HomeButton m_HomeButton;
        [NonSerialized]
        protected MusicController m_MusicController;
        [NonSerialized]
        protected PlayerController m_PlayerController;
        [NonSerialized]
        protected WrapController m_WrapController;

        public AudioController AudioController
        {
            get
            {
                m_AudioController = m_AudioController ?? GetComponentInChildren<AudioController>();
                return m_AudioController;
            }
        }

        public CameraController CameraController
        {
            get
            {
                m_CameraController = m_CameraController ?? GetComponentInChildren<CameraController>();
                return m_CameraController;
            }
        }

        public MusicController MusicController
        {
            get
            {
                if (m_MusicController == null)
                    m_MusicController = GetComponentInChildren<MusicController>();
                return m_MusicController;
            }
        }

        public PlayerController PlayerController
        {
            get
            {
                m_PlayerController = m_PlayerController ?? GetComponentInChildren<PlayerController>();
                return m_PlayerController;
            }
        }

        public TalsaVio.HomeButton HomeButton
        {
            get
            {
                if (m_HomeButton == null)
                    m_HomeButton = GetComponentInChildren<TalsaVio.HomeButton>();
                return m_HomeButton;
            }
        }

        public WrapController WrapController
        {
            get
            {
                m_WrapController = m_WrapController ?? GetComponentInChildren<WrapController>();
                return m_WrapController;
            }
        }

        protected GasPlanetController GasPlanetController
        {
            get
            {
                m_GasPlanetController = m_GasPlanetController ?? GetComponentInChildren<GasPlanetController>();
                return m_GasPlanetController;
            }
        }

        /// <summary>
        /// Autorotation is allowed only toward the landscape side the screen already has, so the
        /// game does not flip to the other landscape side.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Screen.autorotateToLandscapeLeft = Screen.orientation == ScreenOrientation.LandscapeLeft;
            Screen.autorotateToLandscapeRight = Screen.orientation == ScreenOrientation.LandscapeRight;
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(InitHomeButtonAsync());
            StartCoroutine(InitGasPlanetAsync());
            StartCoroutine(InitMusicAsync());
            StartCoroutine(InitPlayerAsync());
        }

        /// <summary>
        /// Runs for as long as this controller lives, rechecking every 3 seconds; the first yield
        /// delays the first check by one frame.
        /// </summary>
        public IEnumerator InitGasPlanetAsync()
        {
            yield return null;
            while (true)
            {
                if (GasPlanetController.ActiveStateCanBeToggled)
                    GasPlanetController.gameObject.SetActive(GasPlanetController.SettingsAllowGasPlanet);
                yield return new WaitForSeconds(3.0f);
            }
        }

        /// <summary>
        /// The home button appears one second after the scene starts and then runs HomeAction.
        /// </summary>
        IEnumerator InitHomeButtonAsync()
        {
            yield return new WaitForSeconds(1.0f);
            HomeButton.Action = HomeAction;
            HomeButton.Show();
        }

        /// <summary>
        /// FadeIn is a struct, so options is a copy and the changes do not alter the shared preset.
        /// The fade starts from silence, waits 0.5 s and rises to 0.6 over 10 s; StopAllCoroutines
        /// cancels any fade still running.
        /// </summary>
        IEnumerator InitMusicAsync()
        {
            yield return null;
            if (MusicController)
            {
                MusicController.FadeOptions options = MusicController.FadeOptions.FadeIn;
                options.Delay = 0.5f;
                options.Duration = 10.0f;
                options.Initial = 0.0f;
                options.Target = 0.6f;
                MusicController.Source.volume = options.Initial;
                MusicController.StopAllCoroutines();
                MusicController.StartCoroutine(MusicController.Fade(options));
            }
            yield break;
        }

        /// <summary>
        /// Starts the game with the player already at the dog house: the house flow is moved to its
        /// first element, the house runs Trap and FastForwardDone, and the camera is released from
        /// that element's CameraBlocking and set to idle. Without an "Actions/House" child holding
        /// a DogHouseController it does nothing.
        /// </summary>
        public IEnumerator InitPlayerAsync()
        {
            yield return null;
            Transform houseTransform = GetComponent<Transform>().Find("Actions/House");
            if (!houseTransform)
                yield break;
            DogHouseController houseController = houseTransform.GetComponent<DogHouseController>();
            if (!houseController)
                yield break;
            houseController.Flow.Advance();
            houseController.Trap();
            houseController.FastForwardDone();
            CameraController cameraController = CameraController;
            cameraController.Release(houseController.Flow.Current.CameraBlocking);
            cameraController.Idle();
            yield break;
        }

        /// <summary>
        /// Touch input is switched on only for transitions of this scene, not of others.
        /// </summary>
        public override void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition)
        {
            base.OnSceneDidTransitionIn(sceneController, transition);
            if (sceneController == this && TouchDispatcher.Instance)
                TouchDispatcher.Instance.enabled = true;
        }

        public override void OnSceneDidTransitionOut(SceneController sceneController, SceneTransition transition)
        {
            base.OnSceneDidTransitionOut(sceneController, transition);
            if (sceneController == this && TouchDispatcher.Instance)
                TouchDispatcher.Instance.enabled = true;
        }

        /// <summary>
        /// Touch input is turned off first so no further touches reach the scene while it leaves.
        /// FadeOut has Initial -1, so the fade starts from the current volume and falls to 0 over
        /// 0.25 s.
        /// </summary>
        void HomeAction()
        {
            if (TouchDispatcher.Instance)
                TouchDispatcher.Instance.enabled = false;
            if (MusicController)
            {
                MusicController.FadeOptions options = MusicController.FadeOptions.FadeOut;
                MusicController.StopAllCoroutines();
                MusicController.StartCoroutine(MusicController.Fade(options));
            }
            NavigateToScene("Title");
        }
    }
}
