/*
 * While the object is active, moves this renderer's main texture to a random offset between 0.25
 * and 0.75 on both axes every 0.05 seconds, about twenty times a second.
 */
using System.Collections;
using UnityEngine;

namespace App.Intro {

    public class NoiseController : MonoBehaviour {
        #region Fields
        private Material m_Material;
        #endregion
        #region Unity
        public IEnumerator Start() {
            m_Material = GetComponent<Renderer>().material;
            while (true) {
                var offset = new Vector2(Random.Range(0.25f, 0.75f), Random.Range(0.25f, 0.75f));
                m_Material.SetTextureOffset("_MainTex", offset);
                yield return new WaitForSeconds(0.05f);
            }
        }
        #endregion
    }
}
