/*
 * Player pose, Move or Idle; Move is the zero default.
 */
namespace App.Game.Players {
    public enum PlayerPose {
        Move,
        Idle
    }
}
