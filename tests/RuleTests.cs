/*
 * Tests the touch dispatcher, MeshSet and MeshAnimator by stepping the Host and comparing what
 * small recording stubs wrote. The Observer instances in J2 share one log, so the order of events
 * across observers shows in it. Drag clears that log, plays a press, a move and a release, and
 * returns the joined entries. Listener logs what a MeshAnimator tells its delegate, and J5 checks
 * that against the frame count and loop settings.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using IxneTro;
using PelneTra;
using UnityEngine;
using Xunit;
using Touch = PelneTra.Touch;

namespace Tests {
	public class RuleTests : World {
		// Writes what it hears to a shared log: name and + (began), ~ (moved), - (ended), x (cancelled).
		private class Observer : ISingleTouchObserver {
			public string Name;
			/// <summary>
			/// Returned from OnTouchBegan. J2 turns it off on the highest observer to check that
			/// declining a touch passes it down, and that the declining observer then hears nothing
			/// more of that touch.
			/// </summary>
			public bool Claims = true;
			public List<string> Log;

			public bool OnTouchBegan(Touch touch) { Log.Add(Name + "+"); return Claims; }
			public void OnTouchMoved(Touch touch) { Log.Add(Name + "~"); }
			public void OnTouchEnded(Touch touch) { Log.Add(Name + "-"); }
			public void OnTouchCancelled(Touch touch) { Log.Add(Name + "x"); }
		}

		private class Listener : IMeshAnimatorDelegate {
			public List<string> Log = new List<string>();

			public void OnMeshAnimatorPlay(MeshAnimator animator) { Log.Add("play"); }
			public void OnMeshAnimatorFrame(MeshAnimator animator) { Log.Add(animator.CurrentIndex.ToString()); }
			public void OnMeshAnimatorStop(MeshAnimator animator) { Log.Add("stop"); }
		}

		/// <summary>
		/// Three steps of 1/60 s: press at (100, 100), hold at (150, 120), then release there. Each
		/// claimant should therefore log one began, one moved and one ended.
		/// </summary>
		private static string Drag(List<string> log) {
			log.Clear();
			Host.SetMouse(new Vector2(100f, 100f), true);
			Host.Step(1f / 60f);
			Host.SetMouse(new Vector2(150f, 120f), true);
			Host.Step(1f / 60f);
			Host.SetMouse(new Vector2(150f, 120f), false);
			Host.Step(1f / 60f);
			return string.Join(" ", log);
		}

		[Fact]
		public void J2_TouchGoesByPriorityUntilAClaimantSwallowsIt() {
			var log = new List<string>();
			var low = new Observer { Name = "low", Log = log };
			var high = new Observer { Name = "high", Log = log };
			var mid = new Observer { Name = "mid", Log = log };
			TouchDispatcher dispatcher = TouchDispatcher.Instance;
			dispatcher.Add(low, 0, true);
			dispatcher.Add(high, 10, true);
			dispatcher.Add(mid, 5, false);
			Assert.Equal("high+ high~ high-", Drag(log));
			high.Claims = false;
			// Mid claims but was added without swallowing, so low also claims. Moved and ended
			// then go to both claimants in priority order.
			Assert.Equal("high+ mid+ low+ mid~ low~ mid- low-", Drag(log));
			dispatcher.enabled = false;
			Assert.Equal("", Drag(log));
		}

		[Fact]
		public void J5_MeshSetActivatesOneElementAndStopsTheRest() {
			GameObject root = Build.Root("Flow");
			MeshAnimator idle = Build.Animator("Idle", root.transform, 10);
			Transform element = Build.Node("Element1", root.transform).transform;
			MeshAnimator hit = Build.Animator("Hit", element, 10);
			MeshAnimator done = Build.Animator("Done", element, 10);
			var set = root.AddComponent<MeshSet>();
			root.SetActive(true);
			idle.Play();
			var heard = new List<string>();
			set.Activate("Element1/Hit", e => { heard.Add(e.Key); e.Animator.Play(); });
			Assert.Equal(new[] { "Element1/Hit" }, heard);
			// Idle was playing, but activating an element turns off its renderer and stops it;
			// only Element1's Hit stays on.
			Assert.Equal(new[] { false, true, false }, new[] { idle, hit, done }.Select(a => a.GetComponent<MeshRenderer>().enabled));
			Assert.Equal(new[] { false, true, false }, new[] { idle, hit, done }.Select(a => a.IsPlaying));

			// No Element2 exists, so the callback is not called and everything, Element1 included,
			// ends up off.
			set.Activate("Element2/Hit", e => heard.Add(e.Key));
			Assert.Single(heard);
			Assert.Null(set.ActiveElement);
			Assert.All(new[] { idle, hit, done }, a => Assert.False(a.GetComponent<MeshRenderer>().enabled || a.IsPlaying));

			set.Play("Idle", 0);
			set.Stop("");
			Assert.All(new[] { idle, hit, done }, a => Assert.False(a.GetComponent<MeshRenderer>().enabled || a.IsPlaying));
		}

		[Fact]
		public void J5_MeshAnimatorTellsEveryFrameLoopsAndWraps() {
			GameObject root = Build.Root("Root");
			MeshAnimator animator = Build.Animator("Hit", root.transform, 10, null, 30f);
			root.SetActive(true);
			var listener = new Listener();
			animator.Delegate = listener;
			animator.Play();
			Host.Step(0.21f);   // one long frame: six animation frames, none skipped
			Assert.Equal("play 0 1 2 3 4 5 6", string.Join(" ", listener.Log));
			Assert.Equal(7, animator.CurrentFrame);
			Assert.False(animator.IsComplete);
			Host.Run(0.5f);   // ten frames: nine heard as frames, the last by the stop alone
			// Skip(8) passes "play" and 0 to 6. Frames 7 and 8 are heard, then stop once frame 9
			// is reached.
			Assert.Equal("7 8 stop", string.Join(" ", listener.Log.Skip(8)));
			Assert.True(animator.IsComplete);
			Assert.False(animator.IsPlaying);

			listener.Log.Clear();
			animator.Loop = 1;
			animator.Play();   // from the first frame again, twice through: the wrap's last frame is heard
			Host.Run(1f);
			Assert.Equal("play 0 1 2 3 4 5 6 7 8 9 0 1 2 3 4 5 6 7 8 stop", string.Join(" ", listener.Log));
			// Jumps wrap over the ten frames: -1 gives 9 and 12 gives 2.
			animator.Jump(-1);
			Assert.Equal(9, animator.CurrentIndex);
			animator.Jump(12);
			Assert.Equal(2, animator.CurrentIndex);
		}
	}
}
