/*
 * Drives a lighthouse beam. BeamController keeps an on/off flag that other code sets, and every
 * frame it rotates each child BeamShape and scales its alpha by a multiplier. When the flag
 * changes, a short coroutine eases that multiplier toward 1 or 0. BeamShape ties its alpha to its
 * y angle, so the beam brightens and dims as it turns.
 */
using System.Collections;
using UnityEngine;

namespace App.Game.Actions.Concrete.Lighthouse {
    [RequireComponent(typeof(MeshRenderer))]
    public class BeamShape : MonoBehaviour {
        Color m_BaseColor;
        Vector3 m_BaseEulerAngles;
        Material m_Material;
        Transform m_Transform;

        public void Awake () {
            m_Transform = GetComponent<Transform>();
            // Reading .material gives this renderer its own material instance, so color changes
            // affect only this beam.
            m_Material = m_Transform.GetComponent <MeshRenderer>().material;
            m_BaseColor = m_Material.GetColor("_Color");
            m_BaseEulerAngles = m_Transform.localEulerAngles;
        }

        public void ResetShape () {
            m_Transform.localEulerAngles = m_BaseEulerAngles;
            Color color = m_BaseColor;
            color.a = 0.0f;
            m_Material.SetColor("_Color", color);
        }

        public void UpdateShape (float speed, float alpha) {
            Vector3 eulerAngles = m_Transform.localEulerAngles;
            eulerAngles.y += speed;
            m_Transform.localEulerAngles = eulerAngles;
            Color color = m_Material.GetColor("_Color");

            // Alpha equals base alpha times (sin of the y angle plus 1) times 0.75 times the
            // multiplier, so it ranges from 0 to 1.5 times base. With a multiplier of 1, alpha is
            // 1.5 times base at 90 degrees and 0 at 270. The rotation step is applied per call and
            // is not scaled by time.
            color.a = m_BaseColor.a * (Mathf.Sin(Mathf.Deg2Rad * eulerAngles.y) + 1) * 0.75f * alpha;
            m_Material.SetColor("_Color", color);
        }
    }

    public class BeamController : MonoBehaviour {
        public float m_Speed;
        public bool m_State;

        bool m_PreviousState;
        float m_Multiplier;

        public void Start () {
            m_Multiplier = 0;
            m_State = false;
            foreach (BeamShape shape in GetComponentsInChildren<BeamShape>()) {
                shape.ResetShape ();
            }
        }

        public void Update () {
            bool shouldReset = false;
            bool transitioned = false;
            if (m_State != m_PreviousState) {
                m_PreviousState = m_State;
                // A beam that had fully faded snaps back to its base angle with zero alpha on the
                // frame the flag changes. A beam still fading keeps turning from where it is.
                shouldReset = Mathf.Approximately(m_Multiplier, 0.0f);
                transitioned = true;
            }

            foreach (BeamShape beam in GetComponentsInChildren<BeamShape>()) {
                if (shouldReset) {
                    beam.ResetShape();
                } else {
                    beam.UpdateShape (m_Speed, m_Multiplier);
                }
            }

            if (transitioned) {
                // Stopping the running fade means the new fade starts from the current multiplier
                // and lasts about 0.25 seconds.
                StopAllCoroutines();
                StartCoroutine(Fade (m_Multiplier, m_State ? 1.0f : 0.0f, 0.25f));
            }
        }

        public void TurnOn() {
            m_State = true;
        }

        public void TurnOff() {
            m_State = false;
        }

        IEnumerator Fade (float from, float to, float duration) {
            float elapsed = 0;
            while (elapsed <= duration) {
                m_Multiplier = Mathf.Lerp(from, to, Mathf.Clamp(elapsed / duration, 0, 1));
                elapsed += Time.deltaTime;
                yield return null;
            }
            m_Multiplier = to;
        }
    }
}
