/*
 * Component holding one serialized Platform value, saved with the prefab and read or set through
 * its property.
 */
using UnityEngine;

namespace RenvoLia
{
    public class PlatformSettingsPrefab
        : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        protected Platform m_Platform;

        public Platform Platform
        {
            get { return m_Platform; }
            set { m_Platform = value; }
        }
    }
}
