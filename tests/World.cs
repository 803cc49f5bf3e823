/*
 * The tests share one engine world: each test starts from a reset world, one at a time, and fails
 * when a script threw. The helpers drive the scene as a player would: a finger on world points,
 * frames until something holds.
 */
using System;
using App.Game.Players;
using GalviBex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public abstract class World : IDisposable {
		protected const float Frame = 1f / 60f;

		protected World() {
			Host.Reset();
			UnityEngine.Random.InitState(7);
			NativeBridge.DefaultOperatingSystemVersion = "30";
		}

		// A script's exception, which the engine logs and goes on from, fails the test.
		public void Dispose() {
			Exception[] errors = Host.Errors.ToArray();
			Host.Reset();
			Assert.Empty(errors);
		}

		protected static Vector2 Screen(Vector3 world) {
			return Camera.main.WorldToScreenPoint(world);
		}

		protected static void Tap(Vector3 world) {
			Host.SetMouse(Screen(world), true);
			Host.Step(Frame);
			Host.SetMouse(Screen(world), false);
			Host.Step(Frame);
		}

		// A flick just past the element: the player flies into it without the finger touching it.
		protected static void FlyInto(Transform element) {
			Vector3 from = Object.FindObjectOfType<PlayerController>().transform.position;
			Tap(element.position + (Vector3) ((Vector2) (element.position - from)).normalized * 0.5f);
		}

		// Holds the finger on a world point while the camera follows the player toward it.
		protected static void Drag(Vector3 world, float seconds) {
			for (float t = 0f; t < seconds; t += Frame) {
				Host.SetMouse(Screen(world), true);
				Host.Step(Frame);
			}
			Host.SetMouse(Screen(world), false);
			Host.Step(Frame);
		}

		// Positions are compared to a centimetre unless told otherwise.
		protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
			Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
		}

		// Steps frames until the condition holds, for at most the given time, and returns the time it took.
		protected static float Until(Func<bool> condition, float seconds = 10f) {
			float start = Time.time;
			for (; !condition(); Host.Step(Frame)) {
				Assert.True(Time.time - start < seconds, "timed out");
			}
			return Time.time - start;
		}
	}
}
