/*
 * Checks a set of standalone game tools, one test each: slow-device settings chosen by OS version,
 * pooled audio for mesh-animation frames and music fades, the intro mask and noise, depth layers,
 * the depth-inverted check, scene references, JSON property naming and editor Reset defaults. Each
 * test builds its objects through Build, activates them, advances frames with Host.Run or
 * Host.Step, then asserts. World resets the host before each test, seeds the random generator and
 * fails the test if any script logged an exception.
 */
using System.Collections.Generic;
using System.Linq;
using App.Game;
using App.Game.Actions;
using App.Game.Actions.Concrete.SparkleCloud;
using App.Game.Audio;
using App.Game.Environment;
using App.Game.Players;
using App.Intro;
using Example;
using GalviBex;
using IxneTro;
using Newtonsoft.Json;
using RalroRel;
using UnityEngine;
using WellaNia;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests {
	/// <summary>
	/// Inherits World, so every test starts from a reset host with operating system version "30"
	/// unless it sets its own.
	/// </summary>
	public class ToolsTests : World {
		private class Options {
			public string AppStoreId { get; set; }
			public int TargetFrameRate { get; set; }
		}

		[Fact]
		public void J14_SlowDeviceRunsAt30FpsWithStillStarsAndOpaqueFarClouds() {
			// Runs the same scene twice in one test; only version "15" is expected to take the
			// slow-device path, "16" the normal one.
			foreach (string version in new[] { "16", "15" }) {
				// Each pass builds a new scene, so the host is reset first; the World constructor
				// reset it only once, before the first pass.
				Host.Reset();
				bool slow = version == "15";
				NativeBridge.DefaultOperatingSystemVersion = version;
				new GameObject("Services").AddComponent<Controller>();
				GameController game = GameScene.Core();
				Material opaque = Build.Material();
				// On the slow pass the far cloud is expected to end up with exactly this material,
				// which the reference comparison on sharedMaterial below relies on.
				Build.Add<GameFixer>(game.gameObject, "m_MaterialCloudFarOpaque", opaque);
				Transform background = Build.Node("Background", Build.Node("Environment", game.transform).transform).transform;
				Build.Sprite("Cloud", Build.Node("CloudsNear", background).transform);
				Renderer far = Build.Sprite("Cloud", Build.Node("CloudsFar", background).transform).GetComponent<Renderer>();
				GameObject stars = Build.Node("Stars", game.transform);
				// One star is enough: its first mesh vertex is read after the first frame and
				// again 0.1 s later to tell still stars from moving ones.
				var field = Build.Add<StarAnimator>(stars, "starCount", 1, "starInfo", new[] { new StarInfo { Scale = 1f, Speed = 10f } });
				Build.Sprite("AnimatedStars", stars.transform);
				var sparkles = Build.Sprite("SparkleCloud", game.transform).AddComponent<SparkleCloudController>();
				game.gameObject.SetActive(true);
				Host.Step(1f / 60f);
				Vector3 drawn = field.mesh.vertices[0];
				Host.Run(0.1f);

				// Slow pass: 30 fps, shader LOD 0, near clouds destroyed, far clouds on the opaque
				// material, stars frozen and sparkles disabled; the normal pass expects 60 fps,
				// LOD int.MaxValue and all of these untouched.
				Assert.Equal(slow ? 30 : 60, Application.targetFrameRate);
				Assert.Equal(slow ? 0 : int.MaxValue, Shader.globalMaximumLOD);
				Assert.Equal(slow, game.transform.Find("Environment/Background/CloudsNear") == null);
				Assert.Equal(slow, far.sharedMaterial == opaque);
				Assert.Equal(slow, field.mesh.vertices[0] == drawn);
				Assert.Equal(!slow, sparkles.enabled);
				// The player's frame rate factor is 2 on the slow pass and 1 otherwise, the same
				// ratio as the target rates 60 and 30.
				Assert.Equal(slow ? 2f : 1f, Build.Get<float>(game.PlayerController, "m_FrameRateFactor"));
			}
		}

		[Fact]
		public void J45_ClipsPlayAtTheirFramesFromAPoolAndMusicFades() {
			GameController game = GameScene.Core();
			MeshAnimator party = Build.Animator("Party", game.transform.Find("Actions"), 10);
			party.gameObject.AddComponent<MeshAudioPlayer>();
			AudioClip pop = Build.Clip(0.2f, "pop");
			// Two copies of the same clip on frame index 3, so that one frame needs two sources at
			// once.
			party.Animation.Audio = new MeshAnimationAudio { Frames = new[] { new MeshAnimationAudio.Frame { Index = 3, Clips = new[] { pop, pop } } } };
			game.gameObject.SetActive(true);
			Host.Run(0.1f);   // the scene's own music fade has started
			party.Play();
			// Two 1/30 s steps after Play; no source exists yet, and the next step is expected to
			// reach index 3.
			Host.Run(2f / 30f, 1f / 30f);
			Assert.Empty(party.GetComponentsInChildren<AudioSourceController>());
			Host.Step(1f / 30f);   // frame 3: both clips, each from its own source on the emitter
			AudioSourceController[] sources = party.GetComponentsInChildren<AudioSourceController>();
			Assert.Equal(2, sources.Length);
			Assert.All(sources, s => Assert.True(s.GetComponent<AudioSource>().isPlaying && s.GetComponent<AudioSource>().clip == pop));
			Host.Run(0.3f);   // done: back in the pool, and handed out again
			// The 0.2 s clip has ended after 0.3 s, and both sources are expected back under the
			// audio controller, which holds the pool.
			Assert.All(sources, s => Assert.Equal(game.AudioController.transform, s.transform.parent));
			game.AudioController.Play(pop);
			// Playing through the audio controller reuses a pooled source instead of making a
			// third: the count stays 2 and exactly one of the two is unparented and playing.
			Assert.Equal(2, Object.FindObjectsOfType<AudioSourceController>().Length);
			Assert.Single(sources, s => s.transform.parent == null && s.GetComponent<AudioSource>().isPlaying);

			MusicController music = game.MusicController;
			music.Gain = 0.5f;
			// Stops the scene's own fade started during the first 0.1 s, so only the fade started
			// next writes the source volume.
			music.StopAllCoroutines();
			music.StartCoroutine(music.Fade(new MusicController.FadeOptions(0f, 1f, 0f, 0.5f)));
			Host.Run(0.25f);
			// With gain 0.5 the volume is expected between 0.15 and 0.35 at 0.25 s and at 0.5
			// after 0.55 s, so the fade scales to the gain rather than to 1.
			Assert.InRange(music.Source.volume, 0.15f, 0.35f);
			Host.Run(0.3f);
			Assert.Equal(0.5f, music.Source.volume, 3);
			Assert.True(music.Source.isPlaying);
			music.StartCoroutine(music.Fade(MusicController.FadeOptions.FadeOut));
			Host.Run(0.3f);
			Assert.Equal(0f, music.Source.volume);
			Assert.False(music.Source.isPlaying);
		}

		[Fact]
		public void J46_MaskFollowsTheIntroAndNoiseMovesEvery50ms() {
			GameObject root = Build.Root("Intro");
			GameObject node = Build.Node("Intro", root.transform);
			node.AddComponent<MeshRenderer>();
			var intro = Build.Add<MelvoRo.MeshAnimator>(node, "m_Animation", Build.Animation(30), "m_PlayOnStart", true);
			MeshAnimator mask = Build.Animator("Mask", root.transform, 30);
			mask.gameObject.AddComponent<MaskController>();
			Renderer noise = Build.Sprite("Noise", root.transform).GetComponent<Renderer>();
			noise.gameObject.AddComponent<NoiseController>();
			root.SetActive(true);
			// Offsets are read at 0.01 s, 0.05 s and 0.07 s: still equal at 0.05 s, changed by
			// 0.07 s, with each coordinate within 0.25 to 0.75.
			Host.Run(0.01f, 0.01f);
			Vector2 first = noise.sharedMaterial.GetTextureOffset("_MainTex");
			Host.Run(0.04f, 0.01f);
			Assert.Equal(first, noise.sharedMaterial.GetTextureOffset("_MainTex"));
			Host.Run(0.02f, 0.01f);
			Vector2 next = noise.sharedMaterial.GetTextureOffset("_MainTex");
			Assert.NotEqual(first, next);
			Assert.InRange(next.x, 0.25f, 0.75f);
			Assert.InRange(next.y, 0.25f, 0.75f);

			// After 0.3 s more the intro is past frame 5, and the mask shows the very mesh of that
			// frame, not just the same index.
			Host.Run(0.3f);
			Assert.True(intro.CurrentIndex > 5);
			Assert.Equal(intro.CurrentIndex, mask.CurrentIndex);
			Assert.Same(mask.Animation.Frames[intro.CurrentIndex], mask.GetComponent<MeshFilter>().sharedMesh);
		}

		[Fact]
		public void J47_DepthLayerMenuChangesOnlyItsOwnChildrenAndResetIndexFindsTheLayer() {
			var manager = new GameObject("Depth").AddComponent<DepthLayerManager>();
			Assert.Equal(new[] { " ", "Layer 1" }, manager.Layers.Select(l => l.Name));
			Assert.All(manager.Layers, l => Assert.Equal(0f, l.Depth));
			Assert.NotEqual(manager.Layers[0].UniqueID, manager.Layers[1].UniqueID);
			var layer = new GameObject("Layer").AddComponent<DepthLayer>();
			// Owned and Deep belong to this layer; Inner has its own DepthLayer, so it and its
			// child Foreign should be left alone.
			Transform owned = Build.Node("Owned", layer.transform, new Vector3(1f, 2f, 3f)).transform;
			Transform deep = Build.Node("Deep", owned, new Vector3(0f, 0f, 4f)).transform;
			Transform inner = Build.Node("Inner", layer.transform, new Vector3(0f, 0f, 5f)).transform;
			inner.gameObject.AddComponent<DepthLayer>();
			Transform foreign = Build.Node("Foreign", inner, new Vector3(0f, 0f, 6f)).transform;
			Host.Send(layer, "SyncChildren");
			Host.Send(layer, "AddDepthOffsetToChildren");
			// Owned keeps its x and y but loses z = 3, Deep loses z = 4, while Inner and Foreign
			// keep 5 and 6; only Owned and Deep get a DepthOffset.
			Assert.Equal(new Vector3(1f, 2f, 0f), owned.localPosition);
			Assert.Equal(0f, deep.localPosition.z);
			Assert.Equal(new[] { 5f, 6f }, new[] { inner.localPosition.z, foreign.localPosition.z });
			Assert.Equal(new[] { true, true, false, false, false }, new Component[] { owned, deep, inner, foreign, layer }.Select(t => t.GetComponent<DepthOffset>() != null));

			// ResetIndex finds the layer by its id: a known id gives index 1, an unknown one falls
			// back to index 0 and takes that layer's id.
			layer.UniqueID = manager.Layers[1].UniqueID;
			layer.ResetIndex();
			Assert.Equal(1, layer.LayerIndex);
			layer.UniqueID = "gone";
			layer.ResetIndex();
			Assert.Equal(0, layer.LayerIndex);
			Assert.Equal(manager.Layers[0].UniqueID, layer.UniqueID);
		}

		[Fact]
		public void J48_DepthCheckRendersOnceAndReportsACornerThatIsNotRed() {
			var prefab = new GameObject("DepthInvertedCheck");
			Camera lens = prefab.AddComponent<Camera>();
			lens.backgroundColor = new Color(0f, 0f, 1f, 1f);
			prefab.AddComponent<DepthInvertedCheck>();
			// Registered as a resource so the check can make its own instance; the blue background
			// is expected to report true.
			Host.RegisterResource("DepthInvertedCheck", prefab);
			var first = new List<bool>();
			var second = new List<bool>();
			// Method groups serve as callbacks; Remove(second.Add) later works because delegates
			// with the same target and method compare equal.
			DepthInvertedCheck.Add(first.Add);
			DepthInvertedCheck.Add(second.Add);
			DepthInvertedCheck.Check();
			Assert.Equal(new[] { true }, first);
			Assert.Equal(new[] { true }, second);
			var check = Object.FindObjectOfType<DepthInvertedCheck>();
			check.GetComponent<Camera>().backgroundColor = Color.red;   // not rendered again: the result repeats
			DepthInvertedCheck.Remove(second.Add);
			DepthInvertedCheck.Check();
			Assert.Equal(new[] { true, true }, first);
			Assert.Equal(new[] { true }, second);

			Object.Destroy(check.gameObject);
			// One step lets the destroy take effect; the next Check then builds a fresh instance
			// from the prefab, now red, and reports false.
			Host.Step(0.1f);
			lens.backgroundColor = Color.red;
			DepthInvertedCheck.Add(first.Add);
			DepthInvertedCheck.Check();
			Assert.Equal(new[] { true, true, false }, first);
			// With its last callback removed, Check must still run without a script exception,
			// which World.Dispose would turn into a failure.
			DepthInvertedCheck.Remove(first.Add);
			DepthInvertedCheck.Check();   // no callback left: nothing to tell
		}

		[Fact]
		public void J49_SceneReferenceIsValidWithAPathAndIndexAndNamesTheLevel() {
			var scene = new SceneReference();
			// A new reference is invalid; a path with level index 2 makes it valid, and an index
			// of -1 makes it invalid again.
			Assert.False(scene.IsValid);
			Build.Set(scene, "m_AssetPath", "Assets/Scenes/Title.unity");
			Build.Set(scene, "m_LevelIndex", 2);
			Assert.True(scene.IsValid);
			Assert.Equal("Title", scene.LevelName);
			Build.Set(scene, "m_LevelIndex", -1);
			Assert.False(scene.IsValid);
		}

		[Fact]
		public void J50_JsonNamesAreUnderscoreLowerCase() {
			var settings = new JsonSerializerSettings { ContractResolver = new UnderscoreLowerCasePropertyNameContractResolver() };
			string json = JsonConvert.SerializeObject(new Options { AppStoreId = "42", TargetFrameRate = 30 }, settings);
			// AppStoreId becomes app_store_id and TargetFrameRate becomes target_frame_rate; the
			// values keep their JSON types.
			Assert.Equal("{\"app_store_id\":\"42\",\"target_frame_rate\":30}", json);
		}

		[Fact]
		public void J51_EditorResetGivesTheDefaults() {
			GameObject node = Build.Root("Editor");
			// Fields are first set away from their defaults, so each assertion shows that Reset
			// overwrote them.
			var service = Build.Add<ServiceOptions>(node, "Mode", ServiceMode.Production);
			var ios = Build.Add<iOSOptions>(node, "AppStoreId", "123");
			var blocking = Build.Add<PlayerBlocking>(node, "m_ExitFrame", 12);
			var music = Build.Add<MusicController>(node, "m_Gain", 0.3f);
			var boat = node.AddComponent<BoatController>();
			var bob = node.AddComponent<ActionBob>();
			var plant = node.AddComponent<PlantController>();
			var star = node.AddComponent<StarController>();
			var sparkles = node.AddComponent<SparkleCloudController>();
			foreach (MonoBehaviour each in new MonoBehaviour[] { service, ios, blocking, music, boat, bob, plant, star, sparkles }) {
				Host.Send(each, "Reset");
			}
			Assert.Equal(ServiceMode.Local, service.Mode);
			Assert.Null(ios.AppStoreId);
			Assert.Equal(-1, blocking.ExitFrame);
			Assert.Equal(1f, music.Gain);
			foreach (MonoBehaviour bobber in new MonoBehaviour[] { boat, bob }) {
				Assert.Equal(new[] { 0.1f, 3f, 0.02f }, new[] { "m_Amplitude", "m_Rotation", "m_Speed" }.Select(f => Build.Get<float>(bobber, f)));
			}
			Assert.Equal(new Vector2(0.025f, 0.15f), Build.Get<Vector2>(plant, "m_MaxSlope"));
			Assert.Equal(new Vector2(-0.025f, -0.15f), Build.Get<Vector2>(plant, "m_MinSlope"));
			Assert.Equal(new Vector2(1f, 0.7f), Build.Get<Vector2>(plant, "m_Speed"));
			Vector2 offset = Build.Get<Vector2>(plant, "m_Offset");
			// The offset is random, so only its range and that it is non-zero are checked; World's
			// fixed seed keeps it the same each run.
			Assert.True(offset.x >= 0f && offset.x <= 1f && offset.y >= 0f && offset.y <= 1f && offset != Vector2.zero);
			Assert.Equal(1f, Build.Get<float>(star, "m_Speed"));
			Assert.Equal(new[] { Color.white, Color.white }, new[] { Build.Get<Color>(star, "colorStart"), Build.Get<Color>(star, "colorEnd") });
			Assert.Equal(new Color[] { new Color32(255, 193, 14, 255), new Color32(0, 165, 155, 255), new Color32(229, 125, 177, 255) }, sparkles.m_Colors);
			Assert.Equal(0.1f, sparkles.m_TwinkleRatio);
		}
	}
}
