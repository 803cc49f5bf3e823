/*
 * Lowers rendering cost once at load on devices for which Game.IsSlowDevice is true: 30 frames per
 * second, the lowest shader LOD, no near clouds, an opaque material for the far clouds and a
 * release of unused assets. Other devices get 60 frames per second.
 */
using UnityEngine;

using App.Game.Players;

namespace App.Game
{
    public class GameFixer : MonoBehaviour
    {
        public Material m_MaterialCloudFarOpaque;

        private void Awake()
        {
            if (Game.IsSlowDevice)
            {
                Application.targetFrameRate = 30;
                
                Shader.globalMaximumLOD = 0;
                DestroyGameObject("Environment/Background/CloudsNear");
                // Each direct child of CloudsFar needs a Renderer, whose shared material is
                // replaced by the opaque one.
                foreach (Transform cloudTransform in transform.Find("Environment/Background/CloudsFar"))
                    cloudTransform.GetComponent<Renderer>().sharedMaterial = m_MaterialCloudFarOpaque;

                // Runs after the changes so assets no longer referenced by the removed or changed
                // objects can be freed.
                Resources.UnloadUnusedAssets();
            }
            else
            {
                Application.targetFrameRate = 60;
            }
        }

        private void DestroyGameObject(string pathInHierarchy)
        {
            Transform transform = GetComponent<Transform>().Find(pathInHierarchy);
            if (transform != null)
                Destroy(transform.gameObject);
        }
    }
}
