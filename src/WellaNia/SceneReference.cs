/*
 * Stores a scene's asset GUID, path and build index as serialized fields, exposing them read-only
 * along with a validity check and the scene name derived from the path.
 */
using System.IO;
using UnityEngine;

namespace WellaNia
{
    [System.Serializable]
    public class SceneReference
    {

        [SerializeField]
        protected string m_AssetGUID;

        [SerializeField]
        protected string m_AssetPath;

        [SerializeField]
        protected int m_LevelIndex;


        public string AssetGUID
        {
            get { return m_AssetGUID; }
        }

        public string AssetPath
        {
            get { return m_AssetPath; }
        }

        public bool IsValid
        {
            // Valid only with a non-empty path and a non-negative index; an unset path or an index
            // of -1 fails.
            get { return !string.IsNullOrEmpty(AssetPath) && LevelIndex >= 0; }
        }

        public int LevelIndex
        {
            get { return m_LevelIndex; }
        }

        public string LevelName
        {
            // Drops folders and extension, so "Assets/Scenes/Menu.unity" gives "Menu".
            get { return Path.GetFileNameWithoutExtension( AssetPath ); }
        }

        public void Update()
        {
            UpdateAssetPath();
            UpdateLevelIndex();
        }

        private void UpdateAssetPath()
        {
        }

        private void UpdateLevelIndex()
        {
        }
    }
}
