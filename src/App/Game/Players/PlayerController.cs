/*
 * Drives the player character from one finger and from the actions that take hold of it.
 * TouchDispatcher hands touches to the OnTouch methods, which turn them into a target position
 * through Move. Each Update then eases direction, pose, position, rotation and scale toward their
 * targets, picks which child MeshAnimator is shown, and writes the transform, with boosters, hover
 * and rings following. Outside code hands the player over with Snap, Trap, Release and Wrap; those
 * set the fields Update reads. The state runs Idle or Move, then Snapping, Snapped or Trapped,
 * then Idle again after Release.
 */
using IxneTro;
using PelneTra;
using App.Game.Actions.Concrete.Ufo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace App.Game.Players {
	public class PlayerController: MonoBehaviour, ISingleTouchObserver {
		public delegate void CompletionHandler();
		
		private Camera m_Camera;
		private Transform m_CameraTransform;
		private Transform m_Transform;
		private MeshAnimator[] m_Animators;
		private MeshAnimator m_AnimatorCurrent;
		private MeshAnimator m_AnimatorFly;
		private MeshAnimator m_AnimatorGross1;
		private MeshAnimator m_AnimatorGross1Out;
		private MeshAnimator m_AnimatorGross2;
		private MeshAnimator m_AnimatorGross2Out;
		private MeshAnimator m_AnimatorIdle;
		private MeshAnimator m_AnimatorIdleToCenter;
		private MeshAnimator m_AnimatorIdleToLeft;
		private MeshAnimator m_AnimatorIdleToRight;
		private MeshAnimator m_AnimatorTimeoutBark;
		private MeshAnimator m_AnimatorTimeoutPant;
		private MeshAnimator m_AnimatorTurn;
		private MeshAnimator m_AnimatorUfoExitLeft;
		private MeshAnimator m_AnimatorUfoExitRight;
		private MeshAnimator m_AnimatorUfoIdle;
		private MeshAnimator m_AnimatorUfoPulse;
		private MeshAnimator m_AnimatorUfoWave;
		private BoosterMapper m_BoosterMapper;
		private Transform m_BoosterTransform;
		private Transform m_BoosterLeftTransform;
		private ParticleSystem m_BoosterLeftParticleSystem;
		private Transform m_BoosterRightTransform;
		private ParticleSystem m_BoosterRightParticleSystem;
		/// <summary>
		/// Eased float that steps toward (int) m_DirectionTarget; GetTurnFrame clamps it to -1..1
		/// and UpdateAnimator mirrors Fly by its sign.
		/// </summary>
		private float m_DirectionCurrent;
		private PlayerDirection m_DirectionTarget;
		private bool m_IsDragging;
		private float m_DragRadius;
		private float m_IdleMoveAngle;
		private float m_IdleMoveSpeed;
		private float m_IdleMoveSpeedMax;
		private float m_IdleSpinDirection;
		private float m_IdleSpinSpeed;
		private float m_IdleSpinSpeedMax;
		private bool m_IsAllowedToSnap;
		private PlayerBlocking m_Blocking;
		private CompletionHandler m_CompletionHandler;
		/// <summary>
		/// Eased float that steps toward (int) m_PoseTarget; GetPoseFrame maps 1 to a pose
		/// animation's first frame and 0 to its last.
		/// </summary>
		private float m_PoseCurrent;
		private PlayerPose m_PoseTarget;
		private Vector3 m_PositionCurrent;
		private Vector3 m_PositionDefault;
		/// <summary>
		/// Fraction of the remaining distance covered per frame, and it is doubled by
		/// m_FrameRateFactor where scaled; 0.1 with a target 2 m away gives a 0.2 m step.
		/// </summary>
		private float m_PositionEasing;
		private Vector3 m_PositionTarget;
		private float m_PositionThreshold;
		private Vector3 m_PositionVelocity;
		private float m_RotationCurrent;
		private float m_RotationEasing;
		private float m_RotationDegreesDown;
		private float m_RotationDegreesUp;
		private float m_RotationTarget;
		private float m_RotationVelocity;
		private float m_ScaleTarget;
		private float m_ScaleCurrent;
		/// <summary>
		/// The only serialized field; UpdatePosition never changes it, and CheckAnimatorCurrent
		/// reads it to pick the Gross animations.
		/// </summary>
		[SerializeField] private PlayerDisgust m_Disgust;
		private PlayerState m_State;
		/// <summary>
		/// The one touch being followed; while it is set, later touches are refused and
		/// IsAllowedToSnap is false.
		/// </summary>
		private Touch m_Touch;
		private Vector3 m_TouchMovedPosition;
		private float m_TouchMovedRadius;
		/// <summary>
		/// Where on the dog the finger grabbed, in x and y only; it is kept so the dog does not
		/// jump under the finger, and UpdateTouch shrinks it away.
		/// </summary>
		private Vector3 m_TouchOffset;
		private float m_TurnAccumulatedTime;
		private int m_TurnFrame;
		private PlayerDirection m_UfoExitDirection;
		private Vector3 m_UfoExitPosition;
		private ParticleSystem m_UfoRings;
		private float m_UfoHoverSpeed;
		/// <summary>
		/// Vertical bob, added only when the transform is written, so it never feeds back into
		/// m_PositionCurrent or the easing.
		/// </summary>
		private Vector3 m_Hover;
		private float m_HoverAmplitude;
		private float m_HoverAmplitudeMax;
		private float m_HoverRadians;
		private float m_HoverSpeed;
		/// <summary>
		/// Candidates for the idle fidgets; GetTimeoutAnimator draws from m_TimeoutQueue so the
		/// same one is not picked twice in a row.
		/// </summary>
		private List<MeshAnimator> m_TimeoutAnimators;
		private List<MeshAnimator> m_TimeoutAnimatorsUfo;
		private float m_TimeoutElapsed;
		private float m_TimeoutThreshold;
		private float m_TimeoutThresholdMin;
		private float m_TimeoutThresholdMax;
		private Queue<MeshAnimator> m_TimeoutQueue;
		private Queue<MeshAnimator> m_TimeoutQueueUfo;
		/// <summary>
		/// 2 on slow devices, doubling each per-frame easing rate it multiplies.
		/// </summary>
		private float m_FrameRateFactor;
  
		public PlayerDisgust Disgust {
			get { return m_Disgust; }
			set { m_Disgust = value; }
		}
		
		public bool IsAllowedToSnap {
			// Snapping is offered only in free flight (Idle or Move) with no finger down, and not
			// in the two fixed updates that follow Release.
			get { return m_IsAllowedToSnap && (m_State == PlayerState.Idle || m_State == PlayerState.Move) && m_Touch == null; }
		}
		
		public bool IsDragging {
			get { return m_IsDragging; }
		}
		
		public bool IsUfo {
			get { return UfoController != null; }
		}
		
		public Vector3 PositionTarget {
			get { return m_PositionTarget; }
		}
		
		public PlayerState State {
			get { return m_State; }
		}
		
		public UfoController UfoController {
			get; set;
		}

		/// <summary>
		/// Caches the children by path: "Animations/&lt;name&gt;" for each animator,
		/// "Boosters/Left" and "Boosters/Right" with a ParticleSystem under each, and "Rings". Find
		/// returns null for a missing path, so the GetComponent that follows throws. Then sets the
		/// tuning constants; distances are in metres and speeds are per frame.
		/// </summary>
		private void Awake() {
			m_Camera = Camera.main;
			m_CameraTransform = m_Camera.GetComponent<Transform>();
			m_Transform = GetComponent<Transform>();
			// Every MeshAnimator under Animations, which SetAnimatorCurrent stops and hides before
			// it shows one.
			m_Animators = m_Transform.Find("Animations").GetComponentsInChildren<MeshAnimator>();
			m_AnimatorIdle = m_Transform.Find("Animations/Idle").GetComponent<MeshAnimator>();
			m_AnimatorFly = m_Transform.Find("Animations/Fly").GetComponent<MeshAnimator>();
			m_AnimatorGross1 = m_Transform.Find("Animations/Gross1").GetComponent<MeshAnimator>();
			m_AnimatorGross1Out = m_Transform.Find("Animations/Gross1Out").GetComponent<MeshAnimator>();
			m_AnimatorGross2 = m_Transform.Find("Animations/Gross2").GetComponent<MeshAnimator>();
			m_AnimatorGross2Out = m_Transform.Find("Animations/Gross2Out").GetComponent<MeshAnimator>();
			m_AnimatorTimeoutPant = m_Transform.Find("Animations/TimeoutPant").GetComponent<MeshAnimator>();
			m_AnimatorIdleToCenter = m_Transform.Find("Animations/IdleToCenter").GetComponent<MeshAnimator>();
			m_AnimatorIdleToLeft = m_Transform.Find("Animations/IdleToLeft").GetComponent<MeshAnimator>();
			m_AnimatorIdleToRight = m_Transform.Find("Animations/IdleToRight").GetComponent<MeshAnimator>();
			m_AnimatorTimeoutBark = m_Transform.Find("Animations/TimeoutBark").GetComponent<MeshAnimator>();
			m_AnimatorTurn = m_Transform.Find("Animations/Turn").GetComponent<MeshAnimator>();
			m_AnimatorUfoExitLeft = m_Transform.Find("Animations/UfoExitLeft").GetComponent<MeshAnimator>();
			m_AnimatorUfoExitRight = m_Transform.Find("Animations/UfoExitRight").GetComponent<MeshAnimator>();
			m_AnimatorUfoIdle = m_Transform.Find("Animations/UfoIdle").GetComponent<MeshAnimator>();
			m_AnimatorUfoPulse = m_Transform.Find("Animations/UfoPulse").GetComponent<MeshAnimator>();
			m_AnimatorUfoWave = m_Transform.Find("Animations/UfoWave").GetComponent<MeshAnimator>();
			m_TimeoutAnimators = new List<MeshAnimator>() {
				m_AnimatorTimeoutBark,
				m_AnimatorTimeoutPant
			};
			m_TimeoutAnimatorsUfo = new List<MeshAnimator>() {
				m_AnimatorUfoPulse,
				m_AnimatorUfoWave
			};
			m_TimeoutThresholdMin = 3f;
			m_TimeoutThresholdMax = 5f;
			// First idle wait, random between 3 and 5 s; ResetTimeout draws a new one after each
			// touch or fidget.
			m_TimeoutThreshold = UnityEngine.Random.Range(m_TimeoutThresholdMin, m_TimeoutThresholdMax);
			m_BoosterTransform = m_Transform.Find("Boosters");
			m_BoosterLeftTransform = m_BoosterTransform.Find("Left");
			m_BoosterLeftParticleSystem = m_BoosterLeftTransform.GetComponentInChildren<ParticleSystem>();
			m_BoosterRightTransform = m_BoosterTransform.Find("Right");
			m_BoosterRightParticleSystem = m_BoosterRightTransform.GetComponentInChildren<ParticleSystem>();
			m_DirectionCurrent = 0f;
			m_DirectionTarget = PlayerDirection.Front;
			m_DragRadius = 0.5f;
			m_HoverAmplitude = 0f;
			m_HoverAmplitudeMax = 0.05f;
			m_HoverRadians = 0f;
			m_HoverSpeed = 5f * Mathf.PI / 180;
			m_IdleMoveSpeedMax = 0.001f;
			m_IdleSpinSpeedMax = 0.1f;
			m_IsAllowedToSnap = true;
			m_PoseCurrent = 1f;
			m_PoseTarget = PlayerPose.Idle;
			m_PositionCurrent = m_Transform.position;
			m_PositionDefault = new Vector3(0f, 0f, -0.02f);
			m_PositionEasing = 0.1f;
			m_PositionTarget = m_Transform.position;
			m_PositionThreshold = 0.01f;
			m_RotationEasing = 0.1f;
			m_RotationDegreesDown = 30f;
			m_RotationDegreesUp = 10f;
			m_ScaleTarget = 1f;
			m_ScaleCurrent = 1f;
			m_State = PlayerState.Idle;
			m_TouchMovedRadius = 0.1f;
			m_UfoRings = m_Transform.Find("Rings").GetComponent<ParticleSystem>();
			m_UfoHoverSpeed = 2.5f * Mathf.PI / 180;
			m_FrameRateFactor = Game.IsSlowDevice ? 2 : 1;
		}
		
		private void OnEnable() {
			// Registers only if a dispatcher already exists, so a player enabled before it never
			// receives touches.
			if (TouchDispatcher.Instance) {
				TouchDispatcher.Instance.Add(this, -1, true);
			}
		}
		
		private void OnDisable() {
			if (TouchDispatcher.Instance) {
				TouchDispatcher.Instance.Remove(this);
			}
		}

		/// <summary>
		/// Run after Awake, so that every animator is hidden and only Idle is shown.
		/// </summary>
		private void Start() {
			SetAnimatorCurrent(m_AnimatorIdle);
		}
		
		/// <summary>
		/// The order matters. Direction and pose step before position moves; the animator is chosen
		/// after motion so it sees this frame's state; boosters read the frame index that
		/// UpdateAnimator has just set; the transform is written once all values are final.
		/// </summary>
		private void Update() {
			UpdateDirection();
			UpdatePose();
			UpdatePosition();
			UpdateRotation();
			UpdateScale();
			UpdateTouch();
			UpdateAnimator();
			UpdateBoosters();
			UpdateHover();
			UpdateTransforms();
			UpdateRings();
		}

		/// <summary>
		/// Any touch resets the fidget timer, even a refused one. A touch is claimed (true) only in
		/// Idle or Move and only if no other touch is followed. Within m_DragRadius (0.5 m) of the
		/// dog it becomes a drag and keeps the grab offset; farther away the dog flies to the
		/// tapped point.
		/// </summary>
		public bool OnTouchBegan(Touch touch) {
			ResetTimeout();
			if (m_State != PlayerState.Idle && m_State != PlayerState.Move) {
				return false;
			}
			if (m_Touch != null) {
				return false;
			}
			// The tapped point is projected onto the player's plane by ScreenToWorldPoint.
			var touchPosition = ScreenToWorldPoint(touch.Position);
			if ((m_PositionCurrent - touchPosition).magnitude < m_DragRadius) {
				m_IsDragging = true;
				m_TouchOffset = (Vector2) (touchPosition - m_Transform.position);
			} else {
				m_IsDragging = false;
				m_TouchOffset = Vector3.zero;
			}
			m_Touch = touch;
			m_TouchMovedPosition = ScreenToWorldPoint(touch.Position);
			Move(touchPosition - m_TouchOffset);
			return true;
		}
		
		/// <summary>
		/// Ignores every touch but the one claimed. A new Move is issued only once the finger has
		/// gone more than 0.1 m from the last point used, or while the dog faces sideways. For
		/// example, a 0.05 m wiggle while it faces front changes nothing.
		/// </summary>
		public void OnTouchMoved(Touch touch) {
			ResetTimeout();
			if (m_Touch != touch) {
				return;
			}
			var touchPosition = ScreenToWorldPoint(touch.Position);
			if ((m_PositionCurrent - touchPosition).magnitude < m_DragRadius) {
				// A finger that started away from the dog becomes a drag once it comes within
				// reach, and the scale then grows.
				m_IsDragging = true;
			}
			if ((m_TouchMovedPosition - touchPosition).magnitude > m_TouchMovedRadius || m_DirectionTarget != PlayerDirection.Front) {
				m_TouchMovedPosition = touchPosition;
				Move(touchPosition - m_TouchOffset);
			}
		}
		
		public void OnTouchEnded(Touch touch) {
			ResetTimeout();
			// Clears the drag and the offset only for the followed touch; with no touch held,
			// UpdatePosition lets the dog settle into Idle.
			if (m_Touch == touch) {
				m_IsDragging = false;
				m_Touch = null;
				m_TouchMovedPosition = Vector3.zero;
				m_TouchOffset = Vector3.zero;
			}
		}
		
		public void OnTouchCancelled(Touch touch) {
			OnTouchEnded(touch);
		}

		/// <summary>
		/// Picks the shown animation from the current one and the targets. The rules run in
		/// sequence within one call, so several changes can chain in one frame: Idle with Disgust
		/// at GonnaHurl goes to Gross1 and on to Gross2 at once. UFO animations return early, so
		/// none of the dog rules after that apply while in the UFO.
		/// </summary>
		private void CheckAnimatorCurrent() {
			if (m_AnimatorCurrent == null) {
				return;
			}
			// In the UFO the only changes are the fidget cycle, from UfoIdle to Pulse or Wave and
			// back when done; the exit animations are started in UpdatePosition.
			if (IsUfoAnimator(m_AnimatorCurrent)) {
				if (m_AnimatorCurrent == m_AnimatorUfoIdle) {
					m_TimeoutElapsed += Time.deltaTime;
					if (m_TimeoutElapsed > m_TimeoutThreshold) {
						SetAnimatorCurrent(GetTimeoutAnimatorUfo());
						m_AnimatorCurrent.Play(0);
						ResetTimeout();
					}
				}
				if (IsTimeoutAnimatorUfo(m_AnimatorCurrent) && m_AnimatorCurrent.IsComplete) {
					SetAnimatorCurrent(m_AnimatorUfoIdle);
					ResetTimeout();
				}
				return;
			}
			// Fly is left for Turn when the target side changes or the dog is told to face front.
			if (m_AnimatorCurrent == m_AnimatorFly) {
				if (m_DirectionCurrent != (int) m_DirectionTarget || m_DirectionTarget == PlayerDirection.Front) {
					SetAnimatorCurrent(m_AnimatorTurn);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorTurn) {
				if (m_DirectionCurrent == (int) m_DirectionTarget && m_DirectionTarget == PlayerDirection.Front) {
					SetAnimatorCurrent(m_AnimatorIdleToCenter);
				}
				if (m_DirectionCurrent == (int) m_DirectionTarget && m_DirectionTarget != PlayerDirection.Front) {
					SetAnimatorCurrent(m_AnimatorFly);
				}
			}
			// IdleToCenter waits for the pose to arrive: back at Idle it rests, and on Move it
			// goes on into Turn.
			if (m_AnimatorCurrent == m_AnimatorIdleToCenter) {
				if (m_PoseCurrent == (int) m_PoseTarget && m_PoseTarget == PlayerPose.Idle) {
					SetAnimatorCurrent(m_AnimatorIdle);
				}
				if (m_PoseCurrent == (int) m_PoseTarget && m_PoseTarget == PlayerPose.Move) {
					SetAnimatorCurrent(m_AnimatorTurn);
				}
			}
			// Any resting animation gives way as soon as a Move asks for a pose change, choosing
			// the lead-in by the target direction.
			if (m_AnimatorCurrent == m_AnimatorIdle || IsTimeoutAnimatorUfo(m_AnimatorCurrent) || IsTimeoutAnimator(m_AnimatorCurrent) || IsGrossAnimator(m_AnimatorCurrent)) {
				if (m_PoseTarget == PlayerPose.Move && m_DirectionTarget == PlayerDirection.Front) {
					SetAnimatorCurrent(m_AnimatorIdleToCenter);
				}
				if (m_PoseTarget == PlayerPose.Move && m_DirectionTarget == PlayerDirection.Left) {
					SetAnimatorCurrent(m_AnimatorIdleToLeft);
				}
				if (m_PoseTarget == PlayerPose.Move && m_DirectionTarget == PlayerDirection.Right) {
					SetAnimatorCurrent(m_AnimatorIdleToRight);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorIdle) {
				if (Disgust >= PlayerDisgust.Mild) {
					SetAnimatorCurrent(m_AnimatorGross1);
					m_AnimatorCurrent.Play(0);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorGross1) {
				if (Disgust >= PlayerDisgust.GonnaHurl) {
					SetAnimatorCurrent(m_AnimatorGross2);
					m_AnimatorCurrent.Play(0);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorGross1) {
				if (Disgust == PlayerDisgust.None) {
					SetAnimatorCurrent(m_AnimatorGross1Out);
					m_AnimatorCurrent.Play(0);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorGross1Out) {
				if (m_AnimatorCurrent.IsComplete) {
					SetAnimatorCurrent(m_AnimatorIdle);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorGross2) {
				if (Disgust == PlayerDisgust.None) {
					SetAnimatorCurrent(m_AnimatorGross2Out);
					m_AnimatorCurrent.Play(0);
				}
			}
			if (m_AnimatorCurrent == m_AnimatorGross2Out) {
				if (m_AnimatorCurrent.IsComplete) {
					SetAnimatorCurrent(m_AnimatorIdle);
				}
			}
			// After m_TimeoutThreshold seconds of uninterrupted Idle, a fidget is played once from
			// frame 0.
			if (m_AnimatorCurrent == m_AnimatorIdle) {
				m_TimeoutElapsed += Time.deltaTime;
				if (m_TimeoutElapsed > m_TimeoutThreshold) {
					SetAnimatorCurrent(GetTimeoutAnimator());
					m_AnimatorCurrent.Play(0);
					ResetTimeout();
				}
			}
			if (IsTimeoutAnimator(m_AnimatorCurrent) && m_AnimatorCurrent.IsComplete) {
				SetAnimatorCurrent(m_AnimatorIdle);
				ResetTimeout();
			}
			// The side lead-ins finish within 0.001 of the target pose; the direction then jumps
			// to the target side, so Fly shows mirrored at once.
			if (m_AnimatorCurrent == m_AnimatorIdleToLeft || m_AnimatorCurrent == m_AnimatorIdleToRight) {
				if (Approximately(m_PoseCurrent, (int) m_PoseTarget)) {
					m_DirectionCurrent = (int) m_DirectionTarget;
					SetAnimatorCurrent(m_AnimatorFly);
				}
			}
		}
		
		/// <summary>
		/// A no-op for the animator already shown; otherwise all are stopped, rewound to frame 0
		/// and hidden, so the new one starts from its first frame. Null leaves everything hidden,
		/// as Trap uses it, and the booster mapper follows the shown animator.
		/// </summary>
		private void SetAnimatorCurrent(MeshAnimator value) {
			if (value == m_AnimatorCurrent) {
				return;
			}
			foreach (var animator in m_Animators) {
				animator.Stop();
				animator.Jump(0);
				animator.GetComponent<MeshRenderer>().enabled = false;
			}
			m_AnimatorCurrent = value;
			m_BoosterMapper = null;
			if (m_AnimatorCurrent) {
				m_AnimatorCurrent.GetComponent<MeshRenderer>().enabled = true;
				m_BoosterMapper = m_AnimatorCurrent.GetComponent<BoosterMapper>();
			}
		}
		
		private void SetDirectionTarget(PlayerDirection value) {
			m_DirectionTarget = value;
		}
		
		private void SetPoseTarget(PlayerPose value) {
			m_PoseTarget = value;
		}
		
		/// <summary>
		/// Forces z to -0.02, the player's depth, and always asks for the Move pose. The direction
		/// comes from x alone: a target left of the dog gives Left, one to the right gives Right,
		/// and the same x gives Front.
		/// </summary>
		private void SetPositionTarget(Vector3 value) {
			m_PositionTarget = value;
			m_PositionTarget.z = -0.02f;
			SetPoseTarget(PlayerPose.Move);
			if (m_PositionTarget.x < m_PositionCurrent.x) {
				SetDirectionTarget(PlayerDirection.Left);
			} else if (m_PositionTarget.x > m_PositionCurrent.x) {
				SetDirectionTarget(PlayerDirection.Right);
			} else {
				SetDirectionTarget(PlayerDirection.Front);
			}
		}
		
		private void SetRotationTarget(float value) {
			m_RotationTarget = value;
		}
		
		/// <summary>
		/// Fly is held and mirrored by direction, a y-rotation of 180 for zero or more. Pose and
		/// Turn frames are set from the eased values rather than played. Fidgets and UFO loops are
		/// kept playing. Gross animations run on from the Play(0) that started them, and anything
		/// else is stopped.
		/// </summary>
		private void UpdateAnimator() {
			CheckAnimatorCurrent();
			if (m_AnimatorCurrent == m_AnimatorFly) {
				m_AnimatorFly.GetComponent<Transform>().localEulerAngles = new Vector3(0f, m_DirectionCurrent < 0 ? 0 : 180, 0f);
				m_AnimatorFly.Stop();
			} else if (IsGrossAnimator(m_AnimatorCurrent)) {
				return;
			} else if (IsPoseAnimator(m_AnimatorCurrent)) {
				m_AnimatorCurrent.Jump(GetPoseFrame(m_AnimatorCurrent, m_PoseCurrent));
			} else if (IsTimeoutAnimator(m_AnimatorCurrent)) {
				m_AnimatorCurrent.Play();
			} else if (IsUfoAnimator(m_AnimatorCurrent)) {
				m_AnimatorCurrent.Play();
			} else if (m_AnimatorCurrent == m_AnimatorTurn) {
				m_AnimatorTurn.Jump(GetTurnFrame(m_AnimatorTurn, m_DirectionCurrent));
			} else if (m_AnimatorCurrent) {
				m_AnimatorCurrent.Stop();
			}
		}
		
		private void UpdateBoosters() {
			// The boosters are mirrored only while the shown animator is itself turned (Fly facing
			// right), so they stay on the flames.
			if (m_AnimatorCurrent && Mathf.Abs(m_AnimatorCurrent.GetComponent<Transform>().localEulerAngles.y) > 0.1f) {
				m_BoosterTransform.localEulerAngles = new Vector3(0f, m_DirectionCurrent > 0f ? 180f : 0f, 0f);
			} else {
				m_BoosterTransform.localEulerAngles = Vector3.zero;
			}
			// Flames only while a finger is down, and only on animations with a BoosterMapper
			// whose current frame has booster positions.
			var isBoosterParticleEmitting = m_Touch != null && m_AnimatorCurrent && m_BoosterMapper && !m_BoosterMapper.IsEmpty(m_AnimatorCurrent.CurrentIndex);
			if (!isBoosterParticleEmitting && !m_BoosterLeftParticleSystem.isStopped) {
				m_BoosterLeftParticleSystem.Stop();
				m_BoosterRightParticleSystem.Stop();
			}
			if (isBoosterParticleEmitting && !m_BoosterLeftParticleSystem.isPlaying) {
				m_BoosterLeftParticleSystem.Play();
				m_BoosterRightParticleSystem.Play();
			}
			if (isBoosterParticleEmitting) {
				// Rate grows with speed from 0 to 300 between 0.001 and 0.011 m per frame; 0.006 m
				// per frame gives 0.5 × 300 = 150.
				var emissionRate = Mathf.Clamp((m_PositionVelocity.magnitude - 0.001f) / 0.01f, 0f, 1f) * 300f;
				m_BoosterLeftParticleSystem.emissionRate = emissionRate;
				m_BoosterRightParticleSystem.emissionRate = emissionRate;
			}
			if (isBoosterParticleEmitting && m_BoosterMapper) {
				// Mapper positions are in pixels and are scaled to metres for the local offset.
				m_BoosterLeftTransform.localPosition = m_BoosterMapper.LeftBoosterPosition(m_AnimatorCurrent.CurrentIndex) * Game.PixelsToMetersRatio;
				m_BoosterRightTransform.localPosition = m_BoosterMapper.RightBoosterPosition(m_AnimatorCurrent.CurrentIndex) * Game.PixelsToMetersRatio;
			}
			// sound
			var volumeTarget = isBoosterParticleEmitting ? 0.4f : 0f;
			// The booster sound starts when needed, fades toward 0.4 or 0 by 6% per frame, and is
			// stopped only once both target and volume are near zero, so it never cuts off loud.
			if (Mathf.Abs(volumeTarget) > 0.01f && !m_BoosterTransform.GetComponent<AudioSource>().isPlaying) {
				m_BoosterTransform.GetComponent<AudioSource>().Play();
			}
			if (Mathf.Abs(volumeTarget - m_BoosterTransform.GetComponent<AudioSource>().volume) > 0.01f) {
				m_BoosterTransform.GetComponent<AudioSource>().volume = Mathf.Lerp(m_BoosterTransform.GetComponent<AudioSource>().volume, volumeTarget, 0.06f * m_FrameRateFactor);
			}
			if (Mathf.Abs(volumeTarget) < 0.01f && Mathf.Abs(m_BoosterTransform.GetComponent<AudioSource>().volume) < 0.01f) {
				m_BoosterTransform.GetComponent<AudioSource>().Stop();
			}
		}
		
		/// <summary>
		/// Runs only during Turn. Each frame the direction steps toward its target, quickly when
		/// far from the position target and slowly when near. The step is 1 at 1 m or more away and
		/// 1/LastIndex within 0.5 m. For example, 0.75 m gives f = 0.5, and with LastIndex 10 the
		/// step is 0.1 + 0.9 × 0.5 = 0.55. Within one step it lands exactly.
		/// </summary>
		private void UpdateDirection() {
			if (m_AnimatorCurrent != m_AnimatorTurn) {
				return;
			}
			var t0 = 1f;
			var t1 = 0.5f;
			var distance = (m_PositionTarget - m_PositionCurrent).magnitude;
			var f = Mathf.Clamp((distance - t1) / (t0 - t1), 0f, 1f);
			var turnSpeed1 = 1f / 1f; // seconds
			var turnSpeed0 = 1f / m_AnimatorCurrent.LastIndex;
			var turnSpeed = turnSpeed0 + (turnSpeed1 - turnSpeed0) * f;
			var distanceRemaining = (int) m_DirectionTarget - m_DirectionCurrent;
			if (Mathf.Abs(distanceRemaining) < turnSpeed) {
				m_DirectionCurrent = (int) m_DirectionTarget;
			} else {
				m_DirectionCurrent += turnSpeed * Mathf.Sign(distanceRemaining);
			}
		}
		
		/// <summary>
		/// The bob fades in slowly (10% per frame) and out fast (50%). The phase keeps advancing
		/// even at zero amplitude, at 5° per frame for the dog and 2.5° in the UFO.
		/// </summary>
		private void UpdateHover() {
			var isHovering = false;
			if (IsUfo) {
				if (m_State == PlayerState.Idle || m_State == PlayerState.Move) {
					isHovering = true;
				}
			}
			if (!IsUfo) {
				if (m_State == PlayerState.Move && m_DirectionTarget != PlayerDirection.Front) {
					isHovering = true;
				}
			}
			if (isHovering) {
				m_HoverAmplitude = Mathf.Lerp(m_HoverAmplitude, m_HoverAmplitudeMax, 0.1f * m_FrameRateFactor);
			} else {
				m_HoverAmplitude = Mathf.Lerp(m_HoverAmplitude, 0f, 0.5f * m_FrameRateFactor);
			}
			m_HoverRadians += IsUfo ? m_UfoHoverSpeed : m_HoverSpeed;
			m_Hover.y = Mathf.Sin(m_HoverRadians) * m_HoverAmplitude;
		}
		
		/// <summary>
		/// Only the three lead-ins change the pose: a fixed 0.2 per frame for the sides and 1/6 for
		/// the centre. Within one step the pose lands exactly on the target's int value, which
		/// CheckAnimatorCurrent waits for.
		/// </summary>
		private void UpdatePose() {
			if (!IsPoseAnimator(m_AnimatorCurrent)) {
				return;
			}
			var poseSpeed = 0f;
			if (m_AnimatorCurrent == m_AnimatorIdleToLeft || m_AnimatorCurrent == m_AnimatorIdleToRight) {
				poseSpeed = 0.2f; // amount
			} else if (m_AnimatorCurrent == m_AnimatorIdleToCenter) {
				poseSpeed = 1f / 6f; // seconds
			} else {
				poseSpeed = 0f;
			}
			var distanceRemaining = (int) m_PoseTarget - m_PoseCurrent;
			if (Mathf.Abs(distanceRemaining) < poseSpeed) {
				m_PoseCurrent = (int) m_PoseTarget;
			} else {
				m_PoseCurrent += poseSpeed * Mathf.Sign(distanceRemaining);
			}
		}
		/// <summary>
		/// Moves by 10% of the remaining x,y distance per frame; z stays as set. With a finger down
		/// the dog stops exactly on the target within 0.01 m. Without one it takes a last step and
		/// turns Idle, keeping that step's angle, speed and spin, so the idle drift carries on the
		/// way it was going.
		/// </summary>
		private void UpdatePosition() {
			var positionDirection = (Vector2) m_PositionTarget - (Vector2) m_PositionCurrent;
			var exitPositionDirection = (Vector2) m_UfoExitPosition - (Vector2) m_PositionCurrent;
			if (m_State == PlayerState.Move) {
				if (positionDirection.magnitude > m_PositionThreshold) {
					m_PositionVelocity = positionDirection * m_PositionEasing * m_FrameRateFactor;
					m_PositionCurrent += m_PositionVelocity;
					var dr = 0f;
					var dt = 0f;
					if (IsUfo) {
						// The UFO tilts up to 15° against horizontal motion, full at 0.1 m per
						// frame. The dog tilts by sin of twice the angle: none when moving
						// straight across or up, most on diagonals, 10° when rising and 30° when
						// falling.
						dr = 15 * Mathf.Clamp((m_PositionVelocity.magnitude) / 0.1f, 0f, 1f);
						dt = Mathf.Cos(Mathf.Atan2(m_PositionVelocity.y, m_PositionVelocity.x)) * -1f;
					} else {
						dr = m_PositionVelocity.y > 0 ? m_RotationDegreesUp : m_RotationDegreesDown;
						dt = Mathf.Sin(Mathf.Atan2(m_PositionVelocity.y, m_PositionVelocity.x) * 2);
					}
					var rotation = dr * dt;
					SetRotationTarget(rotation);
				} else if (m_Touch != null) {
					m_PositionVelocity = Vector3.zero;
					m_PositionCurrent = m_PositionTarget;
					SetRotationTarget(0f);
				} else {
					m_PositionVelocity = positionDirection * m_PositionEasing * m_FrameRateFactor;
					m_PositionCurrent += m_PositionVelocity;
					m_IdleMoveAngle = Mathf.Atan2(positionDirection.y, positionDirection.x);
					m_IdleMoveSpeed = m_PositionVelocity.magnitude;
					m_IdleSpinDirection = positionDirection.x < 0 ? -1 : 1;
					m_IdleSpinSpeed = m_RotationVelocity;
					SetDirectionTarget(PlayerDirection.Front);
					SetPoseTarget(PlayerPose.Idle);
					m_State = PlayerState.Idle;
				}
			}
			// Snapping eases to the target like Move but never turns Idle. It locks into Snapped
			// only once the dog faces the blocking's enter direction within 0.1 and is level
			// within 1°. The completion handler is then called once and cleared.
			if (m_State == PlayerState.Snapping) {
				// In the UFO the player first flies to m_UfoExitPosition, then plays the side's
				// exit animation. When that is done it leaves the UFO, jumps to the target and
				// continues as the dog through Turn, still in Snapping.
				if (IsUfoAnimator(m_AnimatorCurrent)) {
					if (exitPositionDirection.magnitude > m_PositionThreshold) {
						m_PositionVelocity = exitPositionDirection * m_PositionEasing * m_FrameRateFactor;
						m_PositionCurrent += m_PositionVelocity;
						var dr = m_PositionVelocity.y > 0 ? m_RotationDegreesUp : m_RotationDegreesDown;
						var dt = Mathf.Sin(Mathf.Atan2(m_PositionVelocity.y, m_PositionVelocity.x) * 2);
						var rotation = dr * dt;
						SetRotationTarget(rotation);
					} else if (m_AnimatorCurrent == m_AnimatorUfoIdle) {
						SetAnimatorCurrent(m_UfoExitDirection == PlayerDirection.Left ? m_AnimatorUfoExitLeft : m_AnimatorUfoExitRight);
						SetRotationTarget(0f);
					} else if (m_AnimatorCurrent.IsComplete) {
						UfoController.PlayerHasExitedUfo();
						UfoController = null;
						m_DirectionCurrent = (int) m_UfoExitDirection;
						m_DirectionTarget = m_UfoExitDirection;
						m_PoseCurrent = 0f;
						m_PoseTarget = PlayerPose.Move;
						m_PositionCurrent = m_PositionTarget;
						m_PositionVelocity = Vector3.zero;
						m_RotationCurrent = 0f;
						m_RotationTarget = 0f;
						SetAnimatorCurrent(m_AnimatorTurn); // hack
					}
				} else if (positionDirection.magnitude > m_PositionThreshold) {
					m_PositionVelocity = positionDirection * m_PositionEasing * m_FrameRateFactor;
					m_PositionCurrent += m_PositionVelocity;
					var dr = m_PositionVelocity.y > 0 ? m_RotationDegreesUp : m_RotationDegreesDown;
					var dt = Mathf.Sin(Mathf.Atan2(m_PositionVelocity.y, m_PositionVelocity.x) * 2);
					var rotation = dr * dt;
					SetRotationTarget(rotation);
				} else {
					SetDirectionTarget(m_Blocking != null ? (PlayerDirection) m_Blocking.EnterDirection : PlayerDirection.Front);
					SetRotationTarget(0f);
					if (Mathf.Abs((int) m_DirectionTarget - m_DirectionCurrent) < 0.1f && Mathf.Abs(m_RotationTarget - m_RotationCurrent) < 1f) {
						m_PositionVelocity = Vector3.zero;
						m_PositionCurrent = m_PositionTarget;
						m_RotationCurrent = m_RotationTarget;
						m_RotationVelocity = 0f;
						m_State = PlayerState.Snapped;
						if (m_CompletionHandler != null) {
							m_CompletionHandler();
							m_CompletionHandler = null;
						}
					}
				}
			}
			if (m_State == PlayerState.Snapped || m_State == PlayerState.Trapped) {
				m_IdleMoveSpeed = 0f;
				m_PositionVelocity = Vector3.zero;
			}
			// Idle drift: the target itself creeps along m_IdleMoveAngle at up to 0.001 m per
			// frame, and the position follows it.
			if (m_State == PlayerState.Idle && !IsUfo) {
				m_IdleMoveSpeed = Mathf.Lerp(m_IdleMoveSpeed, m_IdleMoveSpeedMax, m_PositionEasing * m_FrameRateFactor);
				m_PositionTarget += new Vector3(Mathf.Cos(m_IdleMoveAngle), Mathf.Sin(m_IdleMoveAngle), 0f) * m_IdleMoveSpeed;
				m_PositionVelocity = (m_PositionTarget - m_PositionCurrent) * m_PositionEasing;
				m_PositionCurrent += m_PositionVelocity;
			}
		}

		/// <summary>
		/// The UFO hum is the AudioSource on the player itself. It starts from silence, rises
		/// toward 0.4 at 1% per frame and fades at 10%. The ring rate follows speed from 2 to 10
		/// over 0 to 0.1 m per frame.
		/// </summary>
		private void UpdateRings() {
			var isPlaying = IsUfo && (m_State == PlayerState.Idle || m_State == PlayerState.Move);
			var volumeTarget = isPlaying ? 0.4f : 0f;
			var volumeThreshold = isPlaying ? 0.01f : 0.1f;
			if (Mathf.Abs(volumeTarget) > 0.01f && !GetComponent<AudioSource>().isPlaying) {
				GetComponent<AudioSource>().volume = 0f;
				GetComponent<AudioSource>().Play();
			}
			if (Mathf.Abs(volumeTarget - GetComponent<AudioSource>().volume) > 0.01f) {
				GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, volumeTarget, volumeThreshold * m_FrameRateFactor);
			}
			if (Mathf.Abs(volumeTarget) < 0.01f && Mathf.Abs(GetComponent<AudioSource>().volume) < 0.01f) {
				GetComponent<AudioSource>().Stop();
			}
			var velocityMax = 0.1f;
			var velocityMin = 0f;
			var emissionRateMax = 10f;
			var emissionRateMin = 2f;
			if (isPlaying && !m_UfoRings.isPlaying) {
				m_UfoRings.emissionRate = emissionRateMin;
				m_UfoRings.Play();
			}
			if (!isPlaying && m_UfoRings.isPlaying) {
				m_UfoRings.Stop();
			}
			if (m_UfoRings.isPlaying) {
				var f0 = Mathf.Clamp((m_PositionVelocity.magnitude - velocityMin) / (velocityMax - velocityMin), 0f, 1f);
				m_UfoRings.emissionRate = emissionRateMin + (emissionRateMax - emissionRateMin) * f0;
			}
		}
		
		/// <summary>
		/// LerpAngle takes the short way round, so the idle spin can keep adding to
		/// m_RotationTarget without bound while the current angle is kept within ±360.
		/// </summary>
		private void UpdateRotation() {
			m_RotationCurrent = NormalizeRotation(m_RotationCurrent);
			if (m_State == PlayerState.Move || m_State == PlayerState.Snapping) {
				m_RotationVelocity = Mathf.LerpAngle(m_RotationCurrent, m_RotationTarget, m_RotationEasing * m_FrameRateFactor) - m_RotationCurrent;
				m_RotationCurrent += m_RotationVelocity;
			}
			if (m_State == PlayerState.Snapped || m_State == PlayerState.Trapped) {
				m_IdleSpinSpeed = 0f;
				m_RotationVelocity = 0f;
			}
			// Idle spin: the target turns at up to 0.1° per frame in m_IdleSpinDirection, so the
			// drifting dog slowly rotates.
			if (m_State == PlayerState.Idle && !IsUfo) {
				m_IdleSpinSpeed = Mathf.Lerp(m_IdleSpinSpeed, m_IdleSpinSpeedMax, m_RotationEasing * m_FrameRateFactor);
				m_RotationTarget += m_IdleSpinSpeed * m_IdleSpinDirection;
				m_RotationVelocity = Mathf.LerpAngle(m_RotationCurrent, m_RotationTarget, m_RotationEasing * m_FrameRateFactor) - m_RotationCurrent;
				m_RotationCurrent += m_RotationVelocity;
			}
		}
		
		private void UpdateScale() {
			// A dragged dog grows to 1.25 and eases back to 1 at 25% per frame.
			m_ScaleTarget = m_IsDragging ? 1.25f : 1f;
			m_ScaleCurrent = Mathf.Lerp(m_ScaleCurrent, m_ScaleTarget, 0.25f * m_FrameRateFactor);
		}
		
		/// <summary>
		/// While the dog moves, the grab offset shrinks by 10% per frame and is zeroed under 0.01
		/// m, so the dog slides to centre under the finger.
		/// </summary>
		private void UpdateTouch() {
			if (m_PositionVelocity.magnitude > 0.0001f) {
				if (m_TouchOffset.magnitude > 0.01f) {
					m_TouchOffset *= 0.9f;
				} else {
					m_TouchOffset = Vector3.zero;
				}
			}
		}
		
		private void UpdateTransforms() {
			m_Transform.localEulerAngles = new Vector3(0f, 0f, m_RotationCurrent);
			m_Transform.localScale = Vector3.one * m_ScaleCurrent;
			m_Transform.position = m_PositionCurrent + m_Hover;
		}

		/// <summary>
		/// Drops any pending snap completion, so that handler is never called once a Move takes
		/// over.
		/// </summary>
		public void Move(Vector3 position) {
			m_State = PlayerState.Move;
			m_CompletionHandler = null;
			SetPositionTarget(position);
		}

		/// <summary>
		/// With no blocking the UFO exit point is the target itself, and the finished snap faces
		/// front.
		/// </summary>
		public void Snap(Vector3 position, CompletionHandler completionHandler) {
			m_State = PlayerState.Snapping;
			m_Blocking = null;
			m_IsDragging = false;
			m_CompletionHandler = completionHandler;
			SetPositionTarget(position);
			m_UfoExitDirection = PlayerDirection.Front;
			m_UfoExitPosition = m_PositionTarget;
		}
		
		/// <summary>
		/// In the UFO the exit point is set beside and above the blocking. For example, (int)
		/// EnterDirection = 1 gives an x of -0.41 and a y of +1.265 from InPosition.
		/// </summary>
		public void Snap(PlayerBlocking blocking, CompletionHandler completionHandler) {
			m_State = PlayerState.Snapping;
			m_Blocking = blocking;
			m_IsDragging = false;
			m_CompletionHandler = completionHandler;
			SetPositionTarget(blocking.InPosition);
			if (IsUfo) {
				m_UfoExitDirection = (PlayerDirection) m_Blocking.EnterDirection;
				m_UfoExitPosition = m_PositionTarget + new Vector3((int) m_UfoExitDirection * 0.41f * -1f, 1.265f, 0f);
			} else {
				m_UfoExitDirection = PlayerDirection.Front;
				m_UfoExitPosition = m_PositionTarget;
			}
		}

		/// <summary>
		/// Puts the player at once at the blocking's InPosition at the player's depth, facing front
		/// and level. It hides every animation; Trapped then freezes motion and spin.
		/// </summary>
		public void Trap(PlayerBlocking blocking) {
			m_State = PlayerState.Trapped;
			m_Blocking = blocking;
			m_RotationCurrent = 0f;
			m_RotationTarget = 0f;
			m_DirectionCurrent = 0f;
			m_DirectionTarget = PlayerDirection.Front;
			m_PositionCurrent = m_Blocking.InPosition;
			m_PositionCurrent.z = m_PositionDefault.z;
			m_PositionTarget = m_Blocking.InPosition;
			m_PositionTarget.z = m_PositionDefault.z;
			m_PositionVelocity = Vector3.zero;
			SetAnimatorCurrent(null);
		}

		/// <summary>
		/// Puts the player at the blocking's OutPosition with no speed, facing the exit side and
		/// turning back to front. The idle drift points from InPosition to OutPosition, so the
		/// player floats away from the blocking. The followed touch is forgotten, so that finger's
		/// later events are ignored. Update runs at once so the transform and the animation show
		/// the new place in this same frame.
		/// </summary>
		public void Release(PlayerBlocking blocking) {
			m_RotationCurrent = 0f;
			m_RotationTarget = 0f;
			m_DirectionCurrent = (int) blocking.ExitDirection;
			m_DirectionTarget = PlayerDirection.Front;
			m_IdleMoveAngle = Mathf.Atan2(blocking.OutPosition.y - blocking.InPosition.y, blocking.OutPosition.x - blocking.InPosition.x);
			m_IdleMoveSpeed = 0f;
			m_IdleSpinDirection = (blocking.OutPosition.x - blocking.InPosition.x) < 0 ? -1 : 1;
			m_IdleSpinSpeed = 0f;
			m_PoseCurrent = 0f;
			m_PoseTarget = PlayerPose.Idle;
			m_PositionCurrent = blocking.OutPosition;
			m_PositionCurrent.z = m_PositionDefault.z;
			m_PositionTarget = blocking.OutPosition;
			m_PositionTarget.z = m_PositionDefault.z;
			m_PositionVelocity = Vector3.zero;
			m_State = PlayerState.Idle;
			m_Blocking = null;
			m_CompletionHandler = null;
			m_Touch = null;
			PreventSnapUntilNextUpdate();
			if (IsUfo) {
				SetAnimatorCurrent(m_AnimatorUfoIdle);
			} else {
				SetAnimatorCurrent(m_AnimatorTurn);
			}
			Update();
			ResetTimeout();
		}

		public void ReleaseEarly(PlayerBlocking blocking) {
			Release(blocking);
		}
		
		/// <summary>
		/// Shifts current and target together by whole play areas, so easing sees no jump; the
		/// hover is added again at the next Update.
		/// </summary>
		public void Wrap(int dx, int dy) {
			m_PositionCurrent.x += Game.WidthInMeters * dx;
			m_PositionCurrent.y += Game.HeightInMeters * dy;
			m_PositionTarget.x += Game.WidthInMeters * dx;
			m_PositionTarget.y += Game.HeightInMeters * dy;
			m_Transform.position = m_PositionCurrent;
		}

		private void PreventSnapUntilNextUpdate() {
			m_IsAllowedToSnap = false;
			StartCoroutine(PreventSnapUntilNextUpdateCoroutine());
		}
		
		/// <summary>
		/// IsAllowedToSnap reads false until two fixed updates have passed.
		/// </summary>
		private IEnumerator PreventSnapUntilNextUpdateCoroutine() {
			yield return new WaitForFixedUpdate();
			yield return new WaitForFixedUpdate();
			m_IsAllowedToSnap = true;
		}
		
		// property helpers

		private bool Approximately(float n1, float n2) {
			return Mathf.Abs(n2 - n1) < 0.001f;
		}
		
		// misc helpers
		
		private MeshAnimator GetTimeoutAnimator() {
			// None gives null, one is always returned, and more are drawn from a queue. When a
			// draw empties the queue, it is refilled with all but the one just drawn. With Bark
			// and Pant this yields Bark, Pant, Bark, Pant and so on, never the same twice in a
			// row.
			if (m_TimeoutAnimators.Count == 0) {
				return null;
			}
			if (m_TimeoutAnimators.Count == 1) {
				return m_TimeoutAnimators[0];
			}
			if (m_TimeoutQueue == null || m_TimeoutQueue.Count == 0) {
				m_TimeoutQueue = new Queue<MeshAnimator>(m_TimeoutAnimators);
			}
			var animator = m_TimeoutQueue.Dequeue();
			if (m_TimeoutQueue.Count == 0) {
				var animatorList = new List<MeshAnimator>(m_TimeoutAnimators);
				animatorList.Remove(animator);
				m_TimeoutQueue = new Queue<MeshAnimator>(animatorList);
			}
			return animator;
		}
		
		private MeshAnimator GetTimeoutAnimatorUfo() {
			if (m_TimeoutAnimatorsUfo.Count == 0) {
				return null;
			}
			if (m_TimeoutAnimatorsUfo.Count == 1) {
				return m_TimeoutAnimatorsUfo[0];
			}
			if (m_TimeoutQueueUfo == null || m_TimeoutQueueUfo.Count == 0) {
				m_TimeoutQueueUfo = new Queue<MeshAnimator>(m_TimeoutAnimatorsUfo);
			}
			var animator = m_TimeoutQueueUfo.Dequeue();
			if (m_TimeoutQueueUfo.Count == 0) {
				var animatorList = new List<MeshAnimator>(m_TimeoutAnimatorsUfo);
				animatorList.Remove(animator);
				m_TimeoutQueueUfo = new Queue<MeshAnimator>(animatorList);
			}
			return animator;
		}
		
		/// <summary>
		/// Reads m_PoseCurrent: pose 1 gives frame 0 and pose 0 the last frame. With LastIndex 11
		/// and a pose of 0.6 the frame is floor(0.4 × 11) = 4.
		/// </summary>
		private int GetPoseFrame(MeshAnimator animator, float pose) {
			var f0 = 1 - Mathf.Clamp(m_PoseCurrent, 0f, 1f);
			return Mathf.FloorToInt(f0 * animator.LastIndex);
		}
		
		/// <summary>
		/// Maps direction -1..1 onto frames 0..8: -1 gives 0, 0 gives 4 and 1 gives 8. With a step
		/// of 1 the timed m_TurnFrame stays 0, so only the direction picks the frame. Any other
		/// animator gives -1.
		/// </summary>
		private int GetTurnFrame(MeshAnimator animator, float direction) {
			if (animator == m_AnimatorTurn) {
				var directionOffsetMax = 9;
				var directionStep = 1;
				var f0 = Mathf.Clamp((m_DirectionCurrent + 1f) / 2f, 0f, 1f);
				var directionOffset = Mathf.FloorToInt(f0 * (directionOffsetMax - 1));
				var frame = directionOffset * directionStep;
				var timeInterval = 1f / 24f; // 24 fps
				if (m_TurnAccumulatedTime > timeInterval) {
					m_TurnFrame += 1;
					m_TurnFrame %= directionStep;
					m_TurnAccumulatedTime = m_TurnAccumulatedTime % timeInterval;
				} else {
					m_TurnAccumulatedTime += Time.deltaTime;
				}
				return frame + m_TurnFrame;
			}
			return -1;
		}
		
		private bool IsGrossAnimator(MeshAnimator animator) {
			return animator != null && (
				animator == m_AnimatorGross1 ||
				animator == m_AnimatorGross1Out||
				animator == m_AnimatorGross2 ||
				animator == m_AnimatorGross2Out
			);
		}
		
		private bool IsPoseAnimator(MeshAnimator animator) {
			return animator == m_AnimatorIdleToCenter || animator == m_AnimatorIdleToLeft || animator == m_AnimatorIdleToRight;
		}
		
		/// <summary>
		/// Null-safe, as the list exists only after Awake.
		/// </summary>
		private bool IsTimeoutAnimator(MeshAnimator animator) {
			return m_TimeoutAnimators != null && m_TimeoutAnimators.Contains(animator);
		}
		
		private bool IsTimeoutAnimatorUfo(MeshAnimator animator) {
			return m_TimeoutAnimatorsUfo != null && m_TimeoutAnimatorsUfo.Contains(animator);
		}
		
		private bool IsUfoAnimator(MeshAnimator animator) {
			return animator != null && (
				animator == m_AnimatorUfoExitLeft ||
				animator == m_AnimatorUfoExitRight||
				animator == m_AnimatorUfoIdle ||
				animator == m_AnimatorUfoPulse ||
				animator == m_AnimatorUfoWave
			);
		}
		
		/// <summary>
		/// Wraps by whole turns using the rounded value, so 359.6 rounds to 360 and becomes -0.4.
		/// </summary>
		private float NormalizeRotation(float rotation) {
			while (Mathf.Round(rotation) >= 360) {
				rotation -= 360;
			}
			while (Mathf.Round(rotation) <= -360) {
				rotation += 360;
			}
			return rotation;
		}

		private int RandomDirection() {
			return (UnityEngine.Random.value < 0.5f) ? -1 : 1;
		}
		
		private void ResetTimeout() {
			m_TimeoutElapsed = 0;
			m_TimeoutThreshold = UnityEngine.Random.Range(m_TimeoutThresholdMin, m_TimeoutThresholdMax);
		}
		
		/// <summary>
		/// The depth is the camera-to-player distance along z, so the screen point lands on the
		/// player's plane. A camera at z -7.5 and the player at -0.02 give 7.48.
		/// </summary>
		private Vector3 ScreenToWorldPoint(Vector2 screenPosition) {
			var point = (Vector3) screenPosition;
			point.z = m_Transform.position.z - m_CameraTransform.position.z;
			return m_Camera.ScreenToWorldPoint(point);
		}
	}
}
