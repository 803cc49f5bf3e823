using App.Game.Actions.Traps;
using UnityEngine;

namespace App.Game.Actions.Concrete.Peekaboo {
    // From TrapController:
    // Start()
    // Snap()
    // Trap()

    public class PeekabooController : TrapController {
    }
}
