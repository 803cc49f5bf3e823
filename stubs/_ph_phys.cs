namespace UnityEngine {
public class Renderer : Component {}
public class MeshRenderer : Renderer {}
public class Collider : Component {}
public class BoxCollider : Collider {}
public class SphereCollider : Collider {}
public class Rigidbody : Component {}
public class Camera : Behaviour {}
public class Material : Object {}
public class Mesh : Object {}
public class MeshFilter : Component {}
public class RenderTexture : Object {}
public class Texture2D : Object {}
public class Collision {}
public static class Physics {}
public class Shader : Object {}
}
