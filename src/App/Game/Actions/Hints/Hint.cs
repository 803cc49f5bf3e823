using App.Game.Actions.Portals;
using App.Game.Actions.Traps;
using App.Game.Flows;
using App.Game.Players;
using IxneTro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Game.Actions.Hints {
  public class Hint : MonoBehaviour {
    public static int Count = 0;

    private HintMode CreateMode() {
      var gameController = GetComponentInParent<GameController>();
      TrapController trap;
      if ((trap = GetComponentInParent<TrapController>())) {
        var hintModeTrap = trap.Flow is ConcurrentFlow ? (HintModeTrap)new HintModeTrapConcurrent() : new HintModeTrapNonConcurrent();
        hintModeTrap.Hint = this;
        hintModeTrap.Player = gameController.PlayerController;
        hintModeTrap.Trap = trap;
        return hintModeTrap;
      } PortalController portal;
      if ((portal = GetComponentInParent<PortalController>())) {
        return new HintModePortal() {
          Hint = this,
          Player = gameController.PlayerController,
          Portal = portal
        };
      } return null;
    }

    private void Start() {
      var mode = CreateMode();
      if (mode != null) {
        StartCoroutine(mode.Main());
      } var position = GetComponent<Transform>().position;
      position.z = -0.001f;
      GetComponent<Transform>().position = position;
    }
  }

  internal abstract class HintMode {
    public Hint Hint { get; set; }

    public PlayerController Player { get; set; }

    protected bool HideForPlayer {
      get {
        return Player.State != PlayerState.Idle && Player.State != PlayerState.Move;
      }
    }

    public abstract IEnumerator Main();
  }

  internal class HintModePortal : HintMode {
    public PortalController Portal { get; set; }

    protected bool HideForShape {
      get {
        if (!Shape.IsOnCamera) {
          return true;
        } if (Portal && Portal.DisappearFlow && Portal.DisappearFlow.Next && Portal.DisappearFlow.Next.IsLoaded) {
          // This is a pretty elaborate workaround due to the lack of a scale animation. This
          // means the player can be out at a flow but still occuring the collider isn't scaled
          // according to the animation so display a shape even when player is seemingly out.
          if (Portal.DisappearFlow.Next.IsColliding) {
            return false;
          } if (Portal.DisappearFlow.Next.PlayerBlocking) {
            var distance = Vector2.Distance(Player.GetComponent<Transform>().position, Portal.DisappearFlow.Next.PlayerBlocking.InPosition);
            var threshold = Game.PixelsToMeters(128.0f);
            return distance > threshold;
          }
        } return true;
      }
    }

    protected bool HideForPortal {
      get {
        return Portal.State != PortalState.Idle;
      }
    }

    protected HintShape Shape { get; set; }

    public override IEnumerator Main() {
      yield return null;
      Shape = Hint.GetComponentInChildren<HintShape>();
      var gameController = Shape.GetComponentInParent<GameController>();
      var cameraTransform = gameController.CameraController.GetComponent<Transform>();
      var shapeTransform = Shape.GetComponent<Transform>();
      while (true) {
        if (Vector2.Distance(cameraTransform.position, shapeTransform.position) > Game.WidthInMeters * 0.125f) {
          yield return new WaitForSeconds(1.0f);
        } else {
          if (HideForPortal || HideForPlayer) {
            Shape.HideImmediately();
          } else if (HideForShape) {
            Shape.Hide();
          } else {
            Shape.Element = Portal.DisappearFlow.Next;
            Shape.Show();
          } yield return null;
        }
      }
    }
  }

  internal abstract class HintModeTrap : HintMode {
    protected bool HideForTrap {
      get {
        return Trap.State != TrapState.Idle;
      }
    }

    public TrapController Trap { get; set; }
  }

  internal class HintModeTrapConcurrent : HintModeTrap {
    protected bool HideForShape(HintShape shape) {
      if (!shape.IsOnCamera) {
        return true;
      } if (shape.Element && shape.Element.IsLoaded) {
        // This is a pretty elaborate workaround due to the lack of a scale animation. This
        // means the player can be out at a flow but still occuring the collider isn't scaled
        // according to the animation so display a shape even when player is seemingly out.
        if (shape.Element.IsColliding) {
          return false;
        } if (shape.Element.PlayerBlocking) {
          var distance = Vector2.Distance(Player.GetComponent<Transform>().position, shape.Element.PlayerBlocking.InPosition);
          var threshold = Game.PixelsToMeters(128.0f);
          return distance > threshold;
        }
      } return true;
    }

    public override IEnumerator Main() {
      yield return null;
      while (true) {
        foreach (var shape in Hint.GetComponentsInChildren<HintShape>()) {
          if (HideForTrap || HideForPlayer) {
            shape.HideImmediately();
          } else if (HideForShape(shape)) {
            shape.Hide();
          } else {
            shape.Show();
          }
        } yield return null;
      }
    }
  }

  internal class HintModeTrapNonConcurrent : HintModeTrap {
    protected bool HideForShape {
      get {
        if (!Shape.IsOnCamera) {
          return true;
        } var element = Trap.Flow.GetComponentInChildren<Traps.Conditions.SnapToCurrentElementCondition>() ? Trap.Flow.Current : Trap.Flow.Next;
        if (element && element.IsLoaded) {
          // This is a pretty elaborate workaround due to the lack of a scale animation. This
          // means the player can be out at a flow but still occuring the collider isn't scaled
          // according to the animation so display a shape even when player is seemingly out.
          if (element.IsColliding) {
            return false;
          } if (element.PlayerBlocking) {
            var distance = Vector2.Distance(PlayerTransform.position, element.PlayerBlocking.InPosition);
            var threshold = Game.PixelsToMeters(128.0f);
            return distance > threshold;
          }
        } return true;
      }
    }

    protected HintShape Shape { get; set; }

    protected Transform PlayerTransform { get; set; }

    public override IEnumerator Main() {
      yield return null;
      PlayerTransform = Player.GetComponent<Transform>();
      Shape = Hint.GetComponentInChildren<HintShape>();
      var gameController = Shape.GetComponentInParent<GameController>();
      var cameraTransform = gameController.CameraController.GetComponent<Transform>();
      var shapeTransform = Shape.GetComponent<Transform>();
      while (true) {
        if (Vector2.Distance(cameraTransform.position, shapeTransform.position) > Game.WidthInMeters * 0.125f) {
          yield return new WaitForSeconds(1.0f);
        } else {
          if (HideForTrap || HideForPlayer) {
            Shape.HideImmediately();
          } else if (HideForShape) {
            Shape.Hide();
          } else {
            Shape.Element = Trap.Flow.GetComponentInChildren<Traps.Conditions.SnapToCurrentElementCondition>() ? Trap.Flow.Current : Trap.Flow.Next;
            Shape.Show();
          } yield return null;
        }
      }
    }
  }
}
