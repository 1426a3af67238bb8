/*
 * Orbits a camera around a target in physics steps: mouse X spins a yaw angle, mouse Y moves a
 * clamped height, and the scroll wheel changes distance. The camera eases toward the orbit point
 * and turns to look at the target, then exposes its own yaw as Heading and its signed offset from
 * the target's yaw as DeltaHeading.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
    public Transform target;
    public float distance;
    public float cameraSpeed = 3.0f;

    public float minHeight = -10f;
    public float maxHeight = 10f;

    public float zoomSpeed = 3f;
    public float transformSpeed = 4f;

    public bool enableOrbit = true;

    private float height;
    private float xAngle = 0f;
    
    private float heading = 0f;
    private float delta = 0f;

    public float DeltaHeading { 
        get { 
            return delta; 
        } 
    }

    public float Heading { 
        get { 
            return heading; 
        } 
    }
    
    void FixedUpdate() {
        if (enableOrbit) {
            xAngle += Input.GetAxis("Mouse X") * 2f;
            height = Mathf.Clamp(height - Input.GetAxis("Mouse Y"), this.minHeight, this.maxHeight);
        }
        // Zoom has no clamp and still applies when enableOrbit is false.
        distance = distance - Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
        Quaternion r = Quaternion.Euler(0f, xAngle, 0f);
        Vector3 p = (r * new Vector3(0, 0, -distance)) + target.position;
        transform.position = Vector3.Lerp(transform.position, p + Vector3.up * height, Time.smoothDeltaTime * transformSpeed);
        Quaternion r2 = Quaternion.LookRotation(target.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, r2, Time.smoothDeltaTime * transformSpeed * 2f);
        heading = this.transform.rotation.eulerAngles.y;
        delta = Mathf.DeltaAngle(target.eulerAngles.y, heading);
    }
}
