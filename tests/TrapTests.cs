/*
 * J5 traps: snap, trap, hit, release, done and back to idle by their conditions and flows; J6 the
 * camera following a blocking's tracking clip.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Game;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using App.Game.Cameras;
using App.Game.Flows;
using App.Game.Players;
using Example;
using IxneTro;
using UnityEngine;
using Xunit;

namespace Tests {
	/// <summary>
	/// The base World constructor runs first, so each test builds its core game on a freshly reset
	/// host.
	/// </summary>
	public class TrapTests : World {
		/// <summary>
		/// Each test adds its traps under this game before calling SetActive(true) on it.
		/// </summary>
		private GameController m_Game;

		public TrapTests() {
			m_Game = GameScene.Core();
		}

		// A trap at (12, 5) with the given flow, whose elements (made last to first, so the flow must
		// sort them) go down and left: Element2 at (11, 3.8).
		internal static TrapController Trap(GameController game, Type flow, int elements, params Type[] conditions) {
			GameObject trap = Build.Node("Trap", game.transform.Find("Actions"), new Vector3(12f, 5f, 0f));
			// The loader sits at the trap's origin; the loader test moves it to take the trap off
			// screen.
			Build.Sprite("Loader", trap.transform, Vector3.zero, 4f).AddComponent<TrapLoader>();
			GameObject node = Build.Node("Flow", trap.transform);
			Build.Animator("Idle", node.transform, 10);
			for (int i = elements; i >= 1; i--) {
				// Local positions: Element1 at (0, 0), Element2 at (-1, -1.2), Element3 at (-2,
				// -2.4); with the trap at (12, 5), Element1 lies on the trap itself.
				GameScene.Element("Element" + i, node.transform, new Vector3(1f - i, 1.2f - 1.2f * i, 0f));
			}
			node.AddComponent(flow);
			node.AddComponent<MeshSet>();
			foreach (Type condition in conditions) {
				node.AddComponent(condition);
			}
			// The controller is added last, after the flow, mesh set and conditions are under the
			// Flow node.
			return trap.AddComponent<TrapController>();
		}

		// Puts every mesh animator below the node on loading its frames from the resources.
		internal static void FromResources(GameObject node) {
			foreach (MeshAnimator animator in node.GetComponentsInChildren<MeshAnimator>(true)) {
				// For the Idle animator under Flow below Trap the path is "Trap/Flow/Idle"; the
				// asset is registered there and m_Animation cleared, so frames can only come from
				// the resource.
				string path = node.name + "/" + animator.transform.parent.name + "/" + animator.name;
				Host.RegisterResource(path, Build.Get<MeshAnimationAsset>(animator, "m_Animation"));
				Build.Set(animator, "m_ResourcePath", path);
				Build.Set(animator, "m_Animation", null);
			}
		}

		private static FlowElement Element(TrapController trap, int i) {
			return trap.transform.Find("Flow/Element" + i).GetComponent<FlowElement>();
		}

		[Fact]
		public void J5_FlyIntoElementSnapsTrapsHitsReleasesDoneAndIdles() {
			var trap = GameScene.Trap<TrapController>("Trap", m_Game.transform.Find("Actions"), new Vector3(12f, 5f, 0f), 1,
				typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition), typeof(IdleWhenCurrentElementNotTriggeredCondition));
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			PlayerController player = m_Game.PlayerController;
			FlowElement element = trap.Flow.Next;
			FlyInto(element.transform);
			Until(() => trap.State == TrapState.Trapped, 2f);
			Assert.Equal(PlayerState.Trapped, player.State);
			Assert.Equal(element, trap.Flow.Current);
			// Element1 lies on the trap's origin, so the snapped player stands at (12, 5).
			Assert.Equal(new Vector2(12f, 5f), (Vector2) player.transform.position);
			Assert.Equal(element.CameraBlocking.InPosition, m_Game.CameraController.transform.position);
			Assert.True(element.HitAnimator.IsPlaying);
			Until(() => trap.State != TrapState.Trapped, 1f);
			Assert.Equal(TrapState.Done, trap.State);
			Assert.Equal(PlayerState.Idle, player.State);
			Assert.True(element.HitAnimator.IsComplete);
			Assert.True(element.DoneAnimator.IsPlaying);
			Host.Run(1f);
			Assert.Equal(TrapState.Done, trap.State); // the player is still in the element
			// A tap at (9.5, 5), away from the element, moves the player off it; with the current
			// element no longer triggered the trap goes back to Idle.
			Tap(new Vector3(9.5f, 5f, 0f));
			Host.Run(1f);
			Assert.Equal(TrapState.Idle, trap.State);
			Assert.Equal(trap.IdleAnimator, trap.MeshSet.ActiveElement.Animator);
		}

		// Released at ExitFrame while Hit plays; at the end of Hit; early, with Done at once, when the
		// out point is touched past EarlyExitFrame (a touch ended before it does nothing).
		[Theory]
		[InlineData(8, -1, 0, 7)]
		[InlineData(-1, -1, 0, 19)]
		[InlineData(-1, 10, 12, 12)]
		[InlineData(-1, 10, 4, 19)]
		public void J5_ReleaseAtExitFrameEndOfHitOrEarlyTouch(int exitFrame, int earlyExitFrame, int touchFrame, int trappedUntil) {
			// Rows: exit frame 8 ends the trap after frame 7 with Released and Hit still playing;
			// without an exit frame the trap holds until frame 19, Hit's end; early exit 10 with a
			// touch at frame 12 releases there, while a touch at frame 4 is ignored and Hit runs
			// to 19.
			var trap = Trap(m_Game, typeof(FixedFlow), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			FlowElement element = Element(trap, 1);
			Build.Set(element.GetComponentInChildren<PlayerBlocking>(true), "m_ExitFrame", exitFrame);
			Build.Set(element.GetComponentInChildren<PlayerBlocking>(true), "m_EarlyExitFrame", earlyExitFrame);
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			FlyInto(element.transform);
			Until(() => trap.State == TrapState.Trapped, 2f);
			MeshAnimator hit = element.HitAnimator;
			int frame = 0;
			// At most 120 steps, two seconds at 60 fps; frame keeps the last Hit frame read while
			// still trapped.
			for (int i = 0; i < 120 && trap.State == TrapState.Trapped; i++) {
				frame = hit.CurrentFrame;
				// The finger is down on the out point only on the step whose frame equals
				// touchFrame, and up on all others.
				Host.SetMouse(Screen(element.PlayerBlocking.OutPosition), frame == touchFrame);
				Host.Step(Frame);
			}
			Assert.Equal(trappedUntil, frame);
			// An exit frame leaves the trap Released with Hit still playing; otherwise it ends
			// Done.
			Assert.Equal(exitFrame > 0 ? TrapState.Released : TrapState.Done, trap.State);
			Assert.Equal(exitFrame > 0, hit.IsPlaying);
			Assert.NotEqual(PlayerState.Trapped, m_Game.PlayerController.State);
		}

		// With Element1 played (the flow advanced, as the game does for the dog house), flying into
		// or touching an element snaps to the next, the current or any element by the condition.
		[Theory]
		[InlineData(typeof(SnapToNextElementCondition), 2, false, 2)]
		[InlineData(typeof(SnapToNextElementCondition), 2, true, 2)]
		[InlineData(typeof(SnapToNextElementCondition), 1, true, 0)]
		[InlineData(typeof(SnapToCurrentElementCondition), 1, false, 1)]
		[InlineData(typeof(SnapToCurrentElementCondition), 2, false, 0)]
		[InlineData(typeof(SnapToAnyElementCondition), 2, false, 2)]
		public void J5_SnapToNextCurrentOrAnyElement(Type condition, int into, bool touch, int snapped) {
			// Two elements; one Advance makes Element1 current and Element2 next before the player
			// moves.
			var trap = Trap(m_Game, typeof(FixedFlow), 2, condition, typeof(ReleaseOnEveryElementCondition));
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			trap.Flow.Advance();
			Transform element = Element(trap, into).transform;
			if (touch) {
				Host.SetMouse(Screen(element.position), true);
			} else {
				FlyInto(element);
			}
			Host.Run(1.5f);
			// A snapped value of 0 means no snap: the trap stays Idle and Element1 stays current,
			// as when touching the current element under the next-element condition or flying into
			// Element2 under the current-element condition.
			Assert.Equal(snapped == 0, trap.State == TrapState.Idle);
			Assert.Equal(snapped == 0 ? "Element1" : "Element" + snapped, trap.Flow.Current.name);
		}

		// Off screen the loader keeps the snap off, and elements loaded from the resources stay
		// unloaded; on screen it loads the next element and the snap follows.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void J5_LoaderOffScreenPreventsSnapAndOnScreenLoadsNextElement(bool fromResources) {
			var trap = Trap(m_Game, typeof(FixedFlow), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			if (fromResources) {
				FromResources(trap.gameObject);
			}
			Transform loader = trap.transform.Find("Loader");
			// Ten units up in local space puts the loader at (12, 15) in the world, off screen.
			loader.localPosition = new Vector3(0f, 10f, 0f);
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			FlowElement element = Element(trap, 1);
			FlyInto(element.transform);
			Host.Run(1f);
			Assert.Equal(TrapState.Idle, trap.State);
			// Elements with their own asset count as loaded anyway; resource-backed ones stay
			// unloaded while the loader is off screen.
			Assert.Equal(!fromResources, element.IsLoaded);
			loader.localPosition = Vector3.zero;
			Host.Run(0.5f);
			Assert.True(element.IsLoaded && trap.IdleAnimator.IsLoaded);
			// No second flick: back on screen, the loader loads the element and the snap follows.
			Assert.NotEqual(TrapState.Idle, trap.State);
		}

		[Fact]
		public void J5_TouchAdvancesToNextElementAndLastIdlesOffScreen() {
			var trap = Trap(m_Game, typeof(FixedFlow), 2, typeof(SnapToNextElementCondition), typeof(ReleaseOnEveryElementCondition),
				typeof(IdleWhenLastElementNotVisibleCondition));
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			FlyInto(Element(trap, 1).transform);
			Until(() => trap.State == TrapState.Done, 3f);
			Host.Run(1f);
			Assert.Equal(TrapState.Done, trap.State);
			Tap(new Vector3(9.5f, 5f, 0f)); // anywhere
			Host.Step(Frame);
			Assert.Equal(TrapState.Trapped, trap.State);
			Assert.Equal(Element(trap, 2), trap.Flow.Current);
			// Element2's position from the Trap helper: (12 - 1, 5 - 1.2).
			Assert.Equal(new Vector2(11f, 3.8f), (Vector2) m_Game.PlayerController.transform.position);
			Until(() => trap.State == TrapState.Done, 2f);
			// One second of drag toward (9, 4) leaves Element2 but keeps it on screen, so the trap
			// stays Done.
			Drag(new Vector3(9f, 4f, 0f), 1f);
			Assert.Equal(TrapState.Done, trap.State); // left, but still on screen
			Drag(new Vector3(4f, 4f, 0f), 2f);
			// After the longer drag to (4, 4) the last element is off screen, the trap idles and
			// the flow has wrapped back to Element1 as next.
			Until(() => trap.State == TrapState.Idle, 3f);
			Assert.Equal(Element(trap, 1), trap.Flow.Next);
		}

		[Fact]
		public void J5_FixedFlowRunsInNameOrderAndSeeksOnlyItsElements() {
			// Elements are made Element3 first, so this order shows the flow sorts by name; no
			// conditions are needed since only the flow is driven.
			var trap = Trap(m_Game, typeof(FixedFlow), 3);
			var other = Trap(m_Game, typeof(FixedFlow), 1);
			m_Game.gameObject.SetActive(true);
			Host.Step(Frame);
			var order = new List<string>();
			while (trap.Flow.Advance()) {
				order.Add(trap.Flow.Current.name);
			}
			Assert.Equal(new[] { "Element1", "Element2", "Element3" }, order);
			// Seeking Element2 makes it current, so Element3 is next; an element of another trap
			// is not found.
			Assert.True(trap.Flow.Seek(Element(trap, 2)));
			Assert.Equal(Element(trap, 3), trap.Flow.Next);
			Assert.False(trap.Flow.Seek(Element(other, 1)));
		}

		// Unbroken, the hugbot's flow stays on its first element, so a seek of another ends unfound;
		// broken, it walks them all.
		[Fact]
		public void J5_HugbotFlowSeeksPastItsFirstElementOnlyWhenBroken() {
			var trap = Trap(m_Game, typeof(BrokenHugbotFlow), 2);
			m_Game.gameObject.SetActive(true);
			Host.Step(Frame);
			var flow = (BrokenHugbotFlow) trap.Flow;
			// Run on a task so a seek that never returns fails after 2000 ms instead of hanging
			// the test run.
			Task<bool> seek = Task.Run(() => flow.Seek(Element(trap, 2)));
			Assert.True(seek.Wait(2000), "the seek never ends");
			Assert.False(seek.Result);
			Assert.Equal(Element(trap, 1), flow.Current);
			flow.Broken = true;
			Assert.True(flow.Seek(Element(trap, 2)));
		}

		// Each round from a seek or a rewind meets every element once, and a rewind never starts
		// with the element last played.
		[Fact]
		public void J5_RandomFlowMeetsEachElementOnceAndNeverRepeatsTheLast() {
			var trap = Trap(m_Game, typeof(RandomFlow), 3);
			var other = Trap(m_Game, typeof(FixedFlow), 1);
			m_Game.gameObject.SetActive(true);
			Host.Step(Frame);
			Flow flow = trap.Flow;
			Assert.False(flow.Seek(Element(other, 1)));
			Assert.True(flow.Seek(Element(trap, 2)));
			// World seeds the random generator with 7, so these 20 rounds see the same order on
			// every run.
			for (int round = 0; round < 20; round++) {
				// The round counts the current element, then every element Advance reaches until
				// it returns false; all three must appear and none twice.
				var met = new HashSet<FlowElement> { flow.Current };
				while (flow.Advance()) {
					Assert.True(met.Add(flow.Current));
				}
				Assert.Equal(3, met.Count);
				FlowElement last = flow.Current;
				// Rewind must not put the element just played first; the Advance after it makes
				// that first element current for the next round.
				flow.Rewind();
				Assert.NotEqual(last, flow.Next);
				flow.Advance();
			}
		}

		[Fact]
		public void J5_ConcurrentFlowSnapsToWhicheverElementIsHit() {
			var trap = Trap(m_Game, typeof(ConcurrentFlow), 2, typeof(SnapToAnyElementCondition), typeof(ReleaseOnEveryElementCondition));
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			// A concurrent flow has no next element before or after the snap; Advance returns
			// false and the hit element stays current.
			Assert.Null(trap.Flow.Next);
			FlyInto(Element(trap, 2).transform);
			Until(() => trap.State == TrapState.Trapped, 2f);
			Assert.Equal(Element(trap, 2), trap.Flow.Current);
			Assert.False(trap.Flow.Advance());
			Assert.Equal(Element(trap, 2), trap.Flow.Current);
			Assert.Null(trap.Flow.Next);
		}

		// The camera controller turned off while it eases to the snap: the ease ends, the trap traps.
		[Fact]
		public void J5_SnapEndsWhenTheCameraControllerIsTurnedOffDuringItsEase() {
			var trap = Trap(m_Game, typeof(FixedFlow), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			FlyInto(Element(trap, 1).transform);
			// Other is the state the camera controller holds while it eases to the snap.
			Until(() => m_Game.CameraController.State == CameraState.Other, 2f);
			m_Game.CameraController.enabled = false;
			// Until alone times out after 2 s; the outer 5000 ms wait on the task also catches an
			// Until that never returns.
			Assert.True(Task.Run(() => Until(() => trap.State == TrapState.Trapped, 2f)).Wait(5000), "the snap never ends");
		}

		[Fact]
		public void J6_CameraFollowsTrackingClipBetweenItsEnds() {
			var trap = Trap(m_Game, typeof(FixedFlow), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			// The tracking node sits under Element1's CameraBlocking and is driven by a 0.5 s
			// clip.
			GameObject tracking = Build.Node("CameraTracking", Element(trap, 1).transform.Find("CameraBlocking"));
			var clip = new AnimationClip();
			// x moves from 0.5 to 2 and y from -0.5 to 1 over 0.5 s, while z stays at -7.5.
			clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.5f, 2f)));
			clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0f, -0.5f), new Keyframe(0.5f, 1f)));
			clip.SetCurve("", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0f, -7.5f), new Keyframe(0.5f, -7.5f)));
			var animation = tracking.AddComponent<Animation>();
			animation.clip = clip;
			animation.playAutomatically = false;
			tracking.AddComponent<CameraTracking>();
			m_Game.gameObject.SetActive(true);
			Host.Run(1f);
			CameraBlocking blocking = Element(trap, 1).CameraBlocking;
			// The in and out points are Element1 at (12, 5) plus the clip's first and last keys:
			// (12.5, 4.5) and (14, 6).
			Assert.Equal(new Vector3(12.5f, 4.5f, -7.5f), blocking.InPosition);
			Assert.Equal(new Vector3(14f, 6f, -7.5f), blocking.OutPosition);
			Near(blocking.InPosition, tracking.transform.position);   // posed at the start until the trap plays it
			FlyInto(Element(trap, 1).transform);
			Until(() => trap.State == TrapState.Trapped, 2f);
			Transform camera = m_Game.CameraController.transform;
			Assert.Equal(blocking.InPosition, camera.position);
			Host.Run(0.25f);
			// At 0.25 s the camera is halfway along: 12.5 + 0.75 = 13.25 and 4.5 + 0.75 = 5.25.
			Assert.Equal(13.25f, camera.position.x, 0.1f);
			Assert.Equal(5.25f, camera.position.y, 0.1f);
			Host.Run(0.3f);
			// After 0.55 s in total the clip has ended; the trap is still trapped and the camera
			// rests on the out point.
			Assert.Equal(TrapState.Trapped, trap.State);
			Assert.Equal(blocking.OutPosition, camera.position);
		}
	}
}
