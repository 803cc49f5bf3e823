/*
 * Seagull direction choice: Toggle, the default, or a fixed Left or Right.
 */
namespace App.Game.Actions.Concrete.Seagull {
    public enum SeagullDirectionMode {
        Toggle,
        Left,
        Right
    }
}
