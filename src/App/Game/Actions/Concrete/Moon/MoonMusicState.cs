/*
 * Moon music states; Unknown is the zero default and Fade is the only other.
 */
namespace App.Game.Actions.Concrete.Moon {
    public enum MoonMusicState {
        Unknown,
        Fade,
    }
}
