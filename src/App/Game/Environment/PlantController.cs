/*
 * Sways a plant by writing a two-part slope vector to its material's "slope" shader property each
 * frame, driven by two separate sine waves. Each axis has its own phase, which grows by Speed
 * degrees per frame from a random Offset fraction of a full turn, so neighbouring plants sway out
 * of step. The material is fetched lazily from the MeshRenderer, giving this renderer its own
 * copy, and that copy is destroyed with the component. Updates are skipped while the renderer is
 * off screen or the material lacks the property.
 */
using UnityEngine;
using System;

namespace App.Game.Environment
{
	[RequireComponent(typeof(MeshRenderer))]
	public class PlantController : MonoBehaviour
	{

		[SerializeField]
		private Vector2 m_MaxSlope;
		[SerializeField]
		private Vector2 m_MinSlope;
        [SerializeField]
        private Vector2 m_Offset;
		[SerializeField]
		private Vector2 m_Speed;

        private Material m_Material;

		private MeshRenderer m_Renderer;

        public MeshRenderer Renderer
        {
            get { return m_Renderer; }
            set { m_Renderer = value; }
        }

        public void OnDestroy()
        {
            if (Material)
            {
                GameObject.Destroy(Material);
            }
        }

        public void Reset()
        {
            MaxSlope = new Vector2(0.025f, 0.15f);
            MinSlope = new Vector2(-0.025f, -0.15f);
            // Reset runs when the component is added or reset in the editor, and the random Offset
            // values from 0 to 1 are then serialized, so each placed plant keeps its own phase.
            Offset = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
            Speed = new Vector2(1.0f, 0.7f);
        }

        public void Start()
        {
            // Turns the Offset fraction into radians; an x offset of 0.25 starts that wave at a
            // quarter turn, pi/2.
            Radians = Offset * Mathf.PI * 2.0f;
            Renderer = GetComponent<MeshRenderer>();
        }

        public void Update()
        {
            if (Renderer.isVisible && Material && Material.HasProperty("slope"))
            {
                Vector2 radians = Radians;
                // Speed is in degrees per frame: the default x speed of 1 adds about 0.01745
                // radians, so a full x cycle takes 360 frames.
                radians.x += Speed.x * Mathf.Deg2Rad;
                radians.y += Speed.y * Mathf.Deg2Rad;
                Radians = radians;

                Vector2 minSlope = MinSlope;
                Vector2 maxSlope = MaxSlope;

                // Each component is min + (max - min) * (sin(phase) + 1) / 2; with the default x
                // range, sine -1 gives -0.025, sine 0 gives 0 and sine 1 gives 0.025.
                Material.SetVector("slope", new Vector4(minSlope.x + (maxSlope.x - minSlope.x) * (Mathf.Sin(Radians.x) + 1.0f) * 0.5f,
                                                        minSlope.y + (maxSlope.y - minSlope.y) * (Mathf.Sin(Radians.y) + 1.0f) * 0.5f,
                                                        0.0f, 
                                                        0.0f));
            }
        }

        #region Properties

        public Vector2 MaxSlope
        {
            get
            {
                return m_MaxSlope;
            }

            set
            {
                m_MaxSlope = value;
            }
        }

        public Vector2 MinSlope
        {
            get
            {
                return m_MinSlope;
            }

            set
            {
                m_MinSlope = value;
            }
        }

        public Vector2 Offset
        {
            get
            {
                return m_Offset;
            }

            set
            {
                m_Offset = value;
            }
        }

        /// <summary>
        /// Current phase of each wave in radians; as an auto-property it is not serialized and is
        /// set from Offset in Start.
        /// </summary>
        public Vector2 Radians
		{
			get;
			set;
		}

        public Vector2 Speed
        {
            get
            {
                return m_Speed;
            }

            set
            {
                m_Speed = value;
            }
        }

        /// <summary>
        /// Reading MeshRenderer.material creates a copy for this renderer; it is cached here and
        /// destroyed in OnDestroy so it does not outlive the component.
        /// </summary>
        public Material Material
        {
            get
            {
                if (m_Material == null && GetComponent<MeshRenderer>() != null)
                {
                    m_Material = GetComponent<MeshRenderer>().material;
                }

                return m_Material;
            }
        }

        #endregion
    }
}
