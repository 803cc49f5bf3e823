namespace App.Game.Actions.Traps.Conditions
{
    /// <summary>
    /// The abstract base class for all snap conditions used by traps.
    /// </summary>
    public abstract class SnapCondition : Condition
    {
    }
}
