/*
 * J31-J44: the surroundings of the game scene move by themselves: boats, clouds, earth, plants, stars,
 * sun, sparkles, foreground elements, bobbing actions, the moon mole, sparkle clouds, shooting stars, asteroids.
 */
using System.Collections.Generic;
using App.Game;
using App.Game.Actions;
using App.Game.Actions.Concrete.BabyMoonMole;
using App.Game.Actions.Concrete.SparkleCloud;
using App.Game.Actions.Traps;
using App.Game.Environment;
using App.Game.Players;
using Example;
using IxneTro;
using UnityEngine;
using Xunit;

namespace Tests {
	public class SurroundingsTests : World {
		/// <summary>
		/// Adding Away to a position lifts it 40 m up, out of the camera's sight; the tests use it
		/// to hide an object or its field and then bring it back.
		/// </summary>
		private static readonly Vector3 InView = new Vector3(10f, 5f, 0f), Away = new Vector3(0f, 40f, 0f);   // the camera looks at InView
		private static readonly Color Blue = new Color(0f, 0f, 1f, 1f);
		private GameController m_Game;

		// The core scene, still inactive: the surroundings are built under its root.
		private Transform Scene() {
			// Must be called first: it sets m_Game, which Go, Wrapped and the player lookups read.
			m_Game = GameScene.Core();
			return m_Game.transform;
		}

		/// <summary>
		/// Activates the scene and steps one frame. A test that then runs n frames has therefore
		/// seen n + 1 updates, which the frame counts below rely on.
		/// </summary>
		private void Go() {
			m_Game.gameObject.SetActive(true);
			Host.Step(Frame);
		}

		// A visible quad with a Wrap and the given script, as the scene's wrapping decorations have.
		private T Wrapped<T>(string name, Vector3 position, params object[] values) where T : Component {
			GameObject node = Build.Sprite(name, m_Game.transform, position);
			node.AddComponent<Wrap>();
			return Build.Add<T>(node, values);
		}

		// One small white quad per centre, corners lower left, upper right, lower right, upper left.
		private static Mesh Quads(params Vector3[] centres) {
			// Vertex 4k + i is corner i of quad k, and each quad is 0.1 m wide; the tests index
			// the mesh this way, for example vertex 36 being the first corner of the tenth quad.
			var vertices = new List<Vector3>();
			foreach (Vector3 c in centres) {
				foreach (float[] d in new[] { new[] { -1f, -1f }, new[] { 1f, 1f }, new[] { 1f, -1f }, new[] { -1f, 1f } }) {
					vertices.Add(c + new Vector3(d[0], d[1], 0f) * 0.05f);
				}
			}
			Color[] colors = new Color[vertices.Count];
			for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;
			return new Mesh { vertices = vertices.ToArray(), colors = colors };
		}

		private static Vector3 Rgb(Color c) {
			return new Vector3(c.r, c.g, c.b);
		}

		[Fact]
		public void J31_BoatBobsAndRocksOnItsWrapPosition() {
			Scene();
			var boat = Wrapped<BoatController>("Boat", InView, "m_Amplitude", 0.5f, "m_Rotation", 10f, "m_Speed", 0.1f);
			Go();
			Host.Run(9 * Frame);   // ten frames: the phase is 1 radian
			// Ten frames at speed 0.1 give phase 1, so y is 5 + 0.5 sin 1, about 5.421, and the
			// tilt is 10 cos 1, about 5.40 degrees.
			Assert.Equal(5f + Mathf.Sin(1f) * 0.5f, boat.transform.position.y, 3);
			Assert.Equal(Mathf.Cos(1f) * 10f, boat.transform.localEulerAngles.z, 2);
		}

		[Fact]
		public void J32_CloudDriftsRightAndWrapsPastTheWorldWidth() {
			Scene();
			Wrap cloud = Wrapped<CloudController>("Cloud", new Vector3(Game.WidthInMeters - 0.4f, 5f, 0f)).GetComponent<Wrap>();
			Go();
			Host.Run(89 * Frame);   // half a pixel a frame: 0.45
			// Ninety frames carry the cloud from the width less 0.4 to the width plus 0.05, which
			// wraps to 0.05.
			Assert.Equal(0.05f, cloud.Position.x, 2);
			Assert.Equal(0.05f, cloud.transform.position.x, 2);   // drawn at the copy nearest the camera
		}

		[Fact]
		public void J33_EarthStepsWhenHiddenAndCyclerShowsFrames012InTurn() {
			Transform sky = Build.Node("Sky", Scene(), InView).transform;
			MeshAnimator earth = Build.Animator("Earth", sky, 5);
			earth.gameObject.AddComponent<EarthController>();
			MeshAnimator cycler = Build.Animator("Cycler", sky, 5);
			cycler.gameObject.AddComponent<EarthCycler>();
			Go();
			var seen = new List<string>();
			// Each turn hides the sky for one frame and shows it for one. Earth steps once per
			// hiding through 0 to 3, while the cycler wraps after frame 2.
			for (int i = 0; i < 4; i++) {
				seen.Add(earth.CurrentIndex + "," + cycler.CurrentIndex);
				sky.position = InView + Away;
				Host.Step(Frame);
				sky.position = InView;
				Host.Step(Frame);
			}
			Assert.Equal(new[] { "0,0", "1,1", "2,2", "3,0" }, seen);
		}

		[Fact]
		public void J34_PlantSwaysItsMaterialSlope() {
			GameObject plant = Build.Sprite("Plant", Scene(), InView);
			plant.GetComponent<MeshRenderer>().sharedMaterial.SetVector("slope", new Vector4(0f, 0f, 0f, 0f));
			Build.Add<PlantController>(plant, "m_MinSlope", new Vector2(-0.1f, -0.2f), "m_MaxSlope", new Vector2(0.1f, 0.2f),
				"m_Offset", Vector2.zero, "m_Speed", new Vector2(90f, 30f));
			Go();   // seen from the end of the first frame: sways from the second, by 90 and 30 degrees a frame
			var slopes = new List<Vector3>();
			for (int i = 0; i < 3; i++) {
				Host.Step(Frame);
				Vector4 slope = plant.GetComponent<MeshRenderer>().material.GetVector("slope");
				slopes.Add(new Vector3(slope.x, slope.y, 0f));
			}
			// Sine 1, 0 and -1 on x give the top, the middle and the bottom of the range.
			Near(new Vector3(0.1f, 0.1f, 0f), slopes[0]);
			// On y, the angles 30, 60 and 90 go through min + (max - min)(sin + 1) / 2, giving
			// 0.1, about 0.173, and 0.2.
			Near(new Vector3(0f, -0.2f + 0.2f * (Mathf.Sin(60f * Mathf.Deg2Rad) + 1f), 0f), slopes[1]);
			Near(new Vector3(-0.1f, 0.2f, 0f), slopes[2]);
		}

		[Fact]
		public void J35_StarPulsesSizeAndColour() {
			GameObject star = Build.Sprite("Star", Scene(), InView);
			Build.Add<StarController>(star, "m_Speed", 3f, "sizeIncrease", 200, "colorStart", Color.red, "colorEnd", Blue);
			Go();
			Host.Run(5f);   // starts within five seconds
			// min starts above any scale the star should reach.
			float max = 0f, min = 9f;
			Color atMax = Color.clear, atMin = Color.clear;
			for (int i = 0; i < 360; i++) {
				Host.Step(Frame);
				float x = star.transform.localScale.x;
				Color color = star.GetComponent<MeshRenderer>().material.color;
				if (x > max) { max = x; atMax = color; }
				// The minimum is only tracked once the peak has passed 1.97. It therefore records
				// the shrink after growing, not the starting size, along with the colour there.
				if (max > 1.97f && x < min) { min = x; atMin = color; }
			}
			Assert.True(max > 1.97f && min < 1.02f);   // grew to double, then back
			Assert.True(atMax.r > 0.9f && atMax.b < 0.1f && atMin.b > 0.9f && atMin.r < 0.1f);
		}

		[Fact]
		public void J36_SunSpinsAndPulses() {
			GameObject sun = Build.Sprite("Sun", Scene(), InView);
			sun.transform.localScale = Vector3.one * 2f;
			Build.Add<SunController>(sun, "m_SpinSpeed", 2f, "m_PulseSpeed", 90f, "m_PulseAmplitude", 0.1f);
			Go();
			// After the first frame the sun has spun 2 degrees and pulsed by 0.1 sin 90, so its
			// scale is 2.1.
			Assert.Equal(2f, sun.transform.localEulerAngles.z, 3);
			Assert.Equal(2.1f, sun.transform.localScale.y, 4);
			Host.Run(2 * Frame);
			// Three frames in, it has spun 6 degrees, and the pulse at 270 degrees takes 0.1 off
			// the base scale of 2.
			Assert.Equal(6f, sun.transform.localEulerAngles.z, 3);
			Assert.Equal(1.9f, sun.transform.localScale.x, 4);
		}

		[Fact]
		public void J37_StarFieldPulsesEachStarInOneSharedMesh() {
			Transform field = Build.Node("Stars", Scene(), InView).transform;
			Mesh scene = Quads(Vector3.zero, new Vector3(3f, 0f, 0f));
			MeshFilter near = Build.Node("AnimatedStars", field).AddComponent<MeshFilter>(), far = Build.Node("AnimatedStarsFar", field).AddComponent<MeshFilter>();
			near.sharedMesh = far.sharedMesh = scene;
			Build.Add<StarAnimator>(field.gameObject, "starCount", 2, "colorA", Color.red, "colorB", Blue, "starInfo", new[] {
				new StarInfo { Center = Vector3.zero, Scale = 1f, Speed = 90f }, new StarInfo { Center = new Vector3(3f, 0f, 0f), Scale = 1f, Speed = 45f } });
			Go();   // Start draws 90 and 45 degrees, the first Update 180 and 90
			Mesh mesh = near.sharedMesh;
			// Both filters share one mesh, a copy of the one the scene gave them.
			Assert.Same(mesh, far.sharedMesh);
			Assert.NotSame(scene, mesh);
			// Vertex 0 is the lower left corner of the star at the origin, and vertex 5 is the
			// upper right corner of the star at x 3.
			Near(new Vector3(-1.2f, -1.2f, 0f), mesh.vertices[0]);   // largest: colour B
			Near(new Vector3(3.8f, 0.8f, 0f), mesh.vertices[5]);     // smallest: colour A
			// Vertex 3 ends the first star and vertex 4 starts the second. This weighted sum
			// therefore expects colour B on the first star and colour A on the second.
			Near(Rgb(Blue) + Rgb(Color.red) * 2f, Rgb(mesh.colors[3]) + Rgb(mesh.colors[4]) * 2f);
			Host.Step(Frame);
			Near(new Vector3(0.8f, 0.8f, 0f), mesh.vertices[1]);
		}

		[Fact]
		public void J38_SparklesOrbitAndStayFlat() {
			Transform centre = Build.Node("Orbit", Scene(), InView).transform;
			GameObject flat = Build.Sprite("Flat", centre, Vector3.right), tilted = Build.Sprite("Tilted", centre, Vector3.right);
			Build.Add<SparkleOrbit>(centre.gameObject, "Sparkle", new[] { flat, tilted }, "OrbitStyle", new[] { Vector3.forward, Vector3.up },
				"OrbitSpeed", new[] { 90f, 90f });
			Go();
			Host.Run(59 * Frame);   // one second at 90 degrees a second
			// Orbiting about forward keeps the sparkle in the plane: a quarter turn takes it from
			// the right of the centre to above it, turned 90 degrees.
			Near(new Vector3(10f, 6f, 0f), flat.transform.position);
			Assert.Equal(90f, flat.transform.eulerAngles.z, 1);
			// Orbiting about up swings the sparkle out of the plane to z -1, while its rotation
			// stays level.
			Near(new Vector3(10f, 5f, -1f), tilted.transform.position);
			Assert.True(Mathf.Abs(tilted.transform.rotation.w) > 0.9999f);   // only z is kept
		}

		[Fact]
		public void J39_ForegroundElementBobsMovesWithWrapAndRotates() {
			GameObject node = Build.Node("Foreground", Scene(), new Vector3(Game.WidthInMeters - 0.05f, 5f, 0f));
			Wrap wrap = node.AddComponent<Wrap>();
			Transform element = Build.Sprite("Element", node.transform).transform;
			Build.Add<ForegroundElementController>(node, "Element", element, "Bob", true, "BobSpeed", 0.5f, "Move", true, "MoveRight", true,
				"MovementSpeed", 0.02f, "Rotate", true, "RotationSpeed", 0.5f);
			Go();
			// Go plus five frames makes six updates; at 0.5 degrees each the rotation reaches 3
			// degrees, which reads as 357.
			Host.Run(5 * Frame);
			Assert.Equal(0.07f, wrap.Position.x, 3);         // six frames of 0.02 past the width
			Assert.Equal(0.07f, node.transform.position.x, 3);
			Assert.Equal(Mathf.Sin(Time.time) * 0.5f, element.localPosition.y, 4);
			Assert.Equal(357f, element.localEulerAngles.z, 2);   // clockwise by default
		}

		[Fact]
		public void J40_ActionBobFadesInWhileTheActionIsIdle() {
			var trap = GameScene.Trap<TrapController>("Trap", Scene().Find("Actions"), new Vector3(12f, 6f, 0f), 1);
			trap.gameObject.AddComponent<Wrap>();
			Build.Add<ActionBob>(trap.gameObject, "m_Amplitude", 1f, "m_Rotation", 10f, "m_Speed", 0.05f);
			Go();
			Assert.Equal(TrapState.Idle, trap.State);
			// Checked right after the first frame, while the bob's amplitude is still near zero.
			Assert.Equal(6f, trap.transform.position.y, 1);   // the motion fades in
			Host.Run(8f);
			float high = 0f, low = 0f, tilt = 0f;
			for (int i = 0; i < 130; i++) {   // one turn
				Host.Step(Frame);
				high = Mathf.Max(high, trap.transform.position.y - 6f);
				low = Mathf.Min(low, trap.transform.position.y - 6f);
				// The z of a quaternion is the sine of half the angle, so the limit sin 4.9
				// degrees stands for a tilt of about 9.8 degrees.
				tilt = Mathf.Max(tilt, Mathf.Abs(trap.transform.rotation.z));
			}
			Assert.True(high > 0.95f && low < -0.95f && tilt > Mathf.Sin(4.9f * Mathf.Deg2Rad));   // up to 10 degrees
		}

		[Fact]
		public void J41_BabyMoonMoleBlinksOnlyWhileSeen() {
			MeshAnimator mole = Build.Animator("Mole", Scene(), 10);
			mole.transform.localPosition = InView;
			mole.gameObject.AddComponent<BabyMoonMoleBlink>();
			Go();
			Assert.InRange(Blinks(mole, 10f), 3, 6);   // every 2 to 4 seconds
			mole.transform.localPosition = InView + Away;
			Host.Run(1f);   // a blink under way ends
			Assert.Equal(0, Blinks(mole, 10f));
		}

		/// <summary>
		/// Counts the frames where IsPlaying turns on, so each blink counts once however many
		/// frames it plays.
		/// </summary>
		private static int Blinks(MeshAnimator animator, float seconds) {
			int blinks = 0;
			bool was = false;
			for (float t = 0f; t < seconds; t += Frame) {
				if (animator.IsPlaying && !was) blinks++;
				was = animator.IsPlaying;
				Host.Step(Frame);
			}
			return blinks;
		}

		[Fact]
		public void J42_SparkleCloudClearsWherePlayerPassesWithSoundAndTwinklesATenth() {
			var centres = new Vector3[10];
			// Ten quads 0.4 m apart, from x -3.6 to 0 around the cloud's centre, all inside the 8
			// m trigger box.
			for (int i = 0; i < 10; i++) centres[i] = new Vector3(0.4f * i - 3.6f, 0f, 0f);   // the last ones under the player
			GameObject cloud = Build.Sprite("SparkleCloud", Scene(), InView);
			cloud.layer = 8;   // not among the layers the sparkles test for the player
			cloud.GetComponent<MeshFilter>().sharedMesh = Quads(centres);
			BoxCollider box = cloud.AddComponent<BoxCollider>();
			box.size = new Vector3(8f, 1f, 1f);
			box.isTrigger = true;
			AudioSource sound = GameScene.Sound(cloud, 1f, "sparkles");
			sound.loop = true;
			Color[] palette = { new Color(1f, 0.75f, 0f, 1f), new Color(0f, 0.65f, 0.6f, 1f) };
			Build.Add<SparkleCloudController>(cloud, "m_Colors", palette, "m_TwinkleRatio", 0.1f);
			Go();
			Host.Run(0.1f);
			Mesh mesh = cloud.GetComponent<MeshFilter>().sharedMesh;
			// Vertex 36 is the first corner of quad 9, at the cloud's centre.
			Color passed = mesh.colors[36];
			Assert.True(passed.a < 0.9f);   // fading in palette colours
			Assert.Contains(palette, c => (Rgb(c) - Rgb(passed)).magnitude < 0.01f);
			Assert.True(sound.isPlaying);
			float dim = 1f, bright = 0f;
			for (int i = 0; i < 210; i++) {
				Host.Step(Frame);
				dim = Mathf.Min(dim, mesh.colors[0].a);
				bright = Mathf.Max(bright, mesh.colors[0].a);
			}
			Assert.True(dim < 0.1f && bright > 0.9f);   // the first of ten twinkles
			// Quads 9 and 8 stay cleared while the player is there; quad 1, 3.2 m to the left,
			// keeps full alpha.
			Assert.Equal(new[] { 0f, 0f, 1f }, new[] { mesh.colors[36].a, mesh.colors[32].a, mesh.colors[4].a });   // gone while the player stays
			cloud.transform.position = InView + Away;   // the player has passed
			Host.Run(2f);
			// Moving the cloud away ends the contact. Within two seconds the cleared quad is back
			// to full alpha and the looping sound has stopped.
			Assert.Equal(1f, mesh.colors[36].a, 2);
			Assert.False(sound.isPlaying);
		}

		[Fact]
		public void J43_ShootingStarFiredNearPlayerGrowsFliesShrinksAndGoes() {
			Transform root = Scene();
			var prefab = new GameObject("ShootingStar");
			Host.RegisterResource("ShootingStar", prefab);
			prefab.AddComponent<Rigidbody>();
			Transform sprite = Build.Sprite("Star", prefab.transform).transform;
			GameObject trail = Build.Node("Trail", prefab.transform);
			trail.AddComponent<ParticleSystem>();
			trail.SetActive(false);
			Build.Add<ShootingStarBehaviour>(prefab, "Star", sprite, "ParticleTrail", new[] { trail }, "StarForce", 500f, "LifeSpan", 1f);
			// Shots come every 2 to 4 seconds, so exactly one should have fired within the first
			// 3.1 s.
			Build.Add<ShootingStarController>(Build.Node("ShootingStars", root), "Star", prefab, "RandomTimeRangeMin", 2, "RandomTimeRangeMax", 4);
			Go();
			var fired = new List<ShootingStarBehaviour>();
			Watch(fired, 3.1f);
			Assert.Single(fired);
			ShootingStarBehaviour star = fired[0];
			Vector3 from = star.transform.position, player = m_Game.PlayerController.transform.position;
			// The shot starts within 18 m of the player on each axis.
			Assert.True(Mathf.Abs(from.x - player.x) <= 18f && Mathf.Abs(from.y - player.y) <= 18f);
			Assert.True(star.ParticleTrail[0].activeSelf);
			Watch(fired, 0.5f);
			// Half a second in, the star has grown and flown more than 1 m. By 1.5 s, past its
			// one-second life span, it has shrunk and stopped emitting.
			Assert.True(star.Star.localScale.x >= 0.0049f);
			Assert.True((star.transform.position - from).magnitude > 1f);
			Watch(fired, 1f);
			Assert.True(star.Star.localScale.x < 0.0002f && !star.ParticleTrail[0].GetComponent<ParticleSystem>().enableEmission);
			Watch(fired, 2.6f);
			// Unity makes a destroyed object compare equal to null, so this checks that the star
			// has gone.
			Assert.True(star == null);
			Assert.True(fired.Count >= 2);   // the next ones follow every few seconds
		}

		/// <summary>
		/// Steps frame by frame and adds each shooting star not seen before, so stars that come and
		/// go between checks are still counted.
		/// </summary>
		private static void Watch(List<ShootingStarBehaviour> fired, float seconds) {
			for (float t = 0f; t < seconds - 0.001f; t += Frame) {
				Host.Step(Frame);
				foreach (ShootingStarBehaviour star in Object.FindObjectsOfType<ShootingStarBehaviour>()) {
					if (!fired.Contains(star)) fired.Add(star);
				}
			}
		}

		[Fact]
		public void J44_AsteroidsSpinStayNearSoundByImpactAndRespawnUnseenAndPlayerColliderFollows() {
			Transform root = Scene();
			Transform field = Build.Node("Asteroids", root).transform;
			field.gameObject.AddComponent<AsteroidFieldController>();
			Transform area = Build.Sprite("Area", field, InView, 20f).transform;
			// a is placed one world width to the right and is drawn at x 12. b sits 1.001 m from
			// it, so the two 0.5 m spheres are 0.001 m apart.
			AsteroidController a = Asteroid(field, new Vector3(12f + Game.WidthInMeters, 5f, 0f)), b = Asteroid(field, new Vector3(13.001f, 5f, 0f));
			GameObject follower = Build.Node("AsteroidCollider", root.Find("Player"));
			follower.AddComponent<SphereCollider>().radius = 0.5f;
			follower.AddComponent<Rigidbody>().useGravity = false;
			follower.AddComponent<PlayerAsteroidCollider>();
			Go();
			Near(new Vector3(12f, 5f, 0f), a.transform.position);   // the copy nearest the camera
			// At 0.005 m/s, a closes the 0.001 m gap in 0.2 s, inside the next 0.3 s run.
			a.GetComponent<Rigidbody>().velocity = new Vector3(0.005f, 0f, 0f);
			// Moving the player lets the test see the follower lag before it catches up.
			m_Game.PlayerController.Move(new Vector3(9f, 3.5f, -0.02f));
			Host.Run(0.3f);
			AudioSource sa = a.GetComponent<AudioSource>(), sb = b.GetComponent<AudioSource>();
			Assert.True(sa.isPlaying != sb.isPlaying);   // one sound for the pair
			Assert.Equal(0.5f, (sa.isPlaying ? sa : sb).volume, 2);   // half the full-volume speed
			Transform player = m_Game.PlayerController.transform;
			Assert.True(((Vector2) (follower.transform.position - player.position)).magnitude > 0.1f);   // lags
			// Three metres a second for two seconds takes a 6 m up, out of sight.
			a.GetComponent<Rigidbody>().velocity = new Vector3(0f, 3f, 0f);
			Host.Run(2f);   // drifts off screen: hidden, its body gone, while the field is seen
			Assert.False(a.GetComponent<MeshRenderer>().enabled);
			Assert.True(a.GetComponent<Rigidbody>() == null);
			Assert.True(b.transform.rotation.z != 0f);   // a small spin
			Assert.True(((Vector2) (follower.transform.position - player.position)).magnitude < 0.01f);   // caught up
			area.position = InView + Away;   // the field is out of sight
			Host.Run(0.1f);
			// Once the field is unseen, a gets its renderer and body back at the place it started.
			Assert.True(a.GetComponent<MeshRenderer>().enabled && a.GetComponent<Rigidbody>() != null);
			Near(new Vector3(12f, 5f, 0f), a.transform.position);
		}

		/// <summary>
		/// A visible quad with a 0.5 m sphere collider and an impact sound, as the field's
		/// asteroids have.
		/// </summary>
		private static AsteroidController Asteroid(Transform field, Vector3 position) {
			GameObject rock = Build.Sprite("Asteroid", field, position);
			rock.AddComponent<SphereCollider>().radius = 0.5f;
			GameScene.Sound(rock, 1f, "impact");
			return rock.AddComponent<AsteroidController>();
		}
	}
}
