/*
 * Sensor states Appear, Idle, Hit, Done and Hidden, after the default Unknown.
 */
namespace App.Game.Actions.Sensors {
    public enum SensorState {
		Unknown,
		Appear,
		Idle,
		Hit,
		Done,
		Hidden
    }
}
