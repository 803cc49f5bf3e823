/*
 * Animates a mesh of four-vertex sparkle quads by rewriting vertex colors. Start builds one
 * Sparkle per quad, and LateUpdate moves each one through the On, Disappear, Off and Appear
 * states. While a trigger contact is active, a sparkle whose center overlaps a collider on layer 0
 * fades out, flickering through palette colors. It returns after a delay once clear. Trigger enter
 * and exit also fade an AudioSource in or out.
 */
using System.Collections.Generic;

using UnityEngine;

namespace App.Game.Actions.Concrete.SparkleCloud
{
	public class SparkleCloudController : MonoBehaviour
	{
		public Color[] m_Colors;
		
		private bool m_IsColliding;
		
		private Mesh m_Mesh;
		
		private List<Sparkle> m_Sparkles;
		
		private Transform m_Transform;
		
		public float m_TwinkleRatio;
		
		private void Awake()
		{
			// On slow devices the component starts disabled, so Start and LateUpdate do not run
			// and nothing animates.
			this.enabled = !Game.IsSlowDevice;
		}
		
		private void Reset()
		{
			// Editor defaults: a three-color palette, with 10% of sparkles twinkling.
			this.m_Colors = new Color[]
			{
				new Color32(/* yellow */ 255, 193, 14, 255),
				new Color32(/*   teal */   0, 165, 155, 255),
				new Color32(/*   pink */ 229, 125, 177, 255)
			};
			
			this.m_TwinkleRatio = 0.1f;
		}
		
		private void Start()
		{
			this.m_Sparkles = new List<Sparkle>();
			
			// MeshFilter.mesh gives this renderer its own mesh instance, so color writes stay off
			// the shared asset.
			this.m_Mesh = GetComponent<MeshFilter>().mesh;
			this.m_Transform = GetComponent<Transform>();
			
			// Four vertices per sparkle; a remainder is ignored, so 10 vertices give 2 sparkles.
			for (int i = 0; i < (this.m_Mesh.vertexCount / 4); ++i)
			{
				Sparkle sparkle = new Sparkle();
				sparkle.Center = GetSparkleCenter(this.m_Mesh, i);
				sparkle.Color = GetSparkleColor(this.m_Mesh, i);
				
				sparkle.ColorOn = new Color(sparkle.Color.r, sparkle.Color.g, sparkle.Color.b, sparkle.Color.a);
				sparkle.ColorOff = new Color(sparkle.Color.r, sparkle.Color.g, sparkle.Color.b, 0f);
				
				sparkle.State = SparkleState.On;
				sparkle.TwinkleOffset = Random.Range(0f, 1f);
				
				this.m_Sparkles.Add(sparkle);
			}
		}
		
		private void LateUpdate()
		{
			// Mesh.colors returns a copy, so it is written back only when some sparkle changed.
			Color[] colors = this.m_Mesh.colors;
			
			bool updateColors = false;
			
			for (int i = 0; i < this.m_Sparkles.Count; ++i)
			{
				Sparkle sparkle = this.m_Sparkles[i];
				
				if (sparkle.State == SparkleState.On)
				{
					if (this.m_IsColliding && CheckSparkle(sparkle))
					{
						sparkle.State = SparkleState.Disappear;
					}
					else
					if (i < (int) (this.m_TwinkleRatio * this.m_Sparkles.Count))
					{
						// twinkle
						Color color = Color.Lerp(sparkle.ColorOn, Color.clear, Mathf.Abs(Mathf.Sin(Time.time + sparkle.TwinkleOffset)));
						
						for (int j = 0; j < 4; ++j)
						{
							colors[i * 4 + j] = color;
						}
						
						updateColors = true;
					}
				}
				else
				if (sparkle.State == SparkleState.Disappear)
				{
					// While fading, each frame swaps in a random palette color at the current
					// alpha and moves it 20% toward transparent. From alpha 1, dropping below 0.01
					// takes about 21 frames; the sparkle then snaps off for 2 seconds.
					if (Mathf.Abs(sparkle.Color.a - sparkle.ColorOff.a) > 0.01f)
					{
						sparkle.Color = GetRandomColor(sparkle.Color.a);
						sparkle.ColorOff = new Color(sparkle.Color.r, sparkle.Color.g, sparkle.Color.b, 0f);
						
						sparkle.Color = Color.Lerp(sparkle.Color, sparkle.ColorOff, 0.2f);
					}
					else
					{
						sparkle.Color = sparkle.ColorOff;
						sparkle.Delay = 2f;
						
						sparkle.State = SparkleState.Off;
					}
					
					for (int j = 0; j < 4; ++j)
					{
						colors[i * 4 + j] = sparkle.Color;
					}
					
					updateColors = true;
				}
				else
				if (sparkle.State == SparkleState.Off)
				{
					if (sparkle.Delay > 0f)
					{
						// Once the delay reaches 0, the sparkle reappears only if the trigger is
						// inactive or nothing overlaps its center.
						sparkle.Delay = Mathf.Clamp(sparkle.Delay - Time.deltaTime, 0f, 10f);
					}
					else
					if (!this.m_IsColliding || !CheckSparkle(sparkle))
					{
						sparkle.State = SparkleState.Appear;
					}
				}
				else
				if (sparkle.State == SparkleState.Appear)
				{
					if (this.m_IsColliding && CheckSparkle(sparkle))
					{
						sparkle.State = SparkleState.Disappear;
					}
					else
					if (Mathf.Abs(sparkle.Color.a - sparkle.ColorOn.a) > 0.01f)
					{
						// Each frame moves 10% toward ColorOn, so both the palette hue and the
						// alpha return to the original.
						sparkle.Color = Color.Lerp(sparkle.Color, sparkle.ColorOn, 0.1f);
					}
					else
					{
						sparkle.Color = sparkle.ColorOn;
						sparkle.State = SparkleState.On;
					}
					
					for (int j = 0; j < 4; ++j)
					{
						colors[i * 4 + j] = sparkle.Color;
					}
					
					updateColors = true;
				}
			}
			
			if (updateColors)
			{
				this.m_Mesh.colors = colors;
			}
		}
		
		private void OnTriggerEnter()
		{
			m_IsColliding = true;
			
			// Stopping the running fade by name first keeps two fades from fighting over the
			// volume. Entering fades toward 0.35.
			StopCoroutine("FadeAudio");
			StartCoroutine("FadeAudio", 0.35f);
		}
		
		private void OnTriggerExit()
		{
			m_IsColliding = false;
			
			StopCoroutine("FadeAudio");
			StartCoroutine("FadeAudio", 0f);
		}
		
		private bool CheckSparkle(Sparkle sparkle)
		{
			// Tests a 0.15-unit sphere at the sparkle's world-space center against layer 0 only
			// (mask 1).
			return Physics.CheckSphere(m_Transform.TransformPoint(sparkle.Center), 0.15f, 1);
		}
		
		private System.Collections.IEnumerator FadeAudio(float volume)
		{
			// Playback starts only for an audible target. Volume then closes 4% of the gap each
			// frame until within 0.01, and the source stops if the target is near zero.
			if (Mathf.Abs(volume) > 0.01f && !GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Play();
			}
			
			while (Mathf.Abs(volume - GetComponent<AudioSource>().volume) > 0.01f)
			{
				GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, volume, 0.04f);
				
				yield return null;
			}
			
			if (Mathf.Abs(volume) < 0.01f)
			{
				GetComponent<AudioSource>().Stop();
			}
		}
		
		private Vector3 GetSparkleCenter(Mesh mesh, int sparkleIndex)
		{
			int firstVertex = (sparkleIndex * 4) + 0;
			int secondVertex = (sparkleIndex * 4) + 1;
			
			Vector3 firstPosition = mesh.vertices[firstVertex];
			Vector3 secondPosition = mesh.vertices[secondVertex];
			
			// Half the x gap between vertices 0 and 1 is added to both x and y of vertex 0. For
			// example, vertices at (0,0) and (0.2,0) give a center of (0.1,0.1).
			float offset = (secondPosition.x - firstPosition.x) * 0.5f;
			
			return new Vector3(firstPosition.x + offset, firstPosition.y + offset, firstPosition.z);
		}
		
		private Color GetSparkleColor(Mesh mesh, int sparkleIndex)
		{
			// The first vertex's color stands for the whole quad.
			return mesh.colors[sparkleIndex * 4];
		}
		
		private Color GetRandomColor(float alpha)
		{
			Color color = this.m_Colors[Random.Range(0, this.m_Colors.Length)];
			
			color.a = alpha;
			
			return color;
		}
	}
}
