/*
 * Fires a new copy of the Star prefab at the object named Player after a random wait, then
 * schedules the next launch. Integer Random.Range excludes its maximum, so the wait is a whole
 * number of seconds from RandomTimeRangeMin up to RandomTimeRangeMax minus one.
 */
using UnityEngine;

public class ShootingStarController : MonoBehaviour
{
	public GameObject Star;
	private GameObject Player;

	public int RandomTimeRangeMin;
	public int RandomTimeRangeMax;

	// Use this for initialization
	void Start ()
	{
		Player = GameObject.Find ("Player");
		CallInvoke ();
	}

	void CallInvoke()
	{
		int waitTime = Random.Range (RandomTimeRangeMin, RandomTimeRangeMax);
		Invoke ("Fire", waitTime);
	}

	void Fire ()
	{
		GameObject spawnedStar = Instantiate (Star);
		spawnedStar.GetComponent <ShootingStarBehaviour> ().FireStar (Player.transform.position);
		CallInvoke ();
	}	
}
