/*
 * What a change of scene passes to the scene controllers that hear of it. It carries no data:
 * the controllers are told which scene moved by the controller passed beside it.
 */
namespace WellaNia
{
    public class SceneTransition
    {
    }
}
