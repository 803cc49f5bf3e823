/*
 * Adds an integer SDK level to ProductInfo, marked by an empty property attribute for custom
 * drawing.
 */
using UnityEngine;

namespace RenvoLia
{
    public class AndroidProductInfoSdkAttribute 
        : UnityEngine.PropertyAttribute
    {
    }

    public class AndroidProductInfo : ProductInfo
    {
        [AndroidProductInfoSdkAttribute]
        [UnityEngine.SerializeField]
        public int SdkVersion;
    }
}
