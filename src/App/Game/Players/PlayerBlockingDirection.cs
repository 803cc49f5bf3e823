/*
 * Blocking side as a signed step: Left -1, Forward 0, Right 1.
 */
namespace App.Game.Players {
    public enum PlayerBlockingDirection {
        Left = -1,
        Forward = 0,
        Right = 1
    }
}
