/*
 * Portal states: Idle, then appear and disappear phases of snap, trapped, released and done.
 */
namespace App.Game.Actions.Portals {
    public enum PortalState {
		Unknown,
		Idle,
		AppearSnap,
		AppearTrapped,
		AppearReleased,
		AppearDone,
		DisappearSnap,
		DisappearTrapped,
		DisappearReleased,
		DisappearDone
	}
}
