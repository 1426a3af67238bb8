using UnityEngine;

/// <summary>
/// The level camera: once told to follow, it moves smoothly after the target, behind and above
/// it, and looks at it.
/// </summary>
public class SmoothFollow : MonoBehaviour {

	public static Rigidbody Car;
	public static Transform target;
	public static bool ShouldFollow;
	public float distance = 10f;
	public float height = 2f;
	public float damping = 3f;

	void Awake () {
		ShouldFollow = false;
	}

	void LateUpdate () {
		if(!ShouldFollow || !target){
			return;
		}
		Vector3 WantedPosition = target.position + new Vector3(0, height, -distance);
		transform.position = Vector3.Lerp(transform.position, WantedPosition, Time.deltaTime * damping);
		transform.LookAt(target);
	}

}
