/*
 * Hint visibility, Hide or Show; Hide is the zero default.
 */
namespace App.Game.Actions.Hints {
    public enum HintState {
		Hide,
		Show
    }
}
