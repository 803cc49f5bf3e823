/*
 * J9: a hint shape shows at the next element of an idle trap or portal while the free player is near.
 */
using App.Game;
using App.Game.Actions.Hints;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using App.Game.Audio;
using App.Game.Flows;
using App.Game.Players;
using Example;
using UnityEngine;
using Xunit;

namespace Tests {
	public class HintTests : World {
		private GameController m_Game;

		public HintTests() {
			m_Game = GameScene.Core();
		}

		// The hint under its action: a Hint and its shape, a quad with a sound.
		private static HintShape Hint(Component action, FlowElement element) {
			GameObject hint = Build.Node("Hint", action.transform);
			hint.AddComponent<Hint>();
			return Build.Add<HintShape>(Build.Sprite("Shape", hint.transform), "m_AudioClip", Build.Clip(0.5f, "hint"), "m_Element", element);
		}

		// A trap, a concurrent trap (whose shape names its element) or a portal at (12, 5).
		[Theory]
		[InlineData("trap")]
		[InlineData("concurrent")]
		[InlineData("portal")]
		public void J9_HintShowsNearNextElementAndHides(string kind) {
			Component action;
			Transform element;
			if (kind == "portal") {
				action = PortalTests.Pair(m_Game);
				element = action.transform.Find("Container/Disappear/Element1");
			} else {
				action = kind == "trap"
					? GameScene.Trap<TrapController>("Trap", m_Game.transform.Find("Actions"), new Vector3(12f, 5f, 0f), 1, typeof(SnapToNextElementCondition))
					: TrapTests.Trap(m_Game, typeof(ConcurrentFlow), 1, typeof(SnapToAnyElementCondition));
				element = action.transform.Find("Flow/Element1");
			}
			HintShape shape = Hint(action, kind == "concurrent" ? element.GetComponent<FlowElement>() : null);
			var renderer = shape.GetComponent<MeshRenderer>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			Assert.Equal(HintState.Hide, shape.State);
			Assert.False(renderer.enabled);
			Tap(new Vector3(11f, 5f, 0f));
			Host.Run(0.3f);
			Assert.Equal(HintState.Show, shape.State);
			Assert.True(renderer.enabled);
			Near(new Vector2(12f, 5f), (Vector2) shape.transform.position);
			Assert.True(shape.GetComponentInChildren<AudioSource>().isPlaying);
			// It spins, and grows to its size, one pixel a unit, pulsing 10% over it at times.
			float angle = shape.transform.localEulerAngles.z, most = 0f;
			for (int i = 0; i < 72; i++) {
				Host.Step(Frame);
				most = Mathf.Max(most, shape.transform.localScale.x);
			}
			Assert.NotEqual(angle, shape.transform.localEulerAngles.z);
			Assert.InRange(most, 0.0105f, 0.0111f);
			Assert.Null(shape.GetComponentInChildren<AudioSourceController>());
			Tap(new Vector3(9.5f, 5f, 0f));
			Host.Run(0.8f);
			Assert.Equal(HintState.Show, shape.State);
			Host.Run(0.4f);
			Assert.Equal(HintState.Hide, shape.State);
			Tap(new Vector3(11f, 5f, 0f));
			Until(() => shape.State == HintState.Show, 1f);
			PlayerController player = m_Game.PlayerController;
			FlyInto(element);
			Until(() => player.State != PlayerState.Idle && player.State != PlayerState.Move, 1f);
			Assert.Equal(HintState.Hide, shape.State);
			Host.Run(0.5f);
			Assert.False(renderer.enabled);
		}

		// A trap that snaps to its current element shows the hint there, not at the next one.
		[Fact]
		public void J9_HintOfATrapThatSnapsToItsCurrentElementShowsThere() {
			var trap = TrapTests.Trap(m_Game, typeof(FixedFlow), 2, typeof(SnapToCurrentElementCondition));
			HintShape shape = Hint(trap, null);
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			trap.Flow.Advance();
			Tap(new Vector3(11f, 5f, 0f));
			Until(() => shape.State == HintState.Show, 1f);
			Host.Run(0.3f);
			Near(new Vector2(12f, 5f), (Vector2) shape.transform.position);
		}

		// Beside the played Element1 and near Element2 the free player sees no hint while the trap is
		// done; once the trap idles the shape shows at Element2; it hides at once when the player
		// snaps to another trap.
		[Fact]
		public void J9_HintWaitsForIdleTrapAndHidesAtOnceForBusyPlayer() {
			Transform actions = m_Game.transform.Find("Actions");
			var trap = GameScene.Trap<TrapController>("Trap", actions, new Vector3(12f, 5f, 0f), 2, typeof(SnapToNextElementCondition),
				typeof(ReleaseOnEveryElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition));
			var other = GameScene.Trap<TrapController>("Other", actions, new Vector3(13.9f, 6f, 0f), 1, typeof(SnapToNextElementCondition));
			HintShape shape = Hint(trap, null);
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			FlyInto(trap.transform.Find("Flow/Element1"));
			Until(() => trap.State == TrapState.Done, 3f);
			Assert.Equal(PlayerState.Idle, m_Game.PlayerController.State);
			Host.Run(1.5f);
			Assert.Equal(HintState.Hide, shape.State);
			Tap(new Vector3(12.6f, 6f, 0f));
			Until(() => trap.State == TrapState.Idle, 1f);
			Until(() => shape.State == HintState.Show, 0.5f);
			Host.Run(0.3f);
			Near(new Vector2(13f, 5f), (Vector2) shape.transform.position);
			FlyInto(other.transform);
			Until(() => other.State != TrapState.Idle, 1f);
			Assert.Equal(TrapState.Idle, trap.State);
			Assert.Equal(HintState.Hide, shape.State);
		}
	}
}
