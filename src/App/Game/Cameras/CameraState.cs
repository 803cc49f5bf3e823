/*
 * Camera states Idle, the zero default, Player and Other.
 */
namespace App.Game.Cameras {
    public enum CameraState {
        Idle,
        Player,
        Other
    }
}
