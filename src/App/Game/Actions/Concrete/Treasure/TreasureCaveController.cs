/*
 * Shows a cave mesh while its parent trap is active and fades it out when the trap goes back to
 * Idle. LateUpdate compares the trap's state with the one seen last frame and starts the Appear or
 * Disappear coroutine on each change. It stops the opposite coroutine by name first.
 */
using IxneTro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Trap = App.Game.Actions.Traps.TrapController;
using TrapState = App.Game.Actions.Traps.TrapState;

namespace App.Game.Actions.Concrete.Treasure {
  public class TreasureCaveController : MonoBehaviour {
    private Color m_Current;
    private Color m_Target;

    private Material m_Material;
    private MeshRenderer m_Renderer;
    private TrapState m_State;
    private Trap m_Trap;

    private void Start() {
      m_Current = new Color(1, 1, 1, 0);
      m_Target = new Color(1, 1, 1, 0);
      m_Renderer = GetComponent<MeshRenderer>();
      m_Material = m_Renderer.material;
      m_Material.SetColor("_Color", m_Current);
      m_Trap = GetComponentInParent<Trap>();
    }

    private void LateUpdate() {
      // Only Idle transitions matter, and coroutines are started by name so StopCoroutine with the
      // same string can cancel them.
      if (m_State == TrapState.Idle && m_Trap.State != TrapState.Idle) {
        StopCoroutine("Disappear");
        StartCoroutine("Appear");
      } else if (m_State != TrapState.Idle && m_Trap.State == TrapState.Idle) {
        StopCoroutine("Appear");
        StartCoroutine("Disappear");
      } m_State = m_Trap.State;
    }

    private IEnumerator Appear() {
      yield return new WaitForSeconds(1);
      m_Renderer.enabled = true;
      // Appearing jumps straight to full opacity after a one-second delay, with no fade in.
      m_Current.a = m_Target.a = 1;
      m_Material.SetColor("_Color", m_Current);
    }

    private IEnumerator Disappear() {
      m_Target.a = 0;
      while (Mathf.Abs(m_Target.a - m_Current.a) > 0.001f) {
        // Each frame closes 10% of the remaining gap, 1 to 0.9 to 0.81, so reaching 0.001 takes
        // about 66 frames before the renderer is switched off.
        m_Current.a = Mathf.Lerp(m_Current.a, m_Target.a, 0.1f);
        m_Material.SetColor("_Color", m_Current);
        yield return null;
      } m_Renderer.enabled = false;
    }
  }
}
