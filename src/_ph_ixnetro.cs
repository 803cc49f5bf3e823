namespace IxneTro { public class MeshAnimator : UnityEngine.MonoBehaviour {} public class MeshAnimationAsset : UnityEngine.ScriptableObject {} public class MeshSet : UnityEngine.MonoBehaviour {} public class MeshSetElement {} }
namespace MelvoRo { public class MeshAnimator : IxneTro.MeshAnimator {} public class MeshAnimation : IxneTro.MeshAnimationAsset {} }
