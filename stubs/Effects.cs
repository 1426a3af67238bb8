// Stand-ins for the splash screen's visual effect components (lightning bolt and spline mover):
// plain components, nothing is drawn.
using UnityEngine;

public class LightningBolt : MonoBehaviour { }

public class SplineController : MonoBehaviour
{
	public bool Running;
	public void StartSpline() { Running = true; }
}
