/*
 * Base asset of a product's per-platform settings, which AndroidProductInfo and iOSProductInfo
 * extend; it holds the product's version, marked for custom drawing.
 */
using UnityEngine;

namespace RenvoLia
{
    public class ProductInfo : ScriptableObject
    {
        [ProductInfoVersion]
        [UnityEngine.SerializeField]
        public string Version;
    }
}
