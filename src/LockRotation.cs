using UnityEngine;

public class LockRotation : MonoBehaviour {

	public float Angle = 170f;
   	
	// Update is called once per frame
	void Update () 
	{
	    
	
		Vector3 EulerAngles;
		//Lock the euler angles
		EulerAngles = transform.eulerAngles;
		// Each frame the world yaw is forced to Angle, in degrees, while the x and z rotation stay
		// free.
		EulerAngles.y = Angle;
		
		transform.eulerAngles = EulerAngles;
	}
}
