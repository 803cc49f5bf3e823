/*
 * J10, J23-J30: the toy, the concrete traps and the sensors, built as the scene holds them and
 * driven by a finger and frames.
 */
using System;
using App.Game;
using App.Game.Actions.Concrete.Hugbot;
using App.Game.Actions.Concrete.Seagull;
using App.Game.Actions.Concrete.Submarine;
using App.Game.Actions.Concrete.SunMarshmellow;
using App.Game.Actions.Concrete.Teetertotter;
using App.Game.Actions.Concrete.Toys;
using App.Game.Actions.Concrete.Treasure;
using App.Game.Actions.Concrete.Turtle;
using App.Game.Actions.Concrete.Ufo;
using App.Game.Actions.Sensors;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using App.Game.Flows;
using App.Game.Players;
using App.Game.Triggers;
using Example;
using IxneTro;
using UnityEngine;
using Xunit;

namespace Tests {
	public class ActionTests2 : World {
		/// <summary>
		/// Three conditions for the flow: snap to the next element, release only on the last
		/// element, and go idle when the current element is not triggered.
		/// </summary>
		private static readonly Type[] Plain = { typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition) };
		/// <summary>
		/// The same three as Plain, except that the player is released on every element instead of
		/// only the last.
		/// </summary>
		private static readonly Type[] Every = { typeof(SnapToNextElementCondition), typeof(ReleaseOnEveryElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition) };
		private readonly GameController m_Game;

		/// <summary>
		/// A fresh controller is built for each test, because xUnit makes a new instance of the
		/// class for every Fact.
		/// </summary>
		public ActionTests2() {
			m_Game = GameScene.Core();   // after World has reset the engine
		}

		private Transform Actions => m_Game.transform.Find("Actions");
		private PlayerController Player => m_Game.PlayerController;

		private static Vector3 At(float x, float y = 5f) => new Vector3(x, y, 0f);

		/// <summary>
		/// Sets the mouse at the screen point of a world position, then advances exactly one frame
		/// so the controllers see the change before the next call.
		/// </summary>
		private void Finger(Vector3 world, bool down) {
			Host.SetMouse(Screen(world), down);
			Host.Step(Frame);
		}

		// Flies the player along y 5 by taps of up to 2 m, then lets the camera catch up.
		private void FlyTo(float x) {
			// Each pass taps at most 2 m from where the player is now, then waits 0.5 s, until the
			// player is within 0.2 m of x. For example, with the player at 0 and x at 5, the first
			// tap aims at 2. The loop stops on distance alone, so it only ends if the player
			// actually gets there.
			for (float dx; Mathf.Abs(dx = x - Player.transform.position.x) > 0.2f; Host.Run(0.5f)) {
				Tap(At(Player.transform.position.x + Mathf.Clamp(dx, -2f, 2f)));
			}
			Host.Run(1.5f);
		}

		// The turn of a transform over one frame, -180..180 degrees.
		private static float Spin(Transform transform) {
			// Reads z before and after a single frame, so the result is degrees per frame rather
			// than an absolute angle.
			float angle = transform.localEulerAngles.z;
			Host.Step(Frame);
			return Turn(angle, transform.localEulerAngles.z);
		}

		/// <summary>
		/// Takes the signed shortest turn. The first % can be negative in C#, and adding 540 makes
		/// it positive before the final wrap. For example, from 350 to 10: -340 % 360 = -340, then
		/// +540 = 200, then % 360 = 200, then -180 gives 20. From 10 to 350 the result is -20.
		/// </summary>
		private static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

		// Steps frames and returns how far the sampled value ranged.
		private static float Span(Func<float> sample, int frames) {
			float low = float.MaxValue, high = float.MinValue;
			// The frame is stepped after each sample, so the first sample is the current state and
			// the last one comes frames - 1 steps later.
			for (int i = 0; i < frames; i++, Host.Step(Frame)) {
				low = Mathf.Min(low, sample());
				high = Mathf.Max(high, sample());
			}
			return high - low;
		}

		private static bool Shown(Component c) => c.GetComponent<MeshRenderer>().enabled;
		private static MeshAnimator Anim(Component root, string path) => root.transform.Find(path).GetComponent<MeshAnimator>();
		private static FlyingSeagullController[] Flying() => UnityEngine.Object.FindObjectsOfType<FlyingSeagullController>();

		// Lets the player go 1.5 m above these elements, off their triggers.
		private static void OutAbove(TrapController trap, params string[] elements) {
			foreach (string element in elements) {
				Build.Node("PlayerOut", trap.transform.Find("Flow/" + element + "/PlayerBlocking"), new Vector3(0f, 1.5f, 0f));
			}
		}

		// A sensor: a loader, and a fixed flow whose MeshSet holds Idle and elements with these hit lengths.
		private T Sensor<T>(string name, float x, Type[] conditions, params int[] hitFrames) where T : SensorController {
			// Laid out as a sensor scene: a loader sprite, then a Flow child holding Idle and the
			// numbered elements.
			GameObject node = Build.Node(name, Actions, At(x));
			Build.Sprite("Loader", node.transform, Vector3.zero, 4f).AddComponent<SensorLoader>();
			GameObject flow = Build.Node("Flow", node.transform);
			Build.Animator("Idle", flow.transform, 10);
			for (int i = 0; i < hitFrames.Length; i++) {
				// Elements sit 1 m apart along x from the sensor, at local y 0. Element1 is on the
				// sensor and Element2 is 1 m to its right, so a sensor at x 8 has Element2 at x 9.
				GameScene.Element("Element" + (i + 1), flow.transform, At(i, 0f), hitFrames[i]);
			}
			flow.AddComponent<FixedFlow>();
			flow.AddComponent<MeshSet>();
			foreach (Type condition in conditions) {
				flow.AddComponent(condition);
			}
			// The controller is added last, so the flow, the MeshSet and the conditions already
			// exist when it is attached.
			return node.AddComponent<T>();
		}

		[Fact]
		public void J10_ToyIsBumpedDraggedFloatsAndReturnsToItsAnchor() {
			GameObject group = Build.Node("Toy", Actions, At(10f));
			// The anchor carries its own Wrap, so the place the toy returns to is a wrapped
			// position like the toy's.
			Wrap anchor = Build.Sprite("Anchor", group.transform).AddComponent<Wrap>();
			anchor.gameObject.AddComponent<ToyAnchor>();
			GameObject toy = Build.Node("Ball", group.transform);
			toy.AddComponent<SphereCollider>().isTrigger = true;
			Wrap wrap = toy.AddComponent<Wrap>();
			MeshAnimator hit = Build.Animator("Hit", toy.transform, 10), idle = Build.Animator("Idle", toy.transform, 10);
			toy.AddComponent<ToyController>();
			m_Game.gameObject.SetActive(true);
			Host.Run(0.1f);
			Assert.True(hit.IsPlaying && Shown(hit) && !Shown(idle));   // the player sits on it: a bump
			// Two finger frames, first on the toy and then 1 m to the right, make a drag rather
			// than a tap.
			Finger(At(10f), true);
			Finger(At(11f), true);
			Host.Run(1f);
			// The dragged toy follows the finger to x 11, to one decimal.
			Assert.Equal(11f, wrap.Position.x, 1);
			Assert.True(Shown(idle));
			// Moving to 12.5 and lifting on the next frame releases the toy with speed. The check
			// below expects it to keep sliding more than 0.5 m and to turn over 20 degrees within
			// 0.2 s.
			Finger(At(12.5f), true);
			Finger(At(12.5f), false);   // let go while moving
			float x = wrap.Position.x, angle = toy.transform.localEulerAngles.z;
			Host.Run(0.2f);
			Assert.True(wrap.Position.x > x + 0.5f && Mathf.Abs(Turn(angle, toy.transform.localEulerAngles.z)) > 20f);
			Host.Run(2f);   // off screen: hidden, but the anchor is still seen
			Assert.True(!Shown(hit) && !Shown(idle) && wrap.Position.x > 13f);
			// Flying the player away brings the anchor back into view. The toy must then be reset
			// exactly to the anchor, shown idle and with zero rotation.
			FlyTo(5f);
			Assert.Equal(anchor.Position, wrap.Position);
			Assert.True(Shown(idle) && !Shown(hit) && toy.transform.localEulerAngles == Vector3.zero);
		}

		// Held while the world wraps, the toy moves with the world and stays by the finger.
		[Fact]
		public void J10_ToyHeldWhileTheWorldWrapsMovesWithIt() {
			// Starts the player near the world's corner. Releasing it toward the corner node below
			// makes the world wrap while the finger still holds the toy.
			m_Game.transform.Find("Player").position = new Vector3(0.5f, 0.5f, -0.02f);
			var corner = Build.Node("Corner", m_Game.transform, new Vector3(-1.5f, -3f, 0f)).AddComponent<PlayerBlocking>();
			GameObject group = Build.Node("Toy", Actions, At(2f, 1f));
			Build.Sprite("Anchor", group.transform).AddComponent<Wrap>().gameObject.AddComponent<ToyAnchor>();
			GameObject toy = Build.Node("Ball", group.transform);
			toy.AddComponent<SphereCollider>().isTrigger = true;
			Wrap wrap = toy.AddComponent<Wrap>();
			Build.Animator("Hit", toy.transform, 10);
			Build.Animator("Idle", toy.transform, 10);
			toy.AddComponent<ToyController>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1.5f);
			// The finger is pressed on the toy's screen point and stays down through the wrap.
			Vector2 finger = Screen(toy.transform.position);
			Host.SetMouse(finger, true);
			Host.Step(Frame);
			Player.Release(corner);
			// The camera passing x 50 shows the world has shifted. A finger still at about the
			// same screen point must then find the toy within 3 m of the camera in x.
			Until(() => m_Game.CameraController.transform.position.x > 50f, 1f);
			Host.SetMouse(finger + new Vector2(1f, 1f), true);
			Host.Step(Frame);
			Assert.InRange(wrap.Position.x - m_Game.CameraController.transform.position.x, -3f, 3f);
		}

		[Fact]
		public void J23_MarshmallowRoastsCatchesFireAndTheNextElementPlays() {
			var sun = GameScene.Trap<SunMarshmellow>("Sun", Actions, At(12f), 2, Plain);
			// The roast lasts 4 s. The loop below expects the fire to start between 3.9 and 4.2 s
			// after the roasting marshmallow appears.
			sun.m_RoastDuration = 4;
			// White, orange and black. Halfway through the roast the color is expected to be
			// orange, with green at 0.5.
			sun.MarshMellowColors = new[] { Color.white, new Color(1f, 0.5f, 0f, 1f), Color.black };
			sun.HarveyBlinkAsset = Build.Animation(6);
			sun.HarveyLickLipsAsset = Build.Animation(8);
			sun.HarveyFireReactionAsset = Build.Animation(12);
			ParticleSystem fire = Build.Node("Fire", sun.transform).AddComponent<ParticleSystem>();
			AudioSource crackle = GameScene.Sound(fire.gameObject, 1f, "crackle");
			MeshRenderer roasting = Build.Animator("MarshmellowRoasting", sun.transform, 10).GetComponent<MeshRenderer>();
			roasting.gameObject.SetActive(false);
			Build.Animator("MarshmellowToss", sun.transform, 10).gameObject.SetActive(false);
			MeshAnimator harvey = Anim(sun, "Flow/Element1/Done");
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			Tap(At(12f));
			Until(() => roasting.gameObject.activeSelf);   // the last frame of Element1's Hit
			float start = Time.time;
			Color middle = Color.clear;
			int idles = 0;
			// Runs frame by frame until the fire plays. Each pass counts a rising edge of the Done
			// animator and records the color only while under 2 s have passed, so middle ends up
			// as the color near the halfway point.
			for (bool was = false; !fire.isPlaying; was = harvey.IsPlaying, Host.Step(Frame)) {
				idles += !was && harvey.IsPlaying ? 1 : 0;   // was: a frame earlier
				middle = Time.time < start + 2f ? roasting.sharedMaterial.color : middle;
				// Fails the test at 5 s rather than looping forever if the fire never starts.
				Assert.True(Time.time < start + 5f);
			}
			Assert.InRange(Time.time - start, 3.9f, 4.2f);
			Assert.Equal(0.5f, middle.g, 1);   // orange half way
			Assert.True(idles >= 2);   // blinks or licks between
			Assert.Equal(Color.black, roasting.sharedMaterial.color);
			Assert.True(crackle.isPlaying && harvey.Animation == sun.HarveyFireReactionAsset && harvey.IsPlaying);
			Assert.Equal(0.9f, Until(() => sun.Flow.Current.name == "Element2"), 1);   // the reaction and half a second
			Assert.True(sun.State == TrapState.Trapped && Anim(sun, "Flow/Element2/Hit").IsPlaying);
		}

		[Fact]
		public void J24_SubmarineHidesSeagullWhichLeavesFlyingAndTurnsRound() {
			// Two elements with hits of 20 and 50 frames. The second hit is what releases the
			// flying gull, checked at frame 48 below.
			var gull = Sensor<SeagullController>("Seagull", 8f, new[] { typeof(HitNextElementCondition), typeof(SeagullContinueCondition) }, 20, 50);
			gull.ShouldChangeDirection = true;
			var sub = GameScene.Trap<SubmarineController>("Submarine", Actions, At(17f), 1, Plain);
			OutAbove(sub, "Element1");
			sub.SeagullController = gull;
			MeshAnimator idle = Anim(gull, "Flow/Idle");
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			Tap(At(8f));
			// The first tap hits Element1. Waiting for Idle with Element1 still current lets the
			// next tap reach Element2.
			Until(() => gull.State == SensorState.Idle && gull.Flow.Current.name == "Element1");
			// Element2 is 1 m right of the gull at x 8, so this tap lands on it.
			Tap(At(9f));
			Until(() => Flying().Length > 0);
			Assert.Equal(48, gull.Flow.Current.HitAnimator.CurrentFrame);
			Transform flying = Flying()[0].transform;
			float x = flying.position.x;
			Host.Run(0.5f);
			Assert.True(flying.position.x > x);
			// Waits until the flying copy is gone.
			Until(() => Flying().Length == 0);   // destroyed off screen
			FlyTo(15f);
			// ShouldChangeDirection is set, so once idle again the gull is expected to be turned
			// 180 degrees about y.
			Assert.True(gull.State == SensorState.Idle && Mathf.Abs(gull.transform.localEulerAngles.y - 180f) < 0.01f);
			Tap(At(17f));
			// While the submarine holds the player the gull is hidden. When the submarine is done,
			// the gull is idle again and its next element wraps back to Element1.
			Until(() => sub.State == TrapState.Trapped);
			Assert.True(gull.State == SensorState.Hidden && !Shown(idle));
			Until(() => sub.State == TrapState.Done);
			Assert.True(gull.State == SensorState.Idle && Shown(idle) && gull.Flow.Next.name == "Element1");
		}

		[Fact]
		public void J25_PlayerBecomesUfoAndStepsOutOnTheNextSnap() {
			// Only snap and release-on-last conditions. Element1 is also the last element, so the
			// player steps out of the UFO on the next snap.
			var ufo = GameScene.Trap<UfoController>("Ufo", Actions, At(12f), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			var rock = GameScene.Trap<TrapController>("Rock", Actions, At(14f), 1, Plain);
			// The rock is entered from the right, and the UFO's exit below is expected to play
			// UfoExitRight.
			rock.GetComponentInChildren<PlayerBlocking>(true).EnterDirection = PlayerBlockingDirection.Right;
			m_Game.gameObject.SetActive(true);
			Func<string, bool> shown = name => Shown(Player.transform.Find("Animations/" + name));
			Player.GetComponent<AudioSource>().loop = true;   // the hum loops
			Host.Run(1f);
			Tap(At(12f));
			Until(() => Player.IsUfo && Player.State == PlayerState.Idle);
			// Sampled over 60 frames, the player's height must vary by more than 0.03 m while it
			// idles as a UFO.
			Assert.True(Span(() => Player.transform.position.y, 60) > 0.03f);   // hovers
			Assert.True(shown("UfoIdle") && !Shown(ufo.Flow.Current.DoneAnimator));
			Assert.True(Player.transform.Find("Rings").GetComponent<ParticleSystem>().isPlaying && Player.GetComponent<AudioSource>().isPlaying);
			// Waits for each animation in turn. With no touches, the player as a UFO is expected
			// to cycle pulse, idle, wave, idle.
			foreach (string name in new[] { "UfoPulse", "UfoIdle", "UfoWave", "UfoIdle" }) {
				Until(() => shown(name));   // timeouts
			}
			Tap(At(14f));
			Until(() => shown("UfoExitRight"));
			Until(() => !Player.IsUfo);
			Assert.True(ufo.State == TrapState.Done && Shown(ufo.Flow.Current.DoneAnimator));
			// After the player leaves, the UFO trap goes back to Idle while the rock holds the
			// player.
			Until(() => ufo.State == TrapState.Idle && rock.State == TrapState.Trapped);
		}

		[Fact]
		public void J26_HugbotAdvancesItsIdleAfterBeingSeenThresholdTimes() {
			GameObject bot = Build.Node("Hugbot", Actions, At(12f));
			Build.Sprite("Loader", bot.transform).AddComponent<TrapLoader>();
			Transform flow = Build.Node("Flow", bot.transform).transform;
			for (int i = 1; i <= 2; i++) {
				GameObject element = Build.Node("Element" + i, flow);
				// Each element gets its own Idle and Poster animators, set into private fields by
				// name.
				Build.Add<HugbotFlowElement>(element, "m_IdleAnimator", Build.Animator("Idle", element.transform, 10), "m_PosterAnimator", Build.Animator("Poster", element.transform, 10));
			}
			flow.gameObject.AddComponent<FixedFlow>();
			flow.gameObject.AddComponent<MeshSet>();
			// A threshold of 2: the idle is expected to advance only on the third time the bot
			// comes into view.
			var hugbot = Build.Add<HugbotController>(bot, "m_Threshold", 2);
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);   // seen once
			// Flying to 6 and back to 10 takes the bot out of view and into view again, which
			// counts as one more sighting.
			FlyTo(6f);
			FlyTo(10f);   // seen twice
			Assert.True(hugbot.IdleAnimator == Anim(flow, "Element1/Idle") && Shown(hugbot.IdleAnimator));
			FlyTo(6f);
			FlyTo(10f);   // seen a third time: advances
			Assert.True(hugbot.IdleAnimator == Anim(flow, "Element2/Idle") && hugbot.PosterAnimator == Anim(flow, "Element2/Poster"));
			Assert.True(Shown(hugbot.IdleAnimator) && !Shown(Anim(flow, "Element1/Idle")));
		}

		[Fact]
		public void J27_CaveGlowAndTurtleIslandFollowTheirTrap() {
			// Every-element release, so the player is let go after each element and the two
			// elements need separate taps.
			var cave = GameScene.Trap<TrapController>("Cave", Actions, At(12f), 2, Every);
			OutAbove(cave, "Element1", "Element2");
			MeshRenderer glow = Build.Sprite("Glow", cave.transform).GetComponent<MeshRenderer>();
			glow.enabled = false;
			glow.gameObject.AddComponent<TreasureCaveController>();
			MeshRenderer island = Build.Sprite("Island", cave.transform).GetComponent<MeshRenderer>();
			island.gameObject.AddComponent<TurtleIslandController>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			Tap(At(12f));
			Until(() => cave.State != TrapState.Idle);
			// The glow is expected to turn on about 1 s after the trap leaves Idle, at full alpha.
			Assert.Equal(1f, Until(() => glow.enabled), 1);
			Assert.Equal(1f, glow.material.color.a);
			Until(() => cave.State == TrapState.Idle);
			Assert.False(island.enabled);   // Element1's Hit is not Element2's
			// Over just three frames the alpha must drop by more than 0.1, then the glow turns off
			// within 2 s.
			Assert.True(Span(() => glow.material.color.a, 3) > 0.1f);   // fades
			Until(() => !glow.enabled, 2f);
			// The tap at 13 advances the cave to Element2. The island shows only while Element2's
			// Hit is shown, and hides again once the cave is done.
			Tap(At(13f));
			Until(() => Shown(cave.transform.Find("Flow/Element2/Hit")));
			Assert.True(island.enabled);
			Until(() => cave.State == TrapState.Done);
			Assert.False(island.enabled);
		}

		[Fact]
		public void J27_TeeterTotterDoneLoopStopsWhileItsConditionWaits() {
			var teeter = GameScene.Trap<TrapController>("Teeter", Actions, At(12f), 2, typeof(SnapToNextElementCondition), typeof(ReleaseOnEveryElementCondition), typeof(IdleWhenLastElementNotVisibleCondition));
			// The idle condition is told to wait until the Done animator has stopped. The looping
			// Done below would keep it waiting.
			teeter.GetComponentInChildren<IdleWhenLastElementNotVisibleCondition>(true).m_WaitUntilDoneStopped = true;
			MeshAnimator done = Anim(teeter, "Flow/Element1/Done");
			// A loop count of -1 keeps Element1's Done playing until something stops it.
			Build.Set(done, "m_Loop", -1);
			done.gameObject.AddComponent<CheckDoneShouldStopLooping>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			Tap(At(12f));
			Until(() => teeter.State == TrapState.Done);
			Host.Run(1f);
			Assert.True(done.IsPlaying);   // loops on
			// A tap off the teeter, at (11, 4), asks for the next element. Element2 must become
			// current within 0.4 s, and the Done animator's loop setting must be back at -1.
			Tap(At(11f, 4f));   // asks for the next element
			Assert.InRange(Until(() => teeter.Flow.Current.name == "Element2"), 0f, 0.4f);
			Assert.True(teeter.State == TrapState.Trapped && done.Loop == -1);
		}

		[Fact]
		public void J28_BlackholeSpinsUpAndHumsInsideAndWindsDownOutside() {
			// No conditions and a single element: the black hole reacts only to the player being
			// inside or outside it.
			var hole = Sensor<BlackholeController>("Blackhole", 10f, new Type[0], 20);
			AudioSource hum = GameScene.Sound(hole.gameObject, 1f, "hum");
			hum.loop = true;
			m_Game.gameObject.SetActive(true);
			Host.Run(2f);
			// After 2 s with the player inside, the hole turns -8.5 degrees per frame, to two
			// decimals, and hums louder than 0.6.
			Assert.Equal(-8.5f, Spin(hole.transform), 2);
			Assert.True(hum.isPlaying && hum.volume > 0.6f);
			// Flying 3 m to the side takes the player outside. After 1.5 s the spin has slowed to
			// -0.3 degrees per frame and the hum has stopped.
			FlyTo(13f);
			Host.Run(1.5f);
			Assert.Equal(-0.3f, Spin(hole.transform), 2);
			Assert.False(hum.isPlaying);
		}

		[Fact]
		public void J29_PlanetPulsesShakesOrSpinsAsFlaggedWhilePlayerInside() {
			// Two planets at the same place, so the player is inside both. One pulses and spins,
			// the other only shakes.
			var pulsing = Sensor<PlanetSensor>("Pulsing", 10f, new Type[0], 20);
			var shaking = Sensor<PlanetSensor>("Shaking", 10f, new Type[0], 20);
			pulsing.PulsePlanet = pulsing.SpinPlanet = shaking.ShakePlanet = true;
			Transform pulsingFlow = pulsing.transform.Find("Flow"), shakingFlow = shaking.transform.Find("Flow");
			m_Game.gameObject.SetActive(true);
			Host.Run(0.5f);
			Assert.True(Span(() => pulsingFlow.localScale.x, 60) > 0.3f);
			// The shake must move the flow but stay within 0.1 m.
			float shake = Span(() => shakingFlow.localPosition.x, 30);
			Assert.True(shake > 0f && shake <= 0.1f);
			Assert.True(Spin(pulsing.transform) < -5f && Spin(shaking.transform) == 0f);
			// Each effect leaves the other transform untouched: pulsing never moves the flow and
			// shaking never scales it.
			Assert.True(pulsingFlow.localPosition == Vector3.zero && shakingFlow.localScale == Vector3.one);
			FlyTo(13f);
			// Once the player is outside, spin, scale and offset are all back at rest.
			Assert.True(Spin(pulsing.transform) == 0f && pulsingFlow.localScale == Vector3.one && shakingFlow.localPosition == Vector3.zero);
		}

		[Fact]
		public void J30_CondimentSpraysWhileTouched() {
			// No hit lengths, so the flow holds only Idle, and Element1 is built by hand with a
			// touchable Hit.
			var sauce = Sensor<CondimentSensor>("Sauce", 12f, new Type[0]);
			Transform flow = sauce.transform.Find("Flow");
			GameObject element = Build.Node("Element1", flow);
			element.AddComponent<FlowElement>();
			MeshAnimator spray = Build.Animator("Hit", element.transform, 10);
			// The 0.5 m sphere on the Hit animator is what the finger at the sensor's x touches.
			spray.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
			spray.gameObject.AddComponent<TouchTrigger>();
			Build.Animator("Done", element.transform, 10);
			ParticleSystem stream = Build.Node("CondimentParticles0", flow).AddComponent<ParticleSystem>();
			AudioSource sound = GameScene.Sound(stream.gameObject, 1f, "squirt");
			ParticleSystem splatter = Build.Node("CondimentParticles1", flow).AddComponent<ParticleSystem>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			MeshAnimator idle = Anim(flow, "Idle");
			Finger(At(12f), true);
			// Turn from 0 keeps angles past 180 negative, so a wobble of 5 degrees either way
			// spans about 10, not about 350.
			float wobble = Span(() => Turn(0f, sauce.transform.localEulerAngles.z), 30);
			Assert.True(wobble > 8f && wobble <= 10.01f);   // 5 degrees either way
			Assert.True(Shown(spray) && !Shown(idle) && stream.isPlaying && splatter.isPlaying && sound.isPlaying);
			// The finger is lifted, then one more frame runs, before the spray, particles and
			// sound are expected to stop and Idle to show again.
			Finger(At(12f), false);
			Host.Step(Frame);
			Assert.True(!Shown(spray) && Shown(idle) && !stream.isPlaying && !splatter.isPlaying && !sound.isPlaying);
		}
	}
}
