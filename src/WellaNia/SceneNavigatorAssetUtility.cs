/*
 * Supplies resource-relative folders for navigation materials and prefabs, each ending in a slash
 * so an asset name appends directly.
 */
using UnityEngine;

namespace WellaNia
{
    public class SceneNavigatorAssetUtility : MonoBehaviour
    {

        public static string MaterialResourcesPath
        {
            get { return "WellaNia/Materials/"; }
        }

        public static string PrefabResourcesPath
        {
            get { return "WellaNia/Prefabs/"; }
        }

        public static void CopyAssets()
        { }

    }
}
