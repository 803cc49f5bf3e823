/*
 * The platforms the product infos are written for, with Unknown first.
 */
namespace RenvoLia
{
    public enum Platform
    {
        Unknown,
        iOS,
        Android,
        GooglePlay
    }
}
