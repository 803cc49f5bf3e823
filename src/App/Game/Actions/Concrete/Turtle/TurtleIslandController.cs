/*
 * Each LateUpdate copies the enabled flag of the Hit renderer at "Flow/Element2/Hit" under the
 * parent trap onto this mesh, so both show and hide together.
 */
using App.Game.Actions.Traps;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Concrete.Turtle {
  public class TurtleIslandController:MonoBehaviour {
    private MeshRenderer m_Other;
    private MeshRenderer m_Renderer;
    private TrapController m_Trap;

    public void Awake() {
      m_Trap = GetComponentInParent<TrapController>();
      m_Renderer = GetComponent<MeshRenderer>();
      m_Other = m_Trap.GetComponent<Transform>().Find("Flow/Element2/Hit").GetComponent<MeshRenderer>();
    }

    public void LateUpdate() {
      if (m_Renderer.enabled != m_Other.enabled) {
        m_Renderer.enabled = m_Other.enabled;
      }
    }
  }
}
