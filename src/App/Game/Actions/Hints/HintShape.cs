/*
 * A hint marker whose Show, Hide and HideImmediately calls only change State, plus a sound on
 * showing. The Start coroutine animates the mesh every frame: it grows or shrinks it, pulses and
 * rotates it, keeps it on the element's blocking point, and turns the renderer off once hidden and
 * small. Hide takes effect after one second, so a Show within that second cancels it. IsOnCamera
 * tests the position against the camera's pixel rect inset by 20 pixels.
 */
using App.Game.Audio;
using App.Game.Flows;
using IxneTro;
using System.Collections;
using UnityEngine;

namespace App.Game.Actions.Hints {
  [RequireComponent(typeof(MeshRenderer))]
  public class HintShape : MonoBehaviour {
    [SerializeField]
    private AudioClip m_AudioClip;
    private AudioController m_AudioController;
    private Camera m_Camera;
    [SerializeField]
    private FlowElement m_Element;
    private GameController m_GameController;
    private HintState m_State;
    private Transform m_Transform;

    public AudioClip AudioClip {
      get {
        return m_AudioClip;
      } set {
        m_AudioClip = value;
      }
    }

    public FlowElement Element {
      get {
        return m_Element;
      } set {
        m_Element = value;
      }
    }

    public bool IsOnCamera {
      get {
        // With the inset, a point 10 pixels from any edge counts as off camera.
        var padding = 20.0f;
        var rect = m_Camera.pixelRect;
        rect.xMin += padding;
        rect.xMax -= padding;
        rect.yMin += padding;
        rect.yMax -= padding;
        var screenPoint = m_Camera.WorldToScreenPoint(m_Transform.position);
        return rect.Contains(screenPoint);
      }
    }

    public HintState State {
      get {
        return m_State;
      } private set {
        m_State = value;
      }
    }

    public void Show() {
      // Acting only on a change means the sound plays once per showing, not every frame.
      if (State != HintState.Show) {
        StopCoroutine("HideAfterDelay");
        State = HintState.Show;
        PlaySound();
      }
    }

    public void Hide() {
      // Each call starts another delayed coroutine, and StopCoroutine with the name stops all of
      // them at once.
      StartCoroutine("HideAfterDelay", 1.0f);
    }

    public void HideImmediately() {
      StopCoroutine("HideAfterDelay");
      State = HintState.Hide;
    }

    public void PlaySound() {
      // The sound plays only when a clip and an audio controller exist and no
      // AudioSourceController is found on this object or its children.
      if (m_AudioClip && m_AudioController && !GetComponentInChildren<AudioSourceController>()) {
        m_AudioController.Play(m_AudioClip, GetComponent<Transform>());
      }
    }

    private IEnumerator HideAfterDelay(float delay) {
      yield return new WaitForSeconds(delay);
      State = HintState.Hide;
    }

    public void Awake() {
    }

    public IEnumerator Start() {
      m_GameController = GetComponentInParent<GameController>();
      m_AudioController = m_GameController.AudioController;
      m_Camera = m_GameController.CameraController.GetComponent<Camera>();
      m_Transform = GetComponent<Transform>();
      var renderer = GetComponent<MeshRenderer>();
      var transform = GetComponent<Transform>();
      // The shape starts at zero scale and grows only after Show.
      transform.localScale = Vector3.zero;
      yield return null;
      var rotationDegrees = 0.0f;
      var rotationSpeed = -0.5f;
      var pulseScaleMax = 1.1f;
      var pulseScaleMin = 0.9f;
      var pulseScaleRadians = 0.0f;
      var pulseScaleSpeed = 5.0f;
      var pulseScale = 0.0f;
      var targetBaseScale = 0.0f;
      var baseScale = 0.0f;
      var thresholdScale = 0.25f;
      var localEulerAngles = Vector3.zero;
      var localScale = Vector3.zero;
      var worldPosition = Vector3.zero;
      while (true) {
        // While hidden and below a base scale of 0.25, the renderer stays off and nothing else is
        // updated.
        if (m_State == HintState.Hide && baseScale < thresholdScale) {
          if (renderer.enabled) {
            renderer.enabled = false;
          } yield return null;
        } else {
          // Growing from 0, the base scale goes 0.1, 0.19, 0.271, so the renderer comes back on
          // the third frame.
          if (baseScale > thresholdScale && !renderer.enabled) {
            renderer.enabled = true;
          } if (m_Element && m_Element.PlayerBlocking) {
            worldPosition.x = m_Element.PlayerBlocking.InPosition.x;
            worldPosition.y = m_Element.PlayerBlocking.InPosition.y;
            worldPosition.z = transform.position.z;
            if (transform.position != worldPosition) {
              transform.position = worldPosition;
            }
          } rotationDegrees += rotationSpeed;
          // At -0.5 degrees per frame, one full turn takes 720 frames, and % keeps the angle
          // between -360 and 0.
          rotationDegrees %= 360.0f;
          localEulerAngles = new Vector3(0, 0, rotationDegrees);
          if (transform.localEulerAngles != localEulerAngles) {
            transform.localEulerAngles = localEulerAngles;
          } targetBaseScale = m_State == HintState.Hide ? 0.0f : 1.0f;
          // Shrinking from 1 goes 0.9, 0.81 and so on, falling below 0.25 after 14 frames.
          baseScale += (targetBaseScale - baseScale) * 0.1f; // Lerp
          baseScale = Mathf.Clamp(baseScale, 0.0f, 1.0f);
          pulseScaleRadians += pulseScaleSpeed * Mathf.Deg2Rad;
          pulseScaleRadians %= Mathf.PI * 2.0f;
          // The pulse runs from 0.9 to 1.1 over 72 frames, at 5 degrees of phase per frame.
          pulseScale = 1.0f + Mathf.Sin(pulseScaleRadians) * (pulseScaleMax - pulseScaleMin) * 0.5f;
          localScale = Vector3.one * baseScale * pulseScale * Game.PixelsToMetersRatio;
          if (transform.localScale != localScale) {
            transform.localScale = localScale;
          } yield return null;
        }
      }
    }
  }
}
