/*
 * The game scene's own jobs: the start (J1), flying by touch (J2), the camera following (J3), the
 * wrapping world (J4), a sensor (J7), the gas planet (J11), the home button (J12) and the scene
 * transitions (J13).
 */
using System.Collections.Generic;
using App.Game;
using App.Game.Actions.Concrete.DogHouse;
using App.Game.Actions.Concrete.GasPlanet;
using App.Game.Actions.Sensors;
using App.Game.Actions.Sensors.Conditions;
using App.Game.Actions.Traps;
using App.Game.Cameras;
using App.Game.Flows;
using App.Game.Players;
using Example;
using IxneTro;
using PelneTra;
using UnityEngine;
using Xunit;

namespace Tests {
	public class GameSceneTests : World {
		/// <summary>
		/// Records the (dx, dy) of each hard wrap, in the order the calls arrive.
		/// </summary>
		private class Observer : IHardWrapObserver {
			public List<Vector2> Heard = new List<Vector2>();

			public void OnHardWrap(int dx, int dy) { Heard.Add(new Vector2(dx, dy)); }
		}

		private static bool Shown(PlayerController player, string animation) {
			return player.transform.Find("Animations/" + animation).GetComponent<MeshRenderer>().enabled;
		}

		[Fact]
		public void J1_SceneStartsWithTheDogInItsHouseTheHomeButtonTheMusicAndTheGasPlanetByPreference() {
			// Build, unlike Core, gives the full scene with the dog house and the gas planet.
			GameController game = GameScene.Build();
			var house = game.transform.Find("Actions/House").GetComponent<DogHouseController>();
			GameObject planet = game.transform.Find("Actions/GasPlanet").gameObject;
			game.gameObject.SetActive(true);
			AudioSource music = game.MusicController.Source;
			// At 0.5 s the music is still silent and the home button is hidden. By 1.1 s the
			// button is shown and has an action.
			Host.Run(0.5f);
			Assert.Equal(0f, music.volume);
			Assert.False(game.HomeButton.GetComponent<Renderer>().enabled);
			Host.Run(0.6f);
			Assert.True(game.HomeButton.GetComponent<Renderer>().enabled);
			Assert.NotNull(game.HomeButton.Action);
			FlowElement inside = house.Flow.Elements[0];
			Assert.Same(inside, house.Flow.Current);
			Assert.Equal(TrapState.Done, house.State);
			// The dog starts trapped at the house's first element. The player sits on that
			// element's in position and the camera on its out position.
			Assert.Equal(PlayerState.Trapped, game.PlayerController.State);
			Near(inside.PlayerBlocking.InPosition, (Vector2) game.PlayerController.transform.position);
			Near(inside.CameraBlocking.OutPosition, game.CameraController.transform.position);
			Assert.Equal(CameraState.Idle, game.CameraController.State);
			Assert.True(planet.activeSelf);
			// Clearing the preference hides the gas planet within 3 s. Setting it again brings the
			// planet back within 3 s.
			PlayerPrefs.SetInt("fartingPlanet", 0);
			Host.Run(3f);
			Assert.False(planet.activeSelf);
			PlayerPrefs.SetInt("fartingPlanet", 1);
			Host.Run(1.4f);
			// The music rises from 0 and reaches 0.3 by 5.5 s and 0.6 by 10.6 s of scene time.
			Assert.Equal(0.3f, music.volume, 2);
			Host.Run(1.6f);
			Assert.True(planet.activeSelf);
			Host.Run(3.5f);
			Assert.Equal(0.6f, music.volume, 3);
			// A touch wakes the dog: it comes out at the house's second element.
			Tap(game.PlayerController.transform.position);
			Host.Run(1f);
			Assert.Equal(PlayerState.Idle, game.PlayerController.State);
			Near(house.Flow.Elements[1].PlayerBlocking.OutPosition, (Vector2) game.PlayerController.transform.position, 0.05f);
			Assert.Equal(CameraState.Player, game.CameraController.State);
		}

		[Fact]
		public void J2_DraggingFliesTheDogToTheFingerAndLetGoItDriftsSpinsAndTimesOut() {
			GameController game = GameScene.Core();
			game.gameObject.SetActive(true);
			Host.Run(0.5f);
			PlayerController player = game.PlayerController;
			Transform boosters = player.transform.Find("Boosters");
			// The finger starts 1 m right of the dog. It is held still for 30 frames, then moves 8
			// pixels left each frame for 60 frames.
			Vector2 finger = Screen(player.transform.position + new Vector3(1f, 0f, 0f));
			bool toRight = false, turned = false;
			for (int i = 0; i < 90; i++) {
				Host.SetMouse(finger += new Vector2(i < 30 ? 0f : -8f, 0f), true);
				Host.Step(Frame);
				toRight |= Shown(player, "IdleToRight");
				turned |= i >= 30 && Shown(player, "Turn");
				// On the last still frame the Fly animation faces the other way, at 180 degrees
				// about y. After the finger has moved left it faces 0 again.
				if (i == 29) Assert.Equal(180f, player.transform.Find("Animations/Fly").localEulerAngles.y, 1);
			}
			// The dog must end up within 0.06 m of the world point under the final finger.
			Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(finger.x, finger.y, 7.48f));
			Host.Run(0.5f);
			Assert.True(toRight && turned && Shown(player, "Fly"));
			Assert.Equal(0f, player.transform.Find("Animations/Fly").localEulerAngles.y, 1);
			Near((Vector2) target, (Vector2) player.transform.position, 0.06f);
			// The dog is scaled to 1.25 while flying and back to 1 once idle.
			Assert.Equal(1.25f, player.transform.localScale.x, 2);
			Assert.True(boosters.Find("Left/Particles").GetComponent<ParticleSystem>().isPlaying);
			Assert.True(boosters.GetComponent<AudioSource>().isPlaying);
			Near(new Vector3(-0.3f, -0.2f, 0f), boosters.Find("Left").localPosition);
			// Two frames after letting go, the booster particles stop. The booster sound is
			// checked as stopped later, once the dog is idle.
			Host.SetMouse(finger, false); Host.Run(2 * Frame);
			Assert.False(boosters.Find("Right/Particles").GetComponent<ParticleSystem>().isPlaying);
			float idle = 0f;
			for (int i = 0; i < 90; i++) {
				Host.Step(Frame);
				idle += Shown(player, "Idle") ? Frame : 0f;
			}
			Assert.Equal(PlayerState.Idle, player.State);
			Assert.Equal(1f, player.transform.localScale.x, 2);
			Assert.False(boosters.GetComponent<AudioSource>().isPlaying);
			Vector3 position = player.transform.position;
			float angle = player.transform.localEulerAngles.z;
			// Steps until a timeout animation shows, capped at 600 frames. Idle time is summed
			// from the drag's end and must fall between 3 and 5 s, with two frames of slack.
			for (int i = 0; i < 600 && !Shown(player, "TimeoutBark") && !Shown(player, "TimeoutPant"); i++) {
				Host.Step(Frame);
				idle += Shown(player, "Idle") ? Frame : 0f;
			}
			Assert.InRange(idle, 3f - 2 * Frame, 5f + 2 * Frame);
			// While idling, the dog drifts and spins, so both its position and its angle change.
			Assert.NotEqual(position, player.transform.position);
			Assert.NotEqual(angle, player.transform.localEulerAngles.z);
		}

		[Fact]
		public void J3_CameraEasesTowardThePlayerAtMost64PixelsAFrameAndHoldsInTheDragDeadZone() {
			GameController game = GameScene.Core();
			var far = Build.Node("Far", game.transform, new Vector3(40f, 15f, 0f)).AddComponent<PlayerBlocking>();
			game.gameObject.SetActive(true);
			Host.Run(0.5f);
			PlayerController player = game.PlayerController;
			Transform camera = game.CameraController.transform;
			Vector2 finger = Screen(player.transform.position);
			Host.SetMouse(finger, true); Host.Step(Frame);
			Vector3 still = camera.position;
			// Ten steps of 6 pixels move the dog more than 0.2 m while the camera does not move at
			// all, which is the drag dead zone.
			for (int i = 0; i < 10; i++) { Host.SetMouse(finger += new Vector2(6f, 0f), true); Host.Step(Frame); }
			Host.Run(0.5f);
			Assert.True(player.transform.position.x > still.x + 0.2f);
			Assert.Equal(still, camera.position);
			Host.SetMouse(finger, false); Host.Step(Frame);
			// With no finger, releasing the dog toward a node far away makes the camera chase it.
			player.Release(far);
			for (int i = 0; i < 200; i++) {
				// The gap ignores z, so only the planar distance drives the camera.
				Vector3 gap = player.transform.position - camera.position;
				gap.z = 0f;
				Vector3 from = camera.position;
				Host.Step(Frame);
				// Each frame the camera is expected to move 5% of the gap, capped at 0.64. For
				// example, a 20 m gap gives 1 m, which is capped to 0.64; a 6 m gap gives 0.3.
				Vector3 expected = gap * 0.05f;
				Near(expected.magnitude > 0.64f ? expected.normalized * 0.64f : expected, camera.position - from, 0.002f);
			}
		}

		[Fact]
		public void J4_WrapsShowTheCopyNearestTheCameraAndTheWorldShiftsWhenTheCameraLeavesIt() {
			GameController game = GameScene.Core();
			game.transform.Find("Player").position = new Vector3(0.5f, 0.5f, -0.02f);
			var corner = Build.Node("Corner", game.transform, new Vector3(-1.5f, -3f, 0f)).AddComponent<PlayerBlocking>();
			// A wrapped node at x 50. After 1.5 s it is drawn at the copy nearest the camera, at x
			// -7.
			var far = Build.Node("Far", game.transform, new Vector3(50f, 6f, 0f)).AddComponent<Wrap>();
			// The deep node wraps in z too.
			var deep = Build.Add<Wrap>(Build.Node("Deep", game.transform, new Vector3(2f, 5f, 20f)), "m_UseZ", true);
			var dust = Build.Node("Dust", game.transform).AddComponent<ParticleSystem>();
			var observer = new Observer();
			game.gameObject.SetActive(true);
			game.WrapController.Add(observer);
			// One dust particle is placed so the test can check that particles are shifted with
			// the world.
			dust.SetParticles(new[] { new ParticleSystem.Particle { position = new Vector3(1f, 5f, 0f) } }, 1);
			Host.Run(1.5f);
			Near(new Vector3(-7f, 6f, 0f), far.transform.position);
			game.PlayerController.Release(corner);
			for (int i = 0; i < 60 && observer.Heard.Count < 2; i++) Host.Step(Frame);
			// The camera is expected to leave across y first, then across x, giving exactly these
			// two hard wraps in order.
			Assert.Equal(new[] { new Vector2(0f, 1f), new Vector2(1f, 0f) }, observer.Heard);
			Assert.InRange(game.CameraController.transform.position.x, 56.8f, 57f);
			Assert.InRange(game.CameraController.transform.position.y, 17f, 18f);
			Near(new Vector3(55.5f, 15f, -0.02f), game.PlayerController.transform.position);
			// Everything moves by the same shift of 57 in x and 18 in y. Deep goes from (2, 5) to
			// (59, 23), dust from (1, 5) to (58, 23), and far from (-7, 6) back to (50, 24).
			Near(new Vector3(59f, 23f, 20f), deep.Position);
			var particles = new ParticleSystem.Particle[1];
			dust.GetParticles(particles);
			Near(new Vector3(58f, 23f, 0f), particles[0].position);
			Near(new Vector3(50f, 24f, 0f), far.transform.position);
			Host.Run(0.5f);
			// Half a second later there is still no third wrap.
			Assert.Equal(2, observer.Heard.Count);
		}

		[Fact]
		public void J7_SensorAppearsIdlesAndHitsTheNextElementTouchedOrFlownInto() {
			GameController game = GameScene.Core();
			SensorController sensor = GameScene.Sensor(game.transform.Find("Actions"), new Vector3(12f, 5f, 0f), 1,
				typeof(HitNextElementCondition), typeof(IdleWhenAllElementsNotTriggeredCondition));
			game.gameObject.SetActive(true);
			Host.Step(Frame);
			// On the first frame the sensor is appearing, and by 0.5 s it is idle.
			Assert.Equal(SensorState.Appear, sensor.State);
			Host.Run(0.5f);
			Assert.Equal(SensorState.Idle, sensor.State);
			FlowElement element = sensor.Flow.Elements[0];
			Vector2 finger = Screen(element.transform.position);
			Host.SetMouse(finger, true); Host.Run(2 * Frame);
			Assert.Equal(SensorState.Hit, sensor.State);
			Assert.True(element.HitAnimator.IsPlaying);
			// With the finger still down, the hit runs into Done. Only lifting the finger returns
			// the sensor to Idle.
			Host.Run(0.8f);
			Assert.Equal(SensorState.Done, sensor.State);
			Assert.Equal("Element1/Done", sensor.MeshSet.ActiveElement.Key);
			Host.SetMouse(finger, false); Host.Run(2 * Frame);
			Assert.Equal(SensorState.Idle, sensor.State);
			Assert.Equal("Idle", sensor.MeshSet.ActiveElement.Key);
			// Tapping 0.7 m beside the element flies the player into it. The hit must come from
			// the flight, since the element reports no touch.
			Tap(element.transform.position + new Vector3(0.7f, 0f, 0f));
			Host.Run(0.2f);
			Assert.Equal(SensorState.Hit, sensor.State);
			Assert.False(element.IsTouching);
		}

		[Fact]
		public void J11_StayingInTheGasPlanetGassesInFourStagesAndLeavingBringsItBackToIdle() {
			GameController game = GameScene.Core();
			var planet = game.transform.Find("Actions/GasPlanet").GetComponent<GasPlanetController>();
			planet.transform.position = new Vector3(12.5f, 5f, 0f);
			game.gameObject.SetActive(true);
			Host.Run(0.5f);
			PlayerController player = game.PlayerController;
			MeshSet set = planet.GetComponentInChildren<MeshSet>();
			ParticleSystem gas = planet.transform.Find("Gas").GetComponent<ParticleSystem>();
			AudioSource sound = planet.GetComponentInChildren<AudioSource>();
			// Gassing goes in stages: Element1 at 1.5 s, Element2 4 s later, Element3 4 s after
			// that, and Element4 8 s after that. Disgust goes from mild to gonna hurl along the
			// way.
			Assert.Equal("Idle", set.ActiveElement.Key);
			Tap(planet.transform.position);
			Host.Run(1.5f);
			Assert.Equal("Element1/Hit", set.ActiveElement.Key);
			Assert.True(gas.isPlaying && sound.isPlaying);
			Assert.Equal(PlayerDisgust.Mild, player.Disgust);
			Assert.True(Shown(player, "Gross1"));
			Host.Run(4f);
			Assert.Equal("Element2/Hit", set.ActiveElement.Key);
			Assert.NotEqual(Vector3.zero, planet.transform.Find("Container").localPosition);
			Host.Run(4f);
			Assert.Equal("Element3/Hit", set.ActiveElement.Key);
			Assert.Equal(PlayerDisgust.GonnaHurl, player.Disgust);
			Assert.True(Shown(player, "Gross2"));
			Host.Run(8f);
			Assert.Equal("Element4/Hit", set.ActiveElement.Key);
			// A tap 2.6 m away takes the player out of the planet. Gas and disgust stop at once,
			// then DoneToIdle plays at 2.6 s and Idle follows 1 s later.
			Tap(planet.transform.position + new Vector3(2.6f, 0f, 0f));
			Host.Run(0.3f);
			Assert.Equal("Element4/Done", set.ActiveElement.Key);
			Assert.False(gas.isPlaying);
			Assert.Equal(PlayerDisgust.None, player.Disgust);
			Host.Run(2.6f);
			Assert.Equal("Element4/DoneToIdle", set.ActiveElement.Key);
			Host.Run(1f);
			Assert.Equal("Idle", set.ActiveElement.Key);
			Assert.False(sound.isPlaying);
			Assert.False(Shown(player, "Gross2"));
		}

		[Fact]
		public void J12_TappingTheShownHomeButtonTakesTheGameToTheTitle() {
			GameController game = GameScene.Core();
			Host.RegisterScene("Title", () => new GameObject("Title"));
			game.gameObject.SetActive(true);
			Host.Step(Frame);
			// One frame in, the button is still hidden, so this tap only moves the dog and loads
			// no scene.
			Tap(game.HomeButton.transform.position);
			Assert.Equal(PlayerState.Move, game.PlayerController.State);
			Host.Run(1f);
			Assert.Equal("", Application.loadedLevelName);
			Assert.True(game.MusicController.Source.isPlaying);
			Tap(game.HomeButton.transform.position);
			// The second tap, once the button is shown, loads Title at once. The old game object
			// is destroyed, and Unity's overloaded equality treats a destroyed object as null.
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("Title"));
			Assert.True(game == null);
		}

		[Fact]
		public void J13_TouchIsOnOnceTheGameSceneHasComeInAndAgainAfterItHasGoneOut() {
			GameController game = GameScene.Core();
			Host.RegisterScene("Title", () => { });
			// Touch is switched off by hand before the scene starts. It must be on after the first
			// frame and still on after the move to Title.
			TouchDispatcher.Instance.enabled = false;
			game.gameObject.SetActive(true);
			Host.Step(Frame);
			Assert.True(TouchDispatcher.Instance.enabled);
			Host.Run(1f);
			Tap(game.HomeButton.transform.position);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.True(TouchDispatcher.Instance.enabled);
		}
	}
}
