/*
 * Removes the object this script sits on once DestroyTime seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {

	public float DestroyTime = 1f;
		
	void Start () {
	
		StartCoroutine(DestroyAfterSomeTime());

	}
	
	IEnumerator DestroyAfterSomeTime()
	{

		yield return new WaitForSeconds(DestroyTime);
		
		Destroy(gameObject);
		
	}

}
