/*
 * Extends the Android settings with Google Play licensing and expansion-file options; all three
 * are serialized but hidden from the default inspector.
 */
using UnityEngine;

namespace RenvoLia
{
    public class GooglePlayProductInfo : AndroidProductInfo
    {
        [UnityEngine.HideInInspector]
        [UnityEngine.SerializeField]
        public string LicensePublicKey;
        [UnityEngine.SerializeField]
        [UnityEngine.HideInInspector]
        public bool UseExpansionFile;
        [UnityEngine.HideInInspector]
        [UnityEngine.SerializeField]
        public bool GooglePlayDownloaderDebugMode;
    }
}
