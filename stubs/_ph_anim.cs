namespace UnityEngine {
public class ParticleSystem : Component {}
public class AudioSource : Behaviour {}
public class AudioClip : Object {}
public class Animation : Behaviour {}
public class AnimationClip : Object {}
public class AnimationState {}
public class AnimationCurve {}
}
