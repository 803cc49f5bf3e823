/*
 * J8: a pair of portals takes the player from one to the other.
 */
using App.Game;
using App.Game.Actions.Portals;
using App.Game.Flows;
using App.Game.Players;
using Example;
using IxneTro;
using UnityEngine;
using Xunit;

namespace Tests {
	public class PortalTests : World {
		// A portal as its controller and loader look it up: a Loader, and "Container" (the MeshSet
		// with Idle) holding the flows "Appear" and "Disappear" of one element each, loaded from the
		// resources.
		internal static PortalController Portal(string name, Transform parent, Vector3 position) {
			GameObject portal = Build.Node(name, parent, position);
			Build.Sprite("Loader", portal.transform, Vector3.zero, 4f).AddComponent<PortalLoader>();
			GameObject container = Build.Node("Container", portal.transform);
			Build.Animator("Idle", container.transform, 10);
			foreach (string flow in new[] { "Appear", "Disappear" }) {
				GameObject node = Build.Node(flow, container.transform);
				GameScene.Element("Element1", node.transform, Vector3.zero);
				node.AddComponent<FixedFlow>();
			}
			container.AddComponent<MeshSet>();
			TrapTests.FromResources(portal);
			return portal.AddComponent<PortalController>();
		}

		// Portal A at (12, 5) and its partner B at (30, 5), which lets the player out 1.5 m right.
		internal static PortalController Pair(GameController game) {
			PortalController a = Portal("PortalA", game.transform.Find("Actions"), new Vector3(12f, 5f, 0f));
			PortalController b = Portal("PortalB", game.transform.Find("Actions"), new Vector3(30f, 5f, 0f));
			a.OtherPortalController = b;
			b.OtherPortalController = a;
			Build.Node("PlayerOut", b.transform.Find("Container/Appear/Element1/PlayerBlocking"), new Vector3(1.5f, 0f, 0f));
			return a;
		}

		[Fact]
		public void J8_FlyIntoPortalAppearsAtTheOtherAndBothIdle() {
			GameController game = GameScene.Core();
			PortalController a = Pair(game);
			PortalController b = a.OtherPortalController;
			game.gameObject.SetActive(true);
			Host.Run(1f);
			PlayerController player = game.PlayerController;
			Transform camera = game.CameraController.transform;
			FlyInto(a.DisappearFlow.Next.transform);
			Until(() => a.State == PortalState.DisappearTrapped, 2f);
			Assert.Equal(new Vector2(12f, 5f), (Vector2) player.transform.position);
			Assert.Equal(a.DisappearFlow.Current.CameraBlocking.InPosition, camera.position);
			Assert.True(a.DisappearFlow.Current.HitAnimator.IsPlaying);
			Until(() => b.State != PortalState.Idle, 1f);
			Assert.Equal(PortalState.DisappearDone, a.State);
			Assert.True(a.DisappearFlow.Current.DoneAnimator.IsPlaying);
			Host.Step(Frame);
			Assert.Equal(PlayerState.Trapped, player.State);
			Assert.Equal(new Vector2(30f, 5f), (Vector2) player.transform.position);
			Until(() => b.State == PortalState.AppearTrapped, 2f);
			Assert.Equal(b.AppearFlow.Current.CameraBlocking.InPosition, camera.position);
			Assert.True(b.AppearFlow.Current.HitAnimator.IsPlaying);
			Until(() => player.State == PlayerState.Idle, 1f);
			Near(new Vector2(31.5f, 5f), (Vector2) player.transform.position);
			Host.Run(0.5f);
			Assert.Equal(PortalState.Idle, a.State);
			Assert.Equal(PortalState.Idle, b.State);
		}
	}
}
