/*
 * Moves three pupils toward the player and makes the eyes blink at random intervals. Start records
 * each pupil's world position once. Update offsets each pupil from that position. StartBlinking
 * launches a coroutine that restarts itself after each blink.
 */
using UnityEngine;
using System.Collections;
using IxneTro;

public class AlienEyesTracking : MonoBehaviour 
{
	GameObject Player;
	public MeshAnimationAsset Blink;

	float MaxVertWiggle = 4.1f;
	float MaxHorzWiggle = 3.7f;
	
	float NewPositionX;
	float NewPositionY;

	[Range(1, 50)]
	public float Speed; // How slow or fast the eyes 'track' the player.

	Vector3[] InitialWorldPosition;
	GameObject[] Pupils;
	// Called just before the first Update. Uses Find to get references.
	void Start()
	{
		Player = GameObject.Find("Player");
		Pupils = new GameObject[3];
		InitialWorldPosition = new Vector3[3];
		
		for(int count = 0; count < Pupils.Length; count++)
		{	
			// The pupil is the second child of each of AlienEye0 to AlienEye2.
			Pupils[count] = transform.FindChild("AlienEye" + count).GetChild(1).gameObject;
			InitialWorldPosition[count]= Pupils[count].transform.position;
		}
	}

	public void StartBlinking()
	{
		// Integer Range gives a wait of 2, 3 or 4 seconds.
		StartCoroutine(BlinkAll(Random.Range(2,5)));
	}

	// Handles the eye tracking behavior.
	void Update()
	{
		TrackPlayer();
	}
	
	private void TrackPlayer()	// This handles the eyeball track affect.
	{
		for(int count = 0; count < Pupils.Length; count++)
		{
			// The offset is the world gap times 100, divided by Speed: a player 0.5 units to the
			// right with Speed 20 gives 2.5, while 1 unit gives 5, which is clamped to 3.7.
			NewPositionX = ((Player.transform.position.x * 100 )- (InitialWorldPosition[count].x * 100)) / Speed;
			NewPositionY = ((Player.transform.position.y * 100)- (InitialWorldPosition[count].y * 100)) / Speed;
			// The formula is an approximation that keeps each eye tracking separately.

			if(NewPositionX > MaxHorzWiggle)
			{
				NewPositionX = MaxHorzWiggle;
			}
			if(NewPositionX < -MaxHorzWiggle)
			{
				NewPositionX = -MaxHorzWiggle;
			}
			if(NewPositionY > MaxVertWiggle)
			{
				NewPositionY = MaxVertWiggle;
			}
			if(NewPositionY < -MaxVertWiggle)
			{
				NewPositionY = -MaxVertWiggle;
			}
			// Set as a local position with a small fixed z offset.
			Pupils[count].transform.localPosition = new Vector3(NewPositionX, NewPositionY, -0.0005f);
			// Initial positions are captured once, which is fine since the eyes don't move relative to the alien,
			// so the eyes remain within constant boundaries.
		}
	}
	
	IEnumerator BlinkAll(float WaitTime)
	{	
		yield return new WaitForSeconds(WaitTime);
		// Range(0,4) yields 0 to 3. Three times in four, all eyes close together for 0.1 seconds.
		// Otherwise they close and reopen one after another in 0.05-second steps.
		if(Random.Range(0,4) != 3)
		{
			for(int count = 0; count < Pupils.Length; count++)
			{
				// Hides both the eye's own renderer and its pupil.
				transform.FindChild("AlienEye" + count).GetComponent<MeshRenderer>().enabled = false;
				Pupils[count].GetComponent<MeshRenderer>().enabled = false;
			}
			yield return new WaitForSeconds(0.1f);
			for(int count = 0; count < Pupils.Length; count++)
			{
				transform.FindChild("AlienEye" + count).GetComponent<MeshRenderer>().enabled = true;
				Pupils[count].GetComponent<MeshRenderer>().enabled = true;
			}
		}
		else
		{
			for(int count = 0; count < Pupils.Length; count++)
			{
				transform.FindChild("AlienEye" + count).GetComponent<MeshRenderer>().enabled = false;
				Pupils[count].GetComponent<MeshRenderer>().enabled = false;
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.05f);
			for(int count = 0; count < Pupils.Length; count++)
			{
				transform.FindChild("AlienEye" + count).GetComponent<MeshRenderer>().enabled = true;
				Pupils[count].GetComponent<MeshRenderer>().enabled = true;
				yield return new WaitForSeconds(0.05f);
			}
		}
		// A fresh coroutine schedules the next blink, so the loop continues until the object is
		// disabled or its coroutines are stopped.
		StartCoroutine(BlinkAll(Random.Range(2,5)));
	}
}
