/*
 * Does the host's part for the game scene: builds it, steps frames at 60 fps and plays a child's
 * part with one finger: a tap that wakes the dog in its house, a drag that flies it about, and
 * later a tap on the home button, which takes the game to the (empty) title scene. One line a
 * second tells what the player, the camera, the actions and the music are doing.
 */
using System;
using App.Game;
using App.Game.Actions.Concrete.GasPlanet;
using App.Game.Actions.Sensors;
using App.Game.Actions.Traps;
using App.Game.Players;
using UnityEngine;

namespace Example {
	public static class Program {
		public static void Main() {
			Host.SetScreenSize(1024, 768);
			GameController game = GameScene.Build();
			Host.RegisterScene("Title", () => { });
			game.gameObject.SetActive(true);
			PlayerController player = game.PlayerController;
			Transform actions = game.transform.Find("Actions");
			var house = actions.Find("House").GetComponent<TrapController>();
			var trap = actions.Find("Trap").GetComponent<TrapController>();
			var sensor = actions.Find("Sensor").GetComponent<SensorController>();
			var planet = actions.Find("GasPlanet").GetComponent<GasPlanetController>();
			Vector2 finger = Vector2.zero;
			for (int frame = 1; Application.loadedLevelName != "Title" && frame < 60 * 15; frame++) {
				if (frame == 120 || frame == 240) {
					finger = Camera.main.WorldToScreenPoint(player.transform.position);   // on the dog
					Host.SetMouse(finger, true);
				} else if (frame == 123) {
					Host.SetMouse(finger, false);
				} else if (frame > 240 && frame <= 330) {
					Host.SetMouse(finger += new Vector2(4f, 2f), true);                    // drag up right
				} else if (frame == 360) {
					Host.SetMouse(finger, false);
				} else if (frame == 600) {
					finger = Camera.main.WorldToScreenPoint(game.HomeButton.transform.position);
					Host.SetMouse(finger, true);
				} else if (frame == 603) {
					Host.SetMouse(finger, false);
				}
				Host.Step(1f / 60f);
				if (frame % 60 == 0 && Application.loadedLevelName != "Title") {
					Console.WriteLine($"{Time.time,5:F1}s player {player.State,-8} {Show(player.transform.position)}"
						+ $" camera {Show(game.CameraController.transform.position)} house {house.State,-8} trap {trap.State}"
						+ $" sensor {sensor.State} gas planet {(planet.ActiveStateCanBeToggled ? "Idle" : "Gassing")}"
						+ $" home {(game.HomeButton.GetComponent<Renderer>().enabled ? "shown" : "hidden")}"
						+ $" music {game.MusicController.Source.volume:F2}");
				}
			}
			Console.WriteLine($"{Time.time,5:F1}s home tapped, level loaded: {Application.loadedLevelName}");
		}

		private static string Show(Vector3 position) {
			return $"({position.x,5:F2}, {position.y,5:F2})";
		}
	}
}
