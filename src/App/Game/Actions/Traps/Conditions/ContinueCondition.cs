/*
 * Adds no members; it only sets continue conditions apart from other trap Condition subclasses.
 */
namespace App.Game.Actions.Traps.Conditions
{
    public abstract class ContinueCondition : Condition
    {
    }
}
