/*
 * The older library's name for the mesh animator: an IxneTro.MeshAnimator, adding nothing.
 */
namespace MelvoRo {

    public class MeshAnimator : IxneTro.MeshAnimator {
    }

}
