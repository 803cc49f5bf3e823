/*
 * The game scene as the scene file would hold it, built for the host under an inactive root with
 * blank placeholder art: the GameController with its camera, player, wrap, audio and music
 * controllers, the home button, and the actions under "Actions": the dog house, the gas planet, a
 * plain trap and a plain sensor.
 */
using System;
using App.Game;
using App.Game.Actions.Concrete.DogHouse;
using App.Game.Actions.Concrete.GasPlanet;
using App.Game.Actions.Sensors;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using App.Game.Audio;
using App.Game.Cameras;
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using UnityEngine;
// GameScene.Build below hides the helpers' class name inside GameScene.
using Make = Example.Build;

namespace Example {
	public static class GameScene {
		public static readonly string[] PlayerAnimations = {
			"Idle", "Fly", "Gross1", "Gross1Out", "Gross2", "Gross2Out", "IdleToCenter", "IdleToLeft", "IdleToRight",
			"TimeoutBark", "TimeoutPant", "Turn", "UfoExitLeft", "UfoExitRight", "UfoIdle", "UfoPulse", "UfoWave"
		};

		// The whole game scene (root still inactive): the core, the dog house the player starts in, a
		// plain trap and a plain sensor.
		public static GameController Build() {
			GameController game = Core();
			Transform actions = game.transform.Find("Actions");
			House(actions);
			Trap<TrapController>("Trap", actions, new Vector3(27f, 6f, 0f), 1, typeof(SnapToNextElementCondition),
				typeof(ReleaseOnLastElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition));
			Sensor(actions, new Vector3(15f, 6f, 0f), 1, typeof(HitNextElementCondition),
				typeof(App.Game.Actions.Sensors.Conditions.IdleWhenAllElementsNotTriggeredCondition));
			return game;
		}

		// The root (still inactive) with the GameController and what the game relies on, the gas planet
		// among the actions included.
		public static GameController Core() {
			GameObject root = Make.Root("Game");
			Camera(root.transform);
			Player(root.transform, new Vector3(10f, 5f, -0.02f));
			Make.Node("Wrap", root.transform).AddComponent<WrapController>();
			Make.Node("Audio", root.transform).AddComponent<AudioController>();
			GameObject music = Make.Node("Music", root.transform);
			var source = music.AddComponent<AudioSource>();
			source.clip = Make.Clip(120f, "music");
			source.loop = true;
			Make.Add<MusicController>(music, "m_Gain", 1f);
			GameObject home = Make.Sprite("HomeButton", root.transform.Find("Camera"), new Vector3(-2.2f, 1.6f, 7.5f), 0.5f);
			home.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
			home.AddComponent<TalsaVio.HomeButton>();
			GasPlanet(Make.Node("Actions", root.transform).transform);
			return root.AddComponent<GameController>();
		}

		public static CameraController Camera(Transform parent) {
			GameObject camera = Make.Node("Camera", parent, new Vector3(0f, 0f, -7.5f));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().fieldOfView = Game.FieldOfView;
			return camera.AddComponent<CameraController>();
		}

		// The dog: its animations, boosters, rings and hum, and a collider tagged Player.
		public static PlayerController Player(Transform parent, Vector3 position) {
			GameObject player = Make.Node("Player", parent, position);
			player.tag = "Player";
			player.AddComponent<SphereCollider>().radius = 0.5f;
			player.AddComponent<Rigidbody>().isKinematic = true;
			Sound(player, 1f, "hum");
			Transform animations = Make.Node("Animations", player.transform).transform;
			var map = ScriptableObject.CreateInstance<BoosterMap>();
			map.Frames = new[] { new BoosterMapFrame { Left = new Vector3(-30f, -20f, 0f), Right = new Vector3(30f, -20f, 0f) } };
			foreach (string name in PlayerAnimations) {
				Make.Animator(name, animations, 12, null, 24f).GetComponent<MeshRenderer>().enabled = false;
			}
			foreach (string name in new[] { "Fly", "Turn", "IdleToLeft", "IdleToRight", "IdleToCenter" }) {
				animations.Find(name).gameObject.AddComponent<BoosterMapper>().BoosterMap = map;
			}
			GameObject boosters = Make.Node("Boosters", player.transform);
			Sound(boosters, 1f, "booster");
			foreach (string side in new[] { "Left", "Right" }) {
				Make.Node("Particles", Make.Node(side, boosters.transform).transform).AddComponent<ParticleSystem>();
			}
			Make.Node("Rings", player.transform).AddComponent<ParticleSystem>();
			return player.AddComponent<PlayerController>();
		}

		// A trap of the plain kind: a loader, and a fixed flow whose MeshSet holds Idle and, per
		// element, Hit and Done with the player's and camera's blockings and a trigger that the player
		// can fly into or touch. The conditions go on the flow.
		public static T Trap<T>(string name, Transform parent, Vector3 position, int elements, params Type[] conditions) where T : TrapController {
			GameObject trap = Make.Node(name, parent, position);
			Make.Sprite("Loader", trap.transform, Vector3.zero, 4f).AddComponent<TrapLoader>();
			Flow(trap.transform, new[] { "Idle" }, elements, conditions);
			return trap.AddComponent<T>();
		}

		// A fixed flow whose MeshSet holds the given animators and the elements; the conditions go on it.
		private static void Flow(Transform parent, string[] animators, int elements, Type[] conditions) {
			GameObject flow = Make.Node("Flow", parent);
			foreach (string animator in animators) {
				Make.Animator(animator, flow.transform, 10);
			}
			for (int i = 1; i <= elements; i++) {
				Element("Element" + i, flow.transform, new Vector3(i - 1, 0f, 0f));
			}
			flow.AddComponent<FixedFlow>();
			flow.AddComponent<IxneTro.MeshSet>();
			foreach (Type condition in conditions) {
				flow.AddComponent(condition);
			}
		}

		public static FlowElement Element(string name, Transform flow, Vector3 localPosition, int hitFrames = 20, int doneFrames = 10) {
			GameObject element = Make.Node(name, flow, localPosition);
			Make.Animator("Hit", element.transform, hitFrames);
			Make.Animator("Done", element.transform, doneFrames);
			Make.Add<PlayerBlocking>(Make.Node("PlayerBlocking", element.transform), "m_ExitFrame", -1, "m_EarlyExitFrame", -1);
			Make.Node("CameraBlocking", element.transform).AddComponent<CameraBlocking>();
			GameObject trigger = Make.Node("Trigger", element.transform);
			trigger.AddComponent<SphereCollider>().radius = 0.4f;
			trigger.AddComponent<PlayerTrigger>();
			trigger.AddComponent<PlayerTriggerAdaptor>();
			trigger.AddComponent<TouchTrigger>();
			return element.AddComponent<FlowElement>();
		}

		// The dog house, where GameController puts the player at the start: Element1 holds the dog
		// asleep inside, a touch goes on to Element2, whose hit lets it out; the satellite dish on the
		// roof bounces while Element1 is done.
		public static DogHouseController House(Transform parent) {
			var house = Trap<DogHouseController>("House", parent, new Vector3(20f, 9f, 0f), 2, typeof(SnapToNextElementCondition),
				typeof(ReleaseOnLastElementCondition), typeof(IdleWhenLastElementNotTriggeredCondition));
			Make.Animator("SatelliteDish", house.transform, 10);
			return house;
		}

		// The gas planet: its loader; the Container (shaken while it gasses) with the flow of the four
		// gas stages (Hit, Done and DoneToIdle each, loaded from the resources like the idle) and the
		// trigger the player stays in; the gas particles and the gas sound.
		private static GasPlanetController GasPlanet(Transform parent) {
			GameObject planet = Make.Node("GasPlanet", parent, new Vector3(8f, 13f, 0f));
			Make.Sprite("Loader", planet.transform, Vector3.zero, 5f).AddComponent<GasPlanetLoader>();
			Transform container = Make.Node("Container", planet.transform).transform;
			GameObject flow = Make.Node("Flow", container);
			Make.Animator("Poster", flow.transform, 1);
			Make.Set(Make.Animator("Idle", flow.transform, 30, "GasPlanet/Idle"), "m_Loop", -1);
			for (int i = 1; i <= 4; i++) {
				GameObject element = Make.Node("Element" + i, flow.transform);
				foreach (string stage in new[] { "Hit", "Done", "DoneToIdle" }) {
					Make.Animator(stage, element.transform, 20, "GasPlanet/Element" + i + "/" + stage);
				}
				element.AddComponent<FlowElement>();
			}
			flow.AddComponent<FixedFlow>();
			flow.AddComponent<IxneTro.MeshSet>();
			GameObject trigger = Make.Node("Trigger", container);
			trigger.AddComponent<SphereCollider>().radius = 1.5f;
			trigger.AddComponent<PlayerTrigger>();
			trigger.AddComponent<PlayerTriggerAdaptor>();
			GameObject gas = Make.Node("Gas", planet.transform);
			gas.AddComponent<ParticleSystem>();
			Make.Node("Puffs", gas.transform).AddComponent<ParticleSystem>();
			Sound(Make.Node("Sound", planet.transform), 3f, "gas");
			return planet.AddComponent<GasPlanetController>();
		}

		// A sensor of the plain kind: a loader, and a fixed flow whose MeshSet holds Appear, Idle and
		// the elements, each with Hit, Done and a trigger. The conditions go on the flow.
		public static SensorController Sensor(Transform parent, Vector3 position, int elements, params Type[] conditions) {
			GameObject sensor = Make.Node("Sensor", parent, position);
			Make.Sprite("Loader", sensor.transform, Vector3.zero, 4f).AddComponent<SensorLoader>();
			Flow(sensor.transform, new[] { "Appear", "Idle" }, elements, conditions);
			return sensor.AddComponent<SensorController>();
		}

		// A sound that the scripts play, not on awake.
		public static AudioSource Sound(GameObject node, float seconds, string name) {
			var source = node.AddComponent<AudioSource>();
			source.clip = Make.Clip(seconds, name);
			source.playOnAwake = false;
			return source;
		}
	}
}
