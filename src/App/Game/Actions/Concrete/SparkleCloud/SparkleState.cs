/*
 * Sparkle cycle states On, Disappear, Off and Appear; On is the default.
 */
namespace App.Game.Actions.Concrete.SparkleCloud {
    public enum SparkleState {
        On,
        Disappear,
        Off,
        Appear
    }
}
