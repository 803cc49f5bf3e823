/*
 * Facing as a signed value: Left -1, Front 0, Right 1.
 */
namespace App.Game.Players {

    public enum PlayerDirection {
        Left = -1,
        Front = 0,
        Right = 1
    }

}
