using UnityEngine;

/// <summary>
/// One row of the settings table "Vehicles". A vehicle is Active when it is free or was bought.
/// </summary>
public class Vehicle {

	public string VehicleName;
	public int Price;
	public float LeanValue;

	public bool Active {
		get { return Price == 0 || PlayerPrefs.GetInt("Vehicle" + VehicleName + "Bought") == 1; }
	}

}
