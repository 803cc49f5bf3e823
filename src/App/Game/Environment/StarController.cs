/*
 * Pulses a star's size and color, starting after a random delay of up to five seconds. Growing
 * eases the scale toward sizeIncrease percent of its start size while blending the color toward
 * colorStart. Shrinking eases the scale back toward the start size while blending toward colorEnd,
 * and the two phases alternate. Each frame a Lerp moves the current value a deltaTime-times-speed
 * fraction of the way toward its target, so motion slows near each end. Nothing animates while the
 * renderer is off screen.
 */
using UnityEngine;
using System;

namespace App.Game.Environment
{
	[RequireComponent(typeof(MeshRenderer))]
	public class StarController : MonoBehaviour
    {

        [SerializeField]
        [Range(0.0f, 3.0f)]
        private float m_Speed;
		// Pulse stuff
		[Range(100, 300)]
		[SerializeField]
		private int sizeIncrease;
		[SerializeField]
		private Color colorStart;
		[SerializeField]
		private Color colorEnd;
		
		private bool readyToPulse;
		private bool pulseBack;
		private Vector3 newScale;
		private Vector3 originalScale;
		// Pulse stuff end
		
        private Material m_Material;

        private MeshRenderer m_Renderer;
		
		
        public MeshRenderer Renderer
        {
            get { return m_Renderer; }
            set { m_Renderer = value; }
        }

        /// <summary>
        /// Destroys the material copy this renderer got when MeshRenderer.material was first read.
        /// </summary>
        public void OnDestroy()
        {
            if (Material)
            {
                GameObject.Destroy(Material);
            }
        }

        public void Reset()
        {
			Speed = 1.0f;
			colorEnd = Color.white;
			colorStart = Color.white;
		}

		
        public void Start()
        {
			Renderer = GetComponent<MeshRenderer>();
			Invoke("StartAnimation", UnityEngine.Random.Range(0.0f, 5.0f));
			
			// Sets the target x and y scale as a percentage of the start; sizeIncrease 150 on a
			// scale of 2 gives 3, and z is unchanged.
			newScale = new Vector3(transform.localScale.x * sizeIncrease / 100, transform.localScale.y * sizeIncrease / 100, transform.localScale.z);
			originalScale = transform.localScale;
		}

		private void StartAnimation()
		{
			readyToPulse = true;
		}
		
        public void Update()
        {
            if (Renderer.isVisible && Material && readyToPulse)
            {
				if (!pulseBack)
				{
					// A Lerp only approaches its target and never lands on it, which is why the
					// direction test below uses a one-percent margin.
					transform.localScale = Vector3.Lerp(transform.localScale, newScale, Time.deltaTime * m_Speed);
					GetComponent<Renderer>().material.color = Color.Lerp(GetComponent<Renderer>().material.color, colorStart, Time.deltaTime * m_Speed);
				}	
				else if (pulseBack)
				{
					transform.localScale = Vector3.Lerp(transform.localScale, originalScale, Time.deltaTime * m_Speed);
					GetComponent<Renderer>().material.color = Color.Lerp(GetComponent<Renderer>().material.color, colorEnd, Time.deltaTime * m_Speed);
				}
				
				// Shrinking starts once x passes 99% of the target, and growing resumes once x
				// drops below 101% of the start; with start 2 and target 3, the switches happen at
				// 2.97 and 2.02.
				if (transform.localScale.x > newScale.x - newScale.x/100)
				{
					pulseBack = true;
				}
				else if (transform.localScale.x < originalScale.x + originalScale.x/100)
				{
					pulseBack = false;
				}
            }
        }

        public float Speed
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
    }
}
