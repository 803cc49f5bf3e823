/*
 * After regular updates each frame, jumps this object's IxneTro.MeshAnimator to the frame index
 * now shown by the first MelvoRo.MeshAnimator under the same root, so the mask follows the intro.
 */
using UnityEngine;

namespace App.Intro {

    public class MaskController : MonoBehaviour {
        #region Fields
        private MelvoRo.MeshAnimator m_IntroAnimator;
        private IxneTro.MeshAnimator m_MaskAnimator;
        #endregion
        #region Unity
        private void Start() {
            m_IntroAnimator = GetComponent<Transform>().root.GetComponentInChildren<MelvoRo.MeshAnimator>();
            m_MaskAnimator = GetComponent<IxneTro.MeshAnimator>();
        }
        private void LateUpdate() {
            m_MaskAnimator.Jump(m_IntroAnimator.CurrentIndex);
        }
        #endregion
    }
}
