/*
 * Player states; WrapController allows hard wraps only in Idle or Move.
 */
namespace App.Game.Players {
    public enum PlayerState {
        Idle,
        Move,
        Snapping,
        Snapped,
        Trapped
    }
}
