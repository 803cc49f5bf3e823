/*
 * Which flow element a trap loader loads: the next one, which is the default, or the current one.
 */
namespace App.Game.Actions.Traps {
    public enum TrapLoaderMode {
		LoadNextFlowElement,
		LoadCurrentFlowElement
	}
}
