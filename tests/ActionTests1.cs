/*
 * J15-J22: the concrete actions' own rules, each action built as the scene joins it.
 */
using System;
using System.Collections.Generic;
using App.Game;
using App.Game.Actions.Concrete.AlienEyes;
using App.Game.Actions.Concrete.DogHouse;
using App.Game.Actions.Concrete.FoodVendor;
using App.Game.Actions.Concrete.Lighthouse;
using App.Game.Actions.Concrete.Moon;
using App.Game.Actions.Concrete.Party;
using App.Game.Actions.Concrete.Peekaboo;
using App.Game.Actions.Concrete.RocketLaunch;
using App.Game.Actions.Concrete.Seahorse;
using App.Game.Actions.Concrete.SlobberyKiss;
using App.Game.Actions.Concrete.Whale;
using App.Game.Actions.Sensors;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using App.Game.Flows;
using Example;
using IxneTro;
using UnityEngine;
using Xunit;

namespace Tests {
	/// <summary>
	/// Every test builds a fresh core scene (through Trap, or by hand in the seahorse test), keeps
	/// its GameController in m_Game, and drives it with the inherited Tap, Until and Frame plus
	/// Host's stepping and mouse calls.
	/// </summary>
	public class ActionTests1 : World {
		/// <summary>
		/// Where each trap stands. Leave taps 1.5 to its left, and the second trap in J17 and the
		/// spaceship in J22 are placed relative to it.
		/// </summary>
		private static readonly Vector3 Spot = new Vector3(12f, 5f, 0f);
		/// <summary>
		/// Last replaces release-on-every-element with release-on-last-element and drops the
		/// not-triggered idle condition. Trap uses it whenever a test passes its own idle
		/// condition.
		/// </summary>
		private static readonly Type[] Plain = { typeof(SnapToNextElementCondition), typeof(ReleaseOnEveryElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition) };
		private static readonly Type[] Last = { typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition) };
		/// <summary>
		/// Set by Trap, or directly in the seahorse test, and needed by Begin to activate the
		/// scene. J16 also reads the player from it.
		/// </summary>
		private GameController m_Game;

		// The core scene with a trap of the given kind at Spot (the plain conditions unless others are
		// given, and a continue condition), not yet started; its elements stand one below the other,
		// out of the way of the player's idle drift.
		private T Trap<T>(int elements, Type more = null) where T : TrapController {
			m_Game = GameScene.Core();
			// With no extra type the Plain set is copied. With one, the set is Last plus that
			// type, so J19 ends up with SnapToNext, ReleaseOnLast and
			// IdleWhenCurrentElementNotTriggered.
			var conditions = new List<Type>(more == null ? Plain : Last);
			if (more != null) conditions.Add(more);
			T trap = GameScene.Trap<T>(typeof(T).Name, m_Game.transform.Find("Actions"), Spot, elements, conditions.ToArray());
			// Element i goes to y = 1.2 - 1.2i, so element 2 sits at -1.2 and element 3 at -2.4.
			// Element 1 keeps the place GameScene gave it.
			for (int i = 2; i <= elements; i++) trap.transform.Find("Flow/Element" + i).localPosition = new Vector3(0f, 1.2f - 1.2f * i, 0f);
			return trap;
		}

		private void Begin() {
			// Tests add all their components before calling this. One second then runs before the
			// first tap.
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
		}

		// Gives the animator below the action blank frames of the given count.
		private static MeshAnimator Frames(Component action, string path, int frames) {
			var animator = action.transform.Find(path).GetComponent<MeshAnimator>();
			// Build.Set reaches the animator's field through its name as a string, so renaming
			// m_Animation breaks this only at run time.
			Build.Set(animator, "m_Animation", Build.Animation(frames));
			return animator;
		}

		private static ParticleSystem Particles(string name, Component parent) {
			return Build.Node(name, parent.transform).AddComponent<ParticleSystem>();
		}

		private void Tap(Component action, int element) {
			// Elements are numbered from 1 under the action's Flow node. The tap goes to that
			// element's world position.
			Tap(action.transform.Find("Flow/Element" + element).position);
		}

		// Calls the player off the trap's current element, so that the trap goes back to Idle.
		private void Leave(TrapController trap) {
			Until(() => trap.State == TrapState.Done);
			// A point 1.5 to the left of Spot is clear of the elements, which stand at or below
			// Spot. The tap only works once the trap has reached Done.
			Tap(Spot + new Vector3(-1.5f, 0f, 0f));
			Until(() => trap.State == TrapState.Idle);
		}

		// Flies the player off to the left, finger by finger, until Spot is far off screen.
		private void FlyAway() {
			// The mouse is pressed 2 pixels from the left edge, halfway up the screen. It is held
			// for 1 s and released for 0.5 s, four times over.
			var edge = new Vector2(2f, UnityEngine.Screen.height / 2f);
			for (int i = 0; i < 4; i++) {
				Host.SetMouse(edge, true); Host.Run(1f);
				Host.SetMouse(edge, false); Host.Run(0.5f);
			}
		}

		// Steps frames until the condition holds; false if it did not within the time.
		// Steps the given time; the times at which the condition became true.
		private static List<float> Rises(float seconds, Func<bool> condition) {
			// A rise is recorded only when the condition was false before a step and true after
			// it, so a condition already true at the start is not counted. The condition is
			// evaluated twice per step, so it must have no side effects.
			var rises = new List<float>();
			bool was = condition();
			// Time advances by repeated float addition of Frame, so the number of steps can differ
			// by one from seconds / Frame.
			for (float t = 0f; t < seconds; t += Frame) {
				Host.Step(Frame);
				if (condition() && !was) rises.Add(Time.time);
				was = condition();
			}
			return rises;
		}

		// At least the given count of times, each gap within min..max seconds (give or take frames).
		private static void Gaps(List<float> times, int count, float min, float max) {
			// Only the count has a lower bound. Every gap between neighbours gets 0.05 s of slack
			// on each side; for example, min 3 and max 5 accept gaps from 2.95 to 5.05.
			Assert.True(times.Count >= count, times.Count + " times");
			for (int i = 1; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], min - 0.05f, max + 0.05f);
		}

		[Fact]
		public void J15_SatelliteDishBouncesWhileFirstElementDone() {
			var house = Trap<DogHouseController>(2);
			MeshAnimator dish = Build.Animator("SatelliteDish", house.transform, 10);
			Begin();
			// Before any tap the dish never starts within 6 s. Once element 1 is done it starts at
			// least three times, 3 to 5 s apart. Once the trap is trapped on element 2 it stays
			// still for 12 s.
			Assert.Empty(Rises(6f, () => dish.IsPlaying));
			Tap(house, 1);
			Until(() => house.State == TrapState.Done);
			Gaps(Rises(20f, () => dish.IsPlaying), 3, 3f, 5f);
			Tap(house, 2);
			Until(() => house.State == TrapState.Trapped);
			Assert.Empty(Rises(12f, () => dish.IsPlaying));
			Assert.Same(house.Flow.Elements[1], house.Flow.Current);
		}

		[Fact]
		public void J16_AlienEyesAppearFollowBlinkAndGoOffScreen() {
			var alien = Trap<AlienEyesController>(1, typeof(IdleWhenCurrentElementNotVisibleConditionAlienEyes));
			GameObject eyes = Build.Node("TrackingEyes", alien.transform, new Vector3(0f, 1f, 0f));
			var pupils = new Transform[3];
			for (int i = 0; i < 3; i++) {
				GameObject eye = Build.Sprite("AlienEye" + i, eyes.transform, new Vector3(0.5f * i - 0.5f, 0f, 0f), 0.4f);
				Build.Node("Shine", eye.transform);
				pupils[i] = Build.Sprite("Pupil", eye.transform, Vector3.zero, 0.1f).transform;
			}
			Build.Add<AlienEyesTracking>(eyes, "Speed", 20f);
			eyes.SetActive(false);
			alien.transform.Find("Flow").GetComponent<IdleWhenCurrentElementNotVisibleConditionAlienEyes>().m_AlienEyesTracking = eyes;
			Begin();
			Tap(alien, 1);
			MeshAnimator hit = alien.Flow.Elements[0].HitAnimator;
			// The eyes must stay hidden through the hit animation's next-to-last frame and appear
			// on its last frame.
			Until(() => hit.CurrentFrame == hit.LastFrame - 1);
			Assert.False(eyes.activeSelf);
			Until(() => hit.CurrentFrame == hit.LastFrame);
			Assert.True(eyes.activeSelf);
			Host.Step(Frame);
			// The player sits between the outer eyes and a metre below them: past the bound.
			Assert.True(pupils[0].localPosition.x > 0f && pupils[2].localPosition.x < 0f);
			// All three pupils sit at a local y of exactly -4.1, compared to three decimals.
			Assert.All(pupils, pupil => Assert.Equal(-4.1f, pupil.localPosition.y, 3));
			// One blink loop: 2 to 4 s between blinks, start to start, with the blink (up to 0.35 s) between.
			Gaps(Rises(15f, () => !pupils[0].parent.GetComponent<MeshRenderer>().enabled), 3, 2f, 4.35f);
			Vector3 player = m_Game.PlayerController.transform.position;
			// Each pupil's x is five times the player's x offset from its own eye, clamped to ±3.7
			// and compared to one decimal. An offset of 0.5 gives 2.5; an offset of 1 gives 5,
			// which is clamped to 3.7.
			Assert.All(pupils, pupil => Assert.Equal(Mathf.Clamp((player.x - pupil.parent.position.x) * 5f, -3.7f, 3.7f), pupil.localPosition.x, 1));
			Assert.Equal(TrapState.Done, alien.State);
			// Moving the player away hides the eyes and returns the trap from Done to Idle.
			FlyAway();
			Assert.False(eyes.activeSelf);
			Assert.Equal(TrapState.Idle, alien.State);
		}

		[Fact]
		public void J17_VendorAndKissPlayIdle1OrIdle2UnlessAnimating() {
			var vendor = Trap<FoodVendorController>(1);
			// The second trap is built directly with Plain conditions so it shares m_Game's
			// Actions node. It stands 2 above the vendor.
			var kiss = GameScene.Trap<SlobberyKissController>("Kiss", m_Game.transform.Find("Actions"), Spot + new Vector3(0f, 2f, 0f), 1, Plain);
			MeshAnimationAsset idle1 = Build.Animation(75), idle2 = Build.Animation(15);
			vendor.Idle1 = kiss.Idle1 = idle1;
			vendor.Idle2 = kiss.Idle2 = idle2;
			Begin();
			var idles = new[] { vendor.IdleAnimator, kiss.IdleAnimator };
			var starts = new[] { new List<float>(), new List<float>() };
			int ones = 0, twos = 0;
			// Before each step the playing state and clip are saved. The test asserts that no clip
			// changed while the animator was playing. It counts a start only on a
			// stopped-to-playing transition and tallies which of the two clips started.
			for (int frame = 0; frame < 3600; frame++) {
				bool[] was = { idles[0].IsPlaying, idles[1].IsPlaying };
				MeshAnimationAsset[] shown = { idles[0].Animation, idles[1].Animation };
				Host.Step(Frame);
				for (int i = 0; i < 2; i++) {
					Assert.True(!was[i] || idles[i].Animation == shown[i], "swapped while animating");
					if (!idles[i].IsPlaying || was[i]) continue;
					starts[i].Add(Time.time);
					if (idles[i].Animation == idle1) ones++; else if (idles[i].Animation == idle2) twos++;
				}
			}
			// Idle1 lasts 2.5 s, so a turn that comes 2 s after it is skipped: gaps of 2 to 6 s.
			Gaps(starts[0], 10, 2f, 6f);
			Gaps(starts[1], 10, 2f, 6f);
			// Idle1 must start more than twice as often as Idle2, and Idle2 must start at least
			// once.
			Assert.True(ones > 2 * twos && twos > 0, ones + " / " + twos);
		}

		[Fact]
		public void J18_LighthouseBeamOnAt61OffAt36AndIdleShowsDonePose() {
			var lighthouse = Trap<LighthouseController>(2);
			MeshAnimator on = Frames(lighthouse, "Flow/Element1/Hit", 70), off = Frames(lighthouse, "Flow/Element2/Hit", 40);
			var beam = Build.Add<BeamController>(Build.Node("Beam", lighthouse.transform), "m_Speed", 2f);
			Transform shape = Build.Sprite("Shape", beam.transform, new Vector3(0f, 1f, 0f)).AddComponent<BeamShape>().transform;
			Func<float> alpha = () => shape.GetComponent<MeshRenderer>().material.color.a;
			Begin();
			Tap(lighthouse, 1);
			// The beam switches on exactly between frames 60 and 61 of element 1's hit, and off
			// between frames 35 and 36 of element 2's hit.
			Until(() => on.CurrentFrame == 60);
			Assert.False(beam.m_State);
			Until(() => on.CurrentFrame == 61);
			Assert.True(beam.m_State);
			Host.Step(Frame);
			// On the first frame after switching on the alpha is still 0. Half a second later it
			// is above 1, and the shape has turned more than 50° about y.
			Assert.Equal(0f, alpha());
			Host.Run(0.5f);
			Assert.True(alpha() > 1f && shape.localEulerAngles.y > 50f, "fades in and sweeps");
			Leave(lighthouse);
			// Back in Idle, the idle animator shows the done clip of the element just left.
			Assert.Same(lighthouse.Flow.Elements[0].DoneAnimator.Animation, lighthouse.IdleAnimator.Animation);
			Tap(lighthouse, 2);
			Until(() => off.CurrentFrame == 35);
			Assert.True(beam.m_State);
			Until(() => off.CurrentFrame == 36);
			Assert.False(beam.m_State);
			Host.Step(Frame);
			Assert.True(alpha() > 0.5f);
			Host.Run(0.5f, 1f / 30f);   // frames that end past the fade's length: it still ends at 0
			Assert.Equal(0f, alpha());
			Leave(lighthouse);
			Assert.Same(lighthouse.Flow.Elements[1].DoneAnimator.Animation, lighthouse.IdleAnimator.Animation);
		}

		[Fact]
		public void J19_MoonMusicStartsOnSnapFadesInWhileTrappedThenOutAndOff() {
			var moon = Trap<MoonController>(1, typeof(IdleWhenCurrentElementNotTriggeredCondition));
			var music = moon.gameObject.AddComponent<AudioSource>();
			music.clip = Build.Clip(60f, "moon");
			music.loop = true;
			music.playOnAwake = false;
			Begin();
			Assert.False(music.isPlaying);
			Tap(moon, 1);
			Until(() => moon.State == TrapState.Snap);
			Assert.True(music.isPlaying);
			Until(() => moon.State == TrapState.Trapped);
			// On entering Trapped the volume is at most 0.06, and by the time Trapped ends it is
			// above 0.7. After 0.2 s more the music still plays, at least 0.2 quieter, until it
			// stops at volume 0.
			Assert.InRange(music.volume, 0f, 0.06f);
			Until(() => moon.State != TrapState.Trapped);
			float loud = music.volume;
			Assert.True(loud > 0.7f, "faded in to " + loud);
			Host.Run(0.2f);
			Assert.True(music.isPlaying && music.volume < loud - 0.2f);
			Until(() => !music.isPlaying);
			Assert.Equal(0f, music.volume);
		}

		[Fact]
		public void J20_PartyConfettiAtFrame56() {
			var party = Trap<PartyController>(1);
			MeshAnimator hit = Frames(party, "Flow/Element1/Hit", 60);
			ParticleSystem confetti = Particles("Confetti", party), confetti1 = Particles("Confetti1", party);
			Begin();
			Tap(party, 1);
			Until(() => hit.CurrentFrame == 55);
			// Neither particle system has started on frame 55; both are playing on frame 56.
			Assert.False(confetti.isPlaying || confetti1.isPlaying);
			Until(() => hit.CurrentFrame == 56);
			Assert.True(confetti.isPlaying && confetti1.isPlaying);
		}

		[Fact]
		public void J20_WhaleBlowsAtFrame42OfElement2() {
			var whale = Trap<WhaleController>(2);
			Frames(whale, "Flow/Element1/Hit", 50);
			MeshAnimator hit = Frames(whale, "Flow/Element2/Hit", 50);
			ParticleSystem blow = Particles("Blow", whale);
			Begin();
			Tap(whale, 1);
			// Completing element 1 and leaving does not start the blow; only element 2's hit
			// reaching frame 42 does.
			Leave(whale);
			Assert.False(blow.isPlaying);
			Tap(whale, 2);
			Until(() => hit.CurrentFrame == 41);
			Assert.False(blow.isPlaying);
			Until(() => hit.CurrentFrame == 42);
			Assert.True(blow.isPlaying);
		}

		[Fact]
		public void J20_SeahorseBubblesAtFrame3() {
			m_Game = GameScene.Core();
			GameObject node = Build.Node("Seahorse", m_Game.transform.Find("Actions"), Spot);
			// The seahorse is built by hand: a loader sprite of size 4, then a Flow with an idle
			// animator and one element. The flow uses FixedFlow, MeshSet and
			// HitNextElementCondition instead of the trap conditions. The controller is added
			// last, after its children exist.
			Build.Sprite("Loader", node.transform, Vector3.zero, 4f).AddComponent<SensorLoader>();
			GameObject flow = Build.Node("Flow", node.transform);
			Build.Animator("Idle", flow.transform, 10);
			GameScene.Element("Element1", flow.transform, Vector3.zero);
			flow.AddComponent<FixedFlow>();
			flow.AddComponent<MeshSet>();
			flow.AddComponent<HitNextElementCondition>();
			ParticleSystem bubbles = Particles("Bubbles", node.transform);
			var horse = node.AddComponent<SeahorseController>();
			Begin();
			Tap(horse, 1);
			MeshAnimator hit = horse.Flow.Elements[0].HitAnimator;
			// The IsPlaying check makes the wait end on frame 2 only while the hit animation is
			// playing.
			Until(() => hit.CurrentFrame == 2 && hit.IsPlaying);
			Assert.False(bubbles.isPlaying);
			Until(() => hit.CurrentFrame == 3);
			Assert.True(bubbles.isPlaying);
		}

		[Fact]
		public void J21_PeekabooTimeoutPlaysEvery1To3SecondsWhileShown() {
			var peekaboo = Trap<PeekabooController>(1);
			peekaboo.transform.Find("Flow/Idle").gameObject.AddComponent<PeekabooTimeout>();
			Begin();
			MeshAnimator idle = peekaboo.IdleAnimator;
			// Each play (10 frames, a third of a second) is followed by a wait of 1 to 3 s.
			Gaps(Rises(12f, () => idle.IsPlaying), 3, 1.33f, 3.34f);
			Tap(peekaboo, 1);
			Until(() => peekaboo.State == TrapState.Trapped);
			// Once trapped, the idle animation does not start at all for 4 s.
			Assert.Empty(Rises(4f, () => idle.IsPlaying));
		}

		[Fact]
		public void J22_RocketLaunchesClimbsHidesAndResetsWhenBothAllow() {
			var rocket = Trap<RocketLaunch>(1, typeof(IdleWhenCurrentElementNotVisibleConditionRocket));
			MeshAnimator hit = Frames(rocket, "Flow/Element1/Hit", 60);
			GameObject node = Build.Node("SpaceShip", m_Game.transform.Find("Actions"), Spot + new Vector3(1.5f, 0f, 0f));
			node.AddComponent<Wrap>();
			GameObject container = Build.Animator("Container", node.transform, 5).gameObject;
			ParticleSystem smoke = Particles("Smoke", node.transform), smoke2 = Particles("Smoke2", node.transform);
			var ship = Build.Add<SpaceShipController>(node, "smoke", smoke.gameObject, "smoke2", smoke2.gameObject);
			// The same ship goes into both the controller and the visibility condition, which
			// reads it separately.
			rocket.m_SpaceShipController = ship;
			rocket.transform.Find("Flow").GetComponent<IdleWhenCurrentElementNotVisibleConditionRocket>().m_SpaceShipController = ship;
			Begin();
			Tap(rocket, 1);
			Until(() => hit.CurrentFrame == 49);
			// The ship is still Unknown on frame 49. Its start position is taken there, and one
			// step after frame 50 it is Launched with both smokes playing.
			Assert.Equal(SpaceShipState.Unknown, ship.State);
			Vector3 start = node.transform.position;
			Until(() => hit.CurrentFrame == 50);
			Host.Step(Frame);
			Assert.Equal(SpaceShipState.Launched, ship.State);
			Assert.True(smoke.isPlaying && smoke2.isPlaying);
			Until(() => ship.State == SpaceShipState.Hidden);
			// By the time the ship is Hidden it has climbed more than 2 above its start, its
			// container is inactive and both smokes have stopped.
			Assert.True(node.transform.position.y > start.y + 2f);
			Assert.False(container.activeSelf || smoke.isPlaying || smoke2.isPlaying);
			Host.Run(2f);
			// Two seconds after hiding, the trap is still Done, so a hidden ship alone does not
			// return it to Idle.
			Assert.Equal(TrapState.Done, rocket.State);
			FlyAway();
			Assert.Equal(TrapState.Idle, rocket.State);
			// Only after the player flies away do the trap and ship reset together: the ship is
			// Unknown, the container is active again and Wrap's y equals the start to three
			// decimals.
			Assert.Equal(SpaceShipState.Unknown, ship.State);
			Assert.True(container.activeSelf);
			Assert.Equal(start.y, ship.GetComponent<Wrap>().Position.y, 3);
		}
	}
}
