/*
 * The game scene as the scene file would hold it, built for the host under an inactive root with
 * blank placeholder art: the GameController with its camera, player, wrap, audio and music
 * controllers, the home button, and the actions under "Actions".
 */
using System;
using App.Game;
using App.Game.Actions.Traps;
using App.Game.Audio;
using App.Game.Cameras;
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using UnityEngine;

namespace Example {
	public static class GameScene {
		public static readonly string[] PlayerAnimations = {
			"Idle", "Fly", "Gross1", "Gross1Out", "Gross2", "Gross2Out", "IdleToCenter", "IdleToLeft", "IdleToRight",
			"TimeoutBark", "TimeoutPant", "Turn", "UfoExitLeft", "UfoExitRight", "UfoIdle", "UfoPulse", "UfoWave"
		};

		// The root (still inactive) with the GameController and what every action relies on.
		public static GameController Core() {
			GameObject root = Build.Root("Game");
			Camera(root.transform);
			Player(root.transform, new Vector3(10f, 5f, -0.02f));
			Build.Node("Wrap", root.transform).AddComponent<WrapController>();
			Build.Node("Audio", root.transform).AddComponent<AudioController>();
			GameObject music = Build.Node("Music", root.transform);
			var source = music.AddComponent<AudioSource>();
			source.clip = Build.Clip(120f, "music");
			source.loop = true;
			Build.Add<MusicController>(music, "m_Gain", 1f);
			GameObject home = Build.Sprite("HomeButton", root.transform.Find("Camera"), new Vector3(-2.2f, 1.6f, 7.5f), 0.5f);
			home.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
			home.AddComponent<TalsaVio.HomeButton>();
			Build.Node("Actions", root.transform);
			return root.AddComponent<GameController>();
		}

		public static CameraController Camera(Transform parent) {
			GameObject camera = Build.Node("Camera", parent, new Vector3(0f, 0f, -7.5f));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().fieldOfView = Game.FieldOfView;
			return camera.AddComponent<CameraController>();
		}

		// The dog: its animations, boosters, rings and hum, and a collider tagged Player.
		public static PlayerController Player(Transform parent, Vector3 position) {
			GameObject player = Build.Node("Player", parent, position);
			player.tag = "Player";
			player.AddComponent<SphereCollider>().radius = 0.5f;
			player.AddComponent<Rigidbody>().isKinematic = true;
			player.AddComponent<AudioSource>().clip = Build.Clip(1f, "hum");
			Transform animations = Build.Node("Animations", player.transform).transform;
			var map = ScriptableObject.CreateInstance<BoosterMap>();
			map.Frames = new[] { new BoosterMapFrame { Left = new Vector3(-30f, -20f, 0f), Right = new Vector3(30f, -20f, 0f) } };
			foreach (string name in PlayerAnimations) {
				Build.Animator(name, animations, 12, null, 24f).GetComponent<MeshRenderer>().enabled = false;
			}
			foreach (string name in new[] { "Fly", "Turn", "IdleToLeft", "IdleToRight", "IdleToCenter" }) {
				animations.Find(name).gameObject.AddComponent<BoosterMapper>().BoosterMap = map;
			}
			GameObject boosters = Build.Node("Boosters", player.transform);
			boosters.AddComponent<AudioSource>().clip = Build.Clip(1f, "booster");
			foreach (string side in new[] { "Left", "Right" }) {
				Build.Node("Particles", Build.Node(side, boosters.transform).transform).AddComponent<ParticleSystem>();
			}
			Build.Node("Rings", player.transform).AddComponent<ParticleSystem>();
			return player.AddComponent<PlayerController>();
		}

		// A trap of the plain kind: a loader, and a fixed flow whose MeshSet holds Idle and, per
		// element, Hit and Done with the player's and camera's blockings and a trigger that the player
		// can fly into or touch. The conditions go on the flow.
		public static T Trap<T>(string name, Transform parent, Vector3 position, int elements, params Type[] conditions) where T : TrapController {
			GameObject trap = Build.Node(name, parent, position);
			Build.Sprite("Loader", trap.transform, Vector3.zero, 4f).AddComponent<TrapLoader>();
			GameObject flow = Build.Node("Flow", trap.transform);
			Build.Animator("Idle", flow.transform, 10);
			for (int i = 1; i <= elements; i++) {
				Element("Element" + i, flow.transform, new Vector3(i - 1, 0f, 0f));
			}
			flow.AddComponent<FixedFlow>();
			flow.AddComponent<IxneTro.MeshSet>();
			foreach (Type condition in conditions) {
				flow.AddComponent(condition);
			}
			return trap.AddComponent<T>();
		}

		public static FlowElement Element(string name, Transform flow, Vector3 localPosition, int hitFrames = 20, int doneFrames = 10) {
			GameObject element = Build.Node(name, flow, localPosition);
			Build.Animator("Hit", element.transform, hitFrames);
			Build.Animator("Done", element.transform, doneFrames);
			Build.Add<PlayerBlocking>(Build.Node("PlayerBlocking", element.transform), "m_ExitFrame", -1, "m_EarlyExitFrame", -1);
			Build.Node("CameraBlocking", element.transform).AddComponent<CameraBlocking>();
			GameObject trigger = Build.Node("Trigger", element.transform);
			trigger.AddComponent<SphereCollider>().radius = 0.4f;
			trigger.AddComponent<PlayerTrigger>();
			trigger.AddComponent<PlayerTriggerAdaptor>();
			trigger.AddComponent<TouchTrigger>();
			return element.AddComponent<FlowElement>();
		}
	}
}
