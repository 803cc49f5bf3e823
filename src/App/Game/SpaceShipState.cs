/*
 * Space ship states Launch, Launched and Hidden, with Unknown as the zero default.
 */
namespace App.Game {
    public enum SpaceShipState {
        Unknown,
        Launch,
        Launched,
        Hidden
    }
}
