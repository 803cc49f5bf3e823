/*
 * A condiment sensor that idles by slowly turning. While its touch trigger is held it sprays: it
 * swaps the idle mesh for the spray mesh, plays two particle systems and the stream's AudioSource,
 * and wobbles around the angle it had when the touch began. Update runs Idle, Starting, Running
 * and Stopping, and Starting and Stopping each last a single pass.
 */
using App.Game.Triggers;
using IxneTro;
using UnityEngine;

namespace App.Game.Actions.Sensors {
  public class CondimentSensor : SensorController {
    /// <summary>
    /// The idle speed is in degrees per frame, the spray amount in degrees, and the spray speed in
    /// radians per second of spray time.
    /// </summary>
    public float m_IdleRotationSpeed = 0.05f;
    public float m_SprayRotationAmount = 5.0f;
    public float m_SprayRotationSpeed = 20;

    protected float m_IdleAngle;
    protected MeshRenderer m_IdleRenderer;
    protected ParticleSystem m_SplatterParticleSystem;
    protected float m_SprayAngle;
    protected float m_SprayElapsedTime;
    protected MeshRenderer m_SprayRenderer;
    protected CondimentSensorState m_State;
    protected ParticleSystem m_StreamParticleSystem;
    protected TouchTrigger m_TouchTrigger;
    
    public override void Start() {
      // The children are found by fixed paths, so renaming them in the hierarchy breaks Start
      // before base.Start runs.
      m_SprayRenderer = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<MeshRenderer>();
      m_IdleRenderer = GetComponent<Transform>().Find("Flow/Idle").GetComponent<MeshRenderer>();
      m_StreamParticleSystem = GetComponent<Transform>().Find("Flow/CondimentParticles0").GetComponent<ParticleSystem>();
      m_SplatterParticleSystem = GetComponent<Transform>().Find("Flow/CondimentParticles1").GetComponent<ParticleSystem>();
      m_TouchTrigger = GetComponent<Transform>().Find("Flow/Element1/Hit").GetComponent<TouchTrigger>();
      m_State = CondimentSensorState.Idle;
      base.Start();
    }

    /// <summary>
    /// These are sequential ifs, so a new touch moves from Idle through Starting to Running in one
    /// frame, and a release runs Stopping in that same frame.
    /// </summary>
    public override void Update() {
      if (m_State == CondimentSensorState.Idle) {
        AddRotation(m_IdleRotationSpeed);
      } if (m_State == CondimentSensorState.Idle && m_TouchTrigger.IsTouching) {
        m_State = CondimentSensorState.Starting;
      } if (m_State == CondimentSensorState.Starting) {
        m_SprayRenderer.enabled = true;
        m_IdleRenderer.enabled = false;
        m_SprayElapsedTime = 0;
        // The wobble is centred on the angle the idle rotation had reached.
        m_IdleAngle = GetRotation();
        // Resetting time to 0 makes each spray start its particles from the beginning.
        m_SplatterParticleSystem.time = 0;
        m_SplatterParticleSystem.Play();
        m_StreamParticleSystem.time = 0;
        m_StreamParticleSystem.Play();
        m_StreamParticleSystem.GetComponent<AudioSource>().Play();
        m_State = CondimentSensorState.Running;
      } if (m_State == CondimentSensorState.Running) {
        m_SprayElapsedTime += Time.deltaTime;
        // Cosine starts at 1, so the first frame tilts a full +5 degrees, and a speed of 20 gives
        // one swing about every 0.31 seconds.
        m_SprayAngle = Mathf.Cos(m_SprayElapsedTime * m_SprayRotationSpeed) * m_SprayRotationAmount;
        SetRotation(m_IdleAngle + m_SprayAngle);
      } if (m_State == CondimentSensorState.Running && !m_TouchTrigger.IsTouching) {
        m_State = CondimentSensorState.Stopping;
      } if (m_State == CondimentSensorState.Stopping) {
        m_SprayRenderer.enabled = false;
        m_IdleRenderer.enabled = true;
        m_SplatterParticleSystem.Stop();
        m_StreamParticleSystem.Stop();
        m_StreamParticleSystem.GetComponent<AudioSource>().Stop();
        m_State = CondimentSensorState.Idle;
      }
    }
    
    protected void AddRotation(float angle) {
      var euler = this.transform.localEulerAngles;
      euler.z += angle;
      this.transform.localEulerAngles = euler;
    }

    protected void SetRotation(float angle) {
      var euler = this.transform.localEulerAngles;
      euler.z = angle;
      this.transform.localEulerAngles = euler;
    }

    protected float GetRotation() {
      return this.transform.localEulerAngles.z;
    }
  }
}
