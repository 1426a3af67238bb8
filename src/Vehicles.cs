using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The vehicle list from the settings blocks "Vehicles Fields" / "Vehicles", the chosen vehicle
/// (kept in PlayerPrefs) and the car standing in the scene.
/// </summary>
public static class Vehicles {

	private static List<Vehicle> vehicleList;
	public static Transform VehicleTransform;
	public static GameObject CurrentVehicleGO;
	public static VehicleEngine CurrentVehicleEngine;
	public static VehicleChassis CurrentVehicleChassis;

	public static List<Vehicle> VehicleList {
		get {
			if(vehicleList == null){
				vehicleList = new List<Vehicle>();
				foreach(string Row in Regex.Split(GameEngine.GetSettingBlock("Vehicles"), "\n")){
					Vehicle TheVehicle = new Vehicle();
					TheVehicle.VehicleName = Regex.Split(Row, ",")[0];
					TheVehicle.Price = int.Parse(GameEngine.GetSettingField("Vehicles", TheVehicle.VehicleName, "Price"));
					TheVehicle.LeanValue = float.Parse(GameEngine.GetSettingField("Vehicles", TheVehicle.VehicleName, "LeanValue"));
					vehicleList.Add(TheVehicle);
				}
			}
			return vehicleList;
		}
	}

	public static Vehicle CurrentVehicle {
		get { return VehicleList[Mathf.Clamp(PlayerPrefs.GetInt("CurrentVehicle"), 0, VehicleList.Count - 1)]; }
	}

	// Replaces the car in the scene with the current vehicle's prefab at VehicleTransform, with the
	// upgrades bought for it.
	public static void InstantiateVehicle () {
		if(CurrentVehicleGO){
			Object.Destroy(CurrentVehicleGO);
		}
		CurrentVehicleGO = Object.Instantiate(Resources.Load("VehiclePrefabs/" + CurrentVehicle.VehicleName), VehicleTransform.position, VehicleTransform.rotation) as GameObject;
		CurrentVehicleEngine = CurrentVehicleGO.GetComponent<VehicleEngine>();
		CurrentVehicleChassis = CurrentVehicleGO.GetComponent<VehicleChassis>();
		Products.FitUpgrades();
	}

	public static void GetNextVehicle (Transform LaunchPos) {
		ChangeVehicle(1, LaunchPos);
	}

	public static void GetPreviousVehicle (Transform LaunchPos) {
		ChangeVehicle(-1, LaunchPos);
	}

	// Steps through the list, wrapping at either end.
	static void ChangeVehicle (int Step, Transform LaunchPos) {
		int Index = VehicleList.IndexOf(CurrentVehicle) + Step;
		PlayerPrefs.SetInt("CurrentVehicle", (Index + VehicleList.Count) % VehicleList.Count);
		VehicleTransform = LaunchPos;
		InstantiateVehicle();
	}

	public static void ActivateVehicle () {
		PlayerPrefs.SetInt("Vehicle" + CurrentVehicle.VehicleName + "Bought", 1);
	}

}
