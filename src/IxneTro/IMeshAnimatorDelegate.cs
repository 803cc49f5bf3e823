/*
 * Receives frame, play and stop notifications about a IxneTro MeshAnimator.
 */
namespace IxneTro {

    public interface IMeshAnimatorDelegate {
        void OnMeshAnimatorFrame(MeshAnimator animator);
        void OnMeshAnimatorPlay(MeshAnimator animator);
        void OnMeshAnimatorStop(MeshAnimator animator);
    }

}
