/*
 * Orbits each sparkle around this object about the axis at the same index in OrbitStyle, at
 * OrbitSpeed degrees per second. It then keeps only the z rotation so each sparkle stays flat.
 * OrbitStyle and OrbitSpeed must be at least as long as Sparkle.
 */
using UnityEngine;

public class SparkleOrbit : MonoBehaviour 
{
	Transform target;
    public GameObject[] Sparkle;
    public Vector3[] OrbitStyle;
    public float[] OrbitSpeed;
	// Use this for initialization
	void Start () 
	{
		target = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
        for (int sparkle = 0; sparkle < Sparkle.Length; sparkle++)
        {
            Sparkle[sparkle].transform.RotateAround(target.position, OrbitStyle[sparkle], OrbitSpeed[sparkle] * Time.deltaTime);
            Sparkle[sparkle].transform.rotation = Quaternion.Euler(0, 0, Sparkle[sparkle].transform.rotation.eulerAngles.z);
        }
	}
}
