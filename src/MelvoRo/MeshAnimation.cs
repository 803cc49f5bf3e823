/*
 * The older library's name for a mesh animation: an IxneTro.MeshAnimationAsset, adding nothing.
 */
namespace MelvoRo {

    public class MeshAnimation : IxneTro.MeshAnimationAsset {
    }

}
