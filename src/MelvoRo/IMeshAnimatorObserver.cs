/*
 * Receives jump, play and stop notifications about a MelvoRo MeshAnimator.
 */
namespace MelvoRo {

    public interface IMeshAnimatorObserver {
        void OnMeshAnimatorJump(MeshAnimator animator);
        void OnMeshAnimatorPlay(MeshAnimator animator);
        void OnMeshAnimatorStop(MeshAnimator animator);
    }

}
