using System;
using App.Game;
using App.Game.Actions.Traps;
using App.Game.Actions.Traps.Conditions;
using UnityEngine;

namespace Example {
	public static class Program {
		public static void Main() {
			GameController game = GameScene.Core();
			var trap = GameScene.Trap<TrapController>("Trap", game.transform.Find("Actions"), new Vector3(12f, 5f, 0f), 1, typeof(SnapToNextElementCondition), typeof(ReleaseOnLastElementCondition));
			game.gameObject.SetActive(true);
			for (int i = 0; i < 300; i++) {
				Host.Step(1f / 60f);
				if (i % 30 == 0) Console.WriteLine($"{Time.time:F2} player {game.PlayerController.State} {game.PlayerController.transform.position} cam {game.CameraController.transform.position} trap {trap.State} next loaded {trap.Flow.Next?.IsLoaded} loader visible {trap.Loader.IsVisible}");
				if (i == 60) Host.SetMouse(game.CameraController.GetComponent<Camera>().WorldToScreenPoint(new Vector3(12f, 5f, 0f)), true);
				if (i == 70) Host.SetMouse(game.CameraController.GetComponent<Camera>().WorldToScreenPoint(new Vector3(12f, 5f, 0f)), false);
			}
			Console.WriteLine("errors " + Host.Errors.Count);
		}
	}
}
