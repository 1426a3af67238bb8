using UnityEngine;

/// <summary>
/// The engine upgrade on the prefab "VehiclePrefabs/Engines/&lt;VehicleName&gt;&lt;N&gt;".
/// </summary>
public class SpareEngine : MonoBehaviour {

	public AnimationCurve torqueCurve;

}
