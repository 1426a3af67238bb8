/*
 * Spins this object continuously about the axis chosen by Direction, at RotationSpeed degrees per
 * second.
 */
using UnityEngine;

public class RotateWorld : MonoBehaviour
{
	private Vector3 RotateDirection;
	public float RotationSpeed = 30.0f;
	public string Direction = "up";
	
	void Start()
	{
		// A Direction matching none of these leaves RotateDirection at zero, so nothing rotates.
		if(Direction == "up")
		{
			RotateDirection = -Vector3.up;
		}
		if(Direction == "down")
		{
			RotateDirection = Vector3.up;
		}
		if(Direction == "left")
		{
			RotateDirection = -Vector3.left;
		}
		if(Direction == "right")
		{
			RotateDirection = -Vector3.right;
		}
	}

	void Update()
	{
		transform.Rotate(RotateDirection * RotationSpeed * Time.deltaTime);
	}
}
