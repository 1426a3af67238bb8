using UnityEngine;

public class LockRotation : MonoBehaviour {

	public float Angle = 170f;
   	
	// Update is called once per frame
	void Update () 
	{
	    
	
		Vector3 LocalEulerAngles;
		//Lock the euler angles
		LocalEulerAngles = transform.eulerAngles;
		// Each frame the world yaw is forced to Angle, in degrees, while the x and z rotation stay
		// free.
		LocalEulerAngles.y = Angle;
		
		transform.eulerAngles = LocalEulerAngles;
	}
}
