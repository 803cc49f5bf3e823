// Stand-in for Unity's RaycastHit: empty, as the scripts read only whether Collider.Raycast hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
    }
}
