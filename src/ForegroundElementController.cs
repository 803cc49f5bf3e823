/*
 * Animates a foreground decoration with any mix of bobbing, rotating and straight-line drifting,
 * each switched on by a public flag and all paused while Enabled is false. Drifting keeps its own
 * copy of the Wrap position and steps it each frame. It reduces the copy modulo the screen size
 * and pushes it to the Wrap, with an immediate wrap through the parent GameController's
 * WrapController. The Wrap is registered with that WrapController only while this component is
 * enabled.
 */
using UnityEngine;
using System;
using App.Game;


public class ForegroundElementController : MonoBehaviour, IHardWrapObserver
{
    
    public bool Rotate, CounterClockwise;
    [Range(0, 1.0f)]
    public float RotationSpeed;

    public bool Bob;
    [Range(0,10f)]
    public float BobSpeed;

    public bool Move;
    public bool MoveUp;
    public bool MoveDown;
    public bool MoveRight;
    [Range(0, 360)]
    public int MovementAngle;
    [Range(0, 0.03f)]
    public float MovementSpeed;

    public Transform Element; 
    public bool Enabled = true;

    private Vector3 WrapPosition;
    private GameController m_GameController;
    /// <summary>
    /// Looks up the parent GameController on first use and caches it; if none is found, the lookup
    /// is repeated on every access.
    /// </summary>
    public GameController GameController
    {
        get
        {
            m_GameController = m_GameController ?? GetComponentInParent<GameController>();
            return m_GameController;
        }
    }

    void Start()
    {
        WrapPosition = GetComponent<Wrap>().Position;

        // Negating makes the default turn clockwise, because a positive z step in Unity turns
        // counterclockwise; CounterClockwise then forces the speed back to positive.
        RotationSpeed = -(RotationSpeed);

        if (CounterClockwise)
        {
            RotationSpeed = Mathf.Abs(RotationSpeed);
        }
    }
    void Update()
    {
        if (Enabled)
        {
            if (Bob) BobElement();
            if (Move) MoveElement();
            if (Rotate) RotateElement();
        }
    }

    private void BobElement()
    {
        // Height is the sine of game time times BobSpeed, so BobSpeed sets the amplitude, not the
        // rate; x and z are kept as they are.
        Element.localPosition = new Vector3(Element.localPosition.x, Mathf.Sin(Time.time) * BobSpeed, Element.localPosition.z);
    }

    private void MoveElement()
    {
        if (MoveUp)
        {
            WrapPosition.y += MovementSpeed;
            // The C# remainder keeps the sign of its left operand, so y stays within one screen
            // height of zero in the direction of travel.
            WrapPosition.y %= Game.HeightInMeters;
            GetComponent<Wrap>().Position = WrapPosition;
            GameController.WrapController.WrapImmediate(GetComponent<Wrap>());
        }

        if (MoveDown)
        {
            WrapPosition.y -= MovementSpeed;
            WrapPosition.y %= Game.HeightInMeters;
            GetComponent<Wrap>().Position = WrapPosition;
            GameController.WrapController.WrapImmediate(GetComponent<Wrap>());
        }

        if (MoveRight)
        {
            WrapPosition.x += MovementSpeed;
            WrapPosition.x %= Game.WidthInMeters;
            GetComponent<Wrap>().Position = WrapPosition;
            GameController.WrapController.WrapImmediate(GetComponent<Wrap>());
        }
    }


    private void RotateElement()
    {        
        // Each frame adds RotationSpeed degrees to the current z angle and drops any x or y
        // rotation.
        Element.localRotation = Quaternion.Euler(0f, 0f, Element.localRotation.eulerAngles.z + RotationSpeed);        
    }

    private void OnEnable()
    {
        // Unity's bool test is false for missing or destroyed objects. OnEnable can run before
        // Start, so both the controller and its WrapController are checked.
        if (GameController && GameController.WrapController) 
        {
            GameController.WrapController.Add(GetComponent<Wrap>());
        }
    }

    private void OnDisable()
    {
        if (GameController && GameController.WrapController) 
        {
            GameController.WrapController.Remove(GetComponent<Wrap>());
        }
    }

	/// <summary>
	/// Shifts the stored position by dx screen widths and dy screen heights, so dx = -1 moves it
	/// one width left. Only the Wrap receives the shifted value; WrapPosition keeps its old one.
	/// </summary>
	public void OnHardWrap(int dx, int dy) 
	{
        Vector3 position = WrapPosition;
        position.x += Game.WidthInMeters * dx;
        position.y += Game.HeightInMeters * dy;

        GetComponent<Wrap>().Position = position;
        GameController.WrapController.WrapImmediate(GetComponent<Wrap>());
	}


}
