/*
 * Trap states Idle, Snap, Trapped, Released and Done; Unknown is the default.
 */
namespace App.Game.Actions.Traps {
    public enum TrapState {
		Unknown,
		Idle,
		Snap,
		Trapped,
		Released,
		Done
	}
}
