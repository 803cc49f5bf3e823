/*
 * Empty property attribute; it marks a field and carries no data.
 */
namespace RenvoLia
{
    public class ProductInfoVersionAttribute
        : UnityEngine.PropertyAttribute
    {
    }
}
