/*
 * Plays a crash sound on trigger contact, with pitch set by the current vehicle's speed divided by
 * 10.
 */
using UnityEngine;

public class CrashCollider : MonoBehaviour {


void OnTriggerEnter(Collider other)
{
	if (other.tag != "NoCrash" && other.name != "Coin")
	{
		GameEngine.PlaySoundPitch("crashcollision",Vehicles.CurrentVehicleGO.rigidbody.velocity.magnitude/10);											
	}	
}



}
