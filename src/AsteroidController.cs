/*
 * Runs the life cycle of one asteroid, from reset through collision to done and back. Start gives
 * it a fresh Rigidbody at its spawn point with a small random spin and sets the state to Reset.
 * LateUpdate keeps the body at the wrap copy nearest the camera. After a collision, once
 * off-screen, it drops the body, hides the mesh and sets Done. When Done and the field's area
 * isn't visible, Start runs again. Collisions play the asteroid's sound, louder at higher relative
 * speed, unless the other asteroid is already sounding.
 */
using App.Game;
using UnityEngine;
using App.Game.Cameras;

public class AsteroidController : MonoBehaviour 
{
    protected AudioSource m_AudioSource;

    protected AsteroidFieldController m_AsteroidField;

    protected Rigidbody m_Body;

    protected Transform m_CameraTransform;

    protected MeshRenderer m_MeshRenderer;

    protected Vector3 m_Origin;

    protected AsteroidState m_State;

    protected Transform m_Transform;

    protected GameController m_GameController;
    
    public bool ResetAllowed {
        get {
            // True only when this asteroid is Done and its field reports it may reset.
            return m_State == AsteroidState.Done && m_AsteroidField != null && m_AsteroidField.ResetAllowed;
        }
    }
    
    protected void Awake() 
    {
        m_GameController = GetComponentInParent<GameController>();
        m_AudioSource = GetComponent<AudioSource>();
        // The field is read from the direct parent, so every asteroid must have a parent.
        m_AsteroidField = GetComponent<Transform>().parent.GetComponent<AsteroidFieldController>();
        m_Body = GetComponent<Rigidbody>();
        m_CameraTransform = m_GameController.CameraController.GetComponent<Transform>();
        m_MeshRenderer = GetComponent<MeshRenderer>();
        // The spawn point is saved once; every reset returns here.
        m_Origin = GetComponent<Transform>().position;
        m_State = AsteroidState.Unknown;
        m_Transform = GetComponent<Transform>();
    }

    protected void LateUpdate() 
    {
        if (ResetAllowed) {
            // Start re-arms the asteroid and sets Reset, so this runs once for each Done.
            Start();
        }

        // Keep asteroid body within camera frustrum vertically and horizontally.
        if (m_CameraTransform && m_Body) {

            // Delta.
            Vector2 delta;
            delta.x = m_CameraTransform.position.x - m_Body.position.x;
            delta.y = m_CameraTransform.position.y - m_Body.position.y;

            // Jump (size of one wrap).
            Vector2 jump;
            jump.x = Game.WidthInMeters;
            jump.y = Game.HeightInMeters;

            // Travel.
            Vector2 travel;
            // Counts how many whole world sizes the camera is away. With a width of 20, a camera
            // at x 30 and a body at x 5 give 25 / 20 = 1.25, which rounds to 1, so the body moves
            // to x 25.
            travel.x = Mathf.Round(delta.x / jump.x);
            travel.y = Mathf.Round(delta.y / jump.y);

            // Position.
            Vector3 nearestWrap = m_Body.position;
            nearestWrap.x += (travel.x * jump.x);
            nearestWrap.y += (travel.y * jump.y);

            // Changed?
            if ((m_Body.position - nearestWrap).magnitude > 0.01f) {
                m_Body.position = nearestWrap;
                m_Transform.position = nearestWrap;
            }
        }

        // Destroy off-screen asteroids after they have collided.
        if (m_State == AsteroidState.Collided && m_MeshRenderer.isVisible == false) {
            if (m_Body) {

                if (m_Body.GetComponent<Collider>()) {
                    m_Body.GetComponent<Collider>().enabled = false;
                }
            
                // This destroys only the Rigidbody component; the object stays, with its collider
                // turned off.
                Destroy(m_Body);
            }

            m_Body = null;
            m_MeshRenderer.enabled = false;
        
            // Setting Done here is what lets ResetAllowed start a new cycle.
            m_State = AsteroidState.Done; // Must be set for asteroid field to be reset.
        }
    }

    protected void OnCollisionEnter(Collision collision) 
    {
        // Collision listener.
        if (m_State == AsteroidState.Reset) {
            // Only the first collision after a reset counts, and later ones leave the state alone.
            m_State = AsteroidState.Collided;
        }

        // Sound control.
        AsteroidController controller = collision.transform.GetComponent<AsteroidController>();
        AudioSource other = controller ? controller.GetComponent<AudioSource>() : null;

        // Neither audio source is playing.
        if (other == null || other.isPlaying == false) {

            // Play audio source.
            if (m_AudioSource && m_AudioSource.isPlaying == false) {

                // Relative velocity.
                float volume = Mathf.Clamp(collision.relativeVelocity.magnitude / 0.01f, 0.0f, 1.0f);
                m_AudioSource.volume = volume;

                // Play.
                m_AudioSource.Play();
            }
        }
    }

    protected void Start() 
    {
        // Remove body if it exists.
        if (m_Body) {
            Destroy(m_Body);
            m_Body = null;
        }

        // Add body.
        m_Body = gameObject.AddComponent<Rigidbody>();
        m_Body.angularDrag = 0.0f;
        m_Body.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        m_Body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | 
            RigidbodyConstraints.FreezeRotationY;
        m_Body.drag = 0.0f;
        m_Body.interpolation = RigidbodyInterpolation.Interpolate;
        m_Body.isKinematic = false;
        // The mass is the sphere collider's radius, or 0.05 for any other shape or none.
        m_Body.mass = m_Body.GetComponent<Collider>() && m_Body.GetComponent<Collider>() is SphereCollider ? ((SphereCollider)m_Body.GetComponent<Collider>()).radius : 0.05f;
        m_Body.position = m_Origin; 
        m_Body.useGravity = false;
        // A small random spin around z only, since x and y rotation are frozen.
        m_Body.AddTorque(new Vector3(0.0f, 0.0f, Random.Range(-0.01f, 0.01f)));

        m_MeshRenderer.enabled = true;
        
        m_State = AsteroidState.Reset;

        // Reset position.
        m_Transform.position = m_Origin;
        
        // Enable collider.
        if (m_Body.GetComponent<Collider>()) {
            m_Body.GetComponent<Collider>().enabled = true;
        }

        // LateUpdate is called directly so the new body is moved to the nearest copy at once. The
        // state is Reset, not Done, so it doesn't call Start again.
        LateUpdate();
    }

}
