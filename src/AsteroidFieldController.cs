/*
 * Allows asteroids to respawn only while the Area child's renderer is off-screen, or when there is
 * none.
 */
using UnityEngine;

public class AsteroidFieldController : MonoBehaviour
{
    protected MeshRenderer m_Area;

    public bool ResetAllowed {
        get { 
            return m_Area == null || m_Area.isVisible == false;
        }
    }
    
    private void Awake() 
    {
        m_Area = GetComponent<Transform>().Find("Area").GetComponent<MeshRenderer>();
    }
}
