/*
 * Animates a whole field of stars stored as quads in one mesh. Each frame every star's phase
 * advances and its size pulses between the min and max pulse sizes; its four corner vertices and
 * colors are then rewritten and pushed back to the mesh. Start takes one mesh copy from the first
 * child whose name starts with AnimatedStars and gives it to every such child, so all of them show
 * the same stars. Start also runs Update once to draw the first frame, then disables the component
 * on slow devices, leaving the stars fixed in that frame.
 */
using UnityEngine;
using System;
using App.Game;


/// <summary>
/// Per-star data: quad center, current phase in radians, base size, and phase step in degrees per
/// frame. Clone copies all four fields into a new instance.
/// </summary>
[Serializable]
public class StarInfo
{
    [SerializeField]
    public Vector3 Center;
    [SerializeField]
    public float Radians;
    [SerializeField]
    public float Scale;
    [SerializeField]
    public float Speed;

    public StarInfo Clone()
    {
        return new StarInfo()
        {
            Center = Center,
            Radians = Radians,
            Scale = Scale,
            Speed = Speed
        };
    }
}

[Serializable]
public class StarAnimator : MonoBehaviour
{
    public Color colorA;
    public Color colorB;
    public Mesh mesh;
    public float minPulseSize = 0.8f;
    public float maxPulseSize = 1.2f;
    public float scaleMultiplier = 2.0f;
    public Color[] starsColors;
    public int starCount;
    public StarInfo[] starInfo;
    public Vector3[] starVertices;

    void Start()
    {
        foreach (MeshFilter meshFilter in GetComponentsInChildren<MeshFilter>())
        {
            if (meshFilter.name.StartsWith("AnimatedStars"))
            {
                if (mesh == null)
                {
                    mesh = meshFilter.mesh;
                    mesh.name = "smse_stars_animated_copy";
                }
                meshFilter.sharedMesh = mesh;
            }
        }
        // Working copies of the vertex and color arrays; Update writes into them and assigns them
        // back to the mesh whole.
        starVertices = mesh.vertices;
        starsColors = mesh.colors;

        Update();

        enabled = !Game.IsSlowDevice;
    }

    /// <summary>
    /// Destroys the mesh Start used and clears the reference.
    /// </summary>
    void OnDestroy()
    {
        if (mesh != null)
        {
            GameObject.Destroy(mesh);
            mesh = null;
        }
    }

    void Update()
    {
        // starInfo must hold at least starCount entries, and the mesh must have four vertices and
        // four colors per star; star i owns entries 4i to 4i+3.
        for (int i = 0; i < starCount; ++i)
        {
            StarInfo star = starInfo[i];
            star.Radians += star.Speed * Mathf.Deg2Rad;
            
            Vector3 center = star.Center;
            float halfScale = star.Scale / 2.0f;
            float minScale = halfScale * minPulseSize * scaleMultiplier;
            float maxScale = halfScale * maxPulseSize * scaleMultiplier;
            // The absolute value of cosine makes the size peak twice per turn. With Scale 1 and
            // the defaults, the half-width runs from 0.8 to 1.2.
            float scale = minScale + Mathf.Abs(Mathf.Cos(star.Radians)) * (maxScale - minScale);

            Vector3 lowerLeft = new Vector3(center.x - scale, center.y - scale, center.z);
            Vector3 lowerRight = new Vector3(center.x + scale, center.y - scale, center.z);
            Vector3 upperRight = new Vector3(center.x + scale, center.y + scale, center.z);
            Vector3 upperLeft = new Vector3(center.x - scale, center.y + scale, center.z);

            int index = i * 4;
            // This corner order has to match the order the mesh's triangles use for each quad.
            starVertices[index] = lowerLeft;
            starVertices[index + 1] = upperRight;
            starVertices[index + 2] = lowerRight;
            starVertices[index + 3] = upperLeft;

            // Color follows the pulse: colorA at the smallest size, colorB at the largest.
            Color starColor = Color.Lerp(colorA, colorB, (scale - minScale) / (maxScale - minScale));
            starsColors[index] = starColor;
            starsColors[index+1] = starColor;
            starsColors[index+2] = starColor;
            starsColors[index+3] = starColor;
        }

        mesh.vertices = starVertices;
        mesh.colors = starsColors;
    }
}
