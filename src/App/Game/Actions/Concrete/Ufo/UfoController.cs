/*
 * A trap that hands itself to the PlayerController when triggered. When the trap is done it only
 * hides its mesh set, and it returns to Idle once the current flow's done animation completes. The
 * base Done runs only through PlayerHasExitedUfo.
 */
using App.Game.Actions.Traps;
using App.Game.Flows;
using IxneTro;
using UnityEngine;
using Trap = App.Game.Actions.Traps.TrapController;

namespace App.Game.Actions.Concrete.Ufo {
  public class UfoController : Trap {
    public override void Trap() {
      base.Trap();
      PlayerController.UfoController = this;
    }

    public override void Done() {
      MeshSet.Each(element => {
        element.Toggle(false);
      });
    }

    public override void Update() {
      base.Update();
      if (State == TrapState.Done && Flow.Current && Flow.Current.DoneAnimator != null && Flow.Current.DoneAnimator.IsComplete) {
        Idle();
      }
    }

    public virtual void PlayerHasExitedUfo() {
      // Skips this class's override so the base trap's done handling runs.
      base.Done();
    }
  }
}
