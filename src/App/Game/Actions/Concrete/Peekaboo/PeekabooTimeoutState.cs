/*
 * The Peekaboo timeout is either Unknown, the zero default, or Running.
 */
namespace App.Game.Actions.Concrete.Peekaboo {
    public enum PeekabooTimeoutState {
        Unknown,
        Running
    }
}
