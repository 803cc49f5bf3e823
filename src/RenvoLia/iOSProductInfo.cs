/*
 * Adds iOS settings to ProductInfo: a provisioning profile and a URL scheme, both serialized
 * strings.
 */
using UnityEngine;

namespace RenvoLia
{
    public class iOSProductInfo : ProductInfo
    {
        [UnityEngine.SerializeField]
        public string AppStoreProvisioningProfile;

        [UnityEngine.SerializeField]
        public string UrlScheme;
    }
}
