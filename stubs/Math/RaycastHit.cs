// Stand-in for Unity's RaycastHit: what a raycast hit; filled in by the physics stand-in (Collider.Raycast).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }
}
