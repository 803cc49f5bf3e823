/*
 * Launches one shooting star near the player. FireStar picks a random target around the player and
 * a random start point around that target, aims the star at the target and pushes it forward with
 * StarForce. It also switches on the particle trails and grows the star sprite in. After LifeSpan
 * seconds, FadeOut shrinks the star, stops trail emission and destroys the object three seconds
 * later.
 */
using UnityEngine;
using System.Collections;
public class ShootingStarBehaviour : MonoBehaviour 
{
	public Transform Star, Aim;
	public GameObject[] ParticleTrail;
	private float posX;
	private float posY;
    public float StarForce, LifeSpan;

    public void FireStar(Vector3 PlayerPosition)
	{
		posX = Random.Range (-8f, 8f);
		posY = Random.Range (-8f, 8f);
		PlayerPosition = new Vector3 (PlayerPosition.x + posX, PlayerPosition.y + posY, transform.position.z);
		posX = Random.Range (-10f, 10f);
		posY = Random.Range (-10f, 10f);
		// The target lies up to 8 units from the player on each axis, and the start point lies up
		// to 10 units from the target.
		Vector3 randPos = new Vector3 (PlayerPosition.x + posX, PlayerPosition.y + posY, transform.position.z);
		transform.position = randPos;
		// Atan2 gives the heading from start to target in radians. Converted to degrees for z, it
		// points local x at the target, which AddRelativeForce then pushes along.
		float AngleRad = Mathf.Atan2 (PlayerPosition.y - transform.position.y, PlayerPosition.x - transform.position.x);
		float Angle = AngleRad * 180f / Mathf.PI;
		transform.eulerAngles = new Vector3 (0,0,Angle);
		GetComponent <Rigidbody> ().AddRelativeForce (new Vector3 (StarForce, 0,0));

		foreach(GameObject trail in ParticleTrail)
		{
			trail.SetActive (true);
		}

		StartCoroutine (ScaleStar (false));
		Invoke ("FadeOut", LifeSpan);	
	}
	void FadeOut()
	{
		StartCoroutine (ScaleStar (true));
		Destroy (gameObject, 3);
	}
	IEnumerator ScaleStar(bool ScaleDown)
	{
		float MaxScale = 0.005f;
		float MinScale = 0;
		float Increment = 0.0002f;
		float waitTime = 0.005f;

		if (!ScaleDown)
		{
			Star.localScale = new Vector3 (MinScale, MinScale, 1f);

			// Grows by 0.0002 a step up to 0.005, roughly 25 steps, with a wait of at least 0.005
			// seconds between steps.
			while (Star.localScale.x < MaxScale) 
			{
				Star.localScale = new Vector3 (Star.localScale.x + Increment, Star.localScale.y + Increment, 1f);
				yield return new WaitForSeconds (waitTime);
			}
		}
		else if (ScaleDown)
		{
			while (Star.localScale.x > MinScale)
			{
				Star.localScale = new Vector3 (Star.localScale.x - Increment, Star.localScale.y - Increment, 1f);
				yield return new WaitForSeconds (waitTime);
			}

			foreach (GameObject trail in ParticleTrail)
			{
				trail.GetComponent<ParticleSystem> ().enableEmission = false;
			}
		}
	}


	void FixedUpdate()
	{
		// Scaling by mass makes this extra acceleration half of Physics.gravity, whatever the
		// star's mass.
		GetComponent <Rigidbody> ().AddForce (Physics.gravity / 2 * GetComponent <Rigidbody>().mass);
	}
}
