/*
 * An empty component with no fields or behavior of its own.
 */
using UnityEngine;
using App.Game;

public class ForegroundElementHelper : MonoBehaviour
{	
}
