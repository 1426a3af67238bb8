/*
 * Each frame the camera turns to face the car, eases its roll toward zero, and eases toward a
 * point a fixed height above the car.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public float Height=5;
	public float smooth=5;
	public Rigidbody Car;
	
	// Update is called once per frame
	void Update () {
		
		transform.LookAt (Car.transform);
		Vector3 t =transform.eulerAngles;
        t.z = 0;
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, t, Time.deltaTime * smooth);
        float CarSpeed=Car.velocity.magnitude;

		Vector3 tempPosition=transform.localPosition;
		// Speed pushes the camera out along x: at 10 units a second the target x is 5 + 10/2 = 10.
		tempPosition.x=5 + (CarSpeed/2);
        tempPosition.z = Car.transform.position.z;
        tempPosition.y = Car.transform.position.y + Height;
        transform.position = Vector3.Lerp(transform.position, tempPosition, Time.deltaTime * smooth);

	}

}
