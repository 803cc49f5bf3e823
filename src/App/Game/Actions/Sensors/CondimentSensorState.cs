/*
 * Condiment sensor run states: Idle, the default, then Starting, Running and Stopping.
 */
namespace App.Game.Actions.Sensors {
    public enum CondimentSensorState {
        Idle,
		Starting,
		Running,
		Stopping
    }
}
