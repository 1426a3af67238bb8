using UnityEngine;

/// <summary>
/// The transmission upgrade on the prefab "VehiclePrefabs/GearBoxes/&lt;VehicleName&gt;&lt;N&gt;".
/// </summary>
public class SpareGearbox : MonoBehaviour {

	public AnimationCurve gearRatios;

}
