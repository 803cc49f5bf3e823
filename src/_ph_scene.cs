namespace PelneTra { public class Touch : ITouch { public UnityEngine.TouchPhase Phase {get;} public UnityEngine.Vector2 Position {get;} } public interface ISingleTouchObserver {} public class TouchDispatcher : UnityEngine.MonoBehaviour {} }
namespace WellaNia { public class SceneController : UnityEngine.MonoBehaviour { protected virtual void Awake(){} protected virtual void Start(){} public virtual void OnSceneDidTransitionIn(SceneController c, SceneTransition t){} public virtual void OnSceneDidTransitionOut(SceneController c, SceneTransition t){} } public class SceneTransition {} }
namespace TalsaVio { public class BaseSceneController : WellaNia.SceneController {} public class HomeButton : UnityEngine.MonoBehaviour {} }
namespace GalviBex { public class Controller : UnityEngine.MonoBehaviour {} public static class ServiceUtils {} }
namespace RalroRel { public class DepthOffset : UnityEngine.MonoBehaviour {} }
namespace RenvoLia { public class ProductInfo : UnityEngine.ScriptableObject {} public enum Platform {} }
namespace CalterelEasing { public static class Sine {} public static class Exponential {} }
