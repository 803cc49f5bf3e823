/*
 * The tests share one engine world: each test starts from a reset world, one at a time.
 */
using System;
using GalviBex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	public abstract class World : IDisposable {
		protected World() {
			Host.Reset();
			UnityEngine.Random.InitState(7);
			NativeBridge.DefaultOperatingSystemVersion = "30";
		}

		public void Dispose() {
			Host.Reset();
		}
	}
}
