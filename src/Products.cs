using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// The upgrade shop of the menu's upgrade screen. Each item (Engine, Transmission, Suspension,
/// Front/Rear Spring, Front/Rear Damper, Front/Rear Wheel Radius) has three products, priced and
/// valued in the settings block "Upgrades". A product is paid once; what is bought and which one
/// is fitted are kept in PlayerPrefs for each vehicle.
/// </summary>
public static class Products {

	public static string CurrentProductMenuItem;
	public static GameObject CurrentProductMenu;

	static string Key (string Item) {
		return "Upgrade" + Vehicles.CurrentVehicle.VehicleName + Item;
	}

	static int Price (string Item, int Product) {
		return int.Parse(GameEngine.GetSettingField("Upgrades", Item, "Price" + Product));
	}

	static string Value (string Item, int Product) {
		return GameEngine.GetSettingField("Upgrades", Item, "Value" + Product);
	}

	static bool Owned (string Item, int Product) {
		return PlayerPrefs.GetInt(Key(Item) + Product) == 1;
	}

	// 0 when none of the item's products is fitted.
	static int Fitted (string Item) {
		return PlayerPrefs.GetInt(Key(Item));
	}

	public static void SetCurrentProducts () {
		for(int Product = 1; Product <= 3; Product++){
			SetValue(Product, CurrentProductMenuItem + " " + Value(CurrentProductMenuItem, Product), "Description");
		}
		ShowPrices();
	}

	static void ShowPrices () {
		for(int Product = 1; Product <= 3; Product++){
			string PriceText = Price(CurrentProductMenuItem, Product).ToString();
			if(Owned(CurrentProductMenuItem, Product)){
				PriceText = Fitted(CurrentProductMenuItem) == Product ? "Fitted" : "Owned";
			}
			SetValue(Product, PriceText, "Price");
		}
	}

	// Field "Description" or "Price" of product 1 to 3 on the current panel.
	public static void SetValue (int Item, string Value, string Field) {
		CurrentProductMenu.transform.Find("Product" + Item + "/" + Field + "Text").GetComponent<SpriteText>().Text = Value;
	}

	public static void SelectItem (int Product) {
		string Item = CurrentProductMenuItem;
		if(!Owned(Item, Product)){
			if(!Coins.Purchase(Price(Item, Product))){
				GameEngine.PlaySound("CarAlarm");
				Coins.ShakeCoins();
				Menu.ShowGetMoreButton();
				return;
			}
			PlayerPrefs.SetInt(Key(Item) + Product, 1);
		}
		PlayerPrefs.SetInt(Key(Item), Product);
		Fit(Item, Product);
		Menu.RefreshSpecs();
		ShowPrices();
	}

	// Fits every upgrade chosen for the current vehicle to the car just placed in the scene.
	public static void FitUpgrades () {
		foreach(string Row in Regex.Split(GameEngine.GetSettingBlock("Upgrades"), "\n")){
			string Item = Regex.Split(Row, ",")[0];
			if(Fitted(Item) > 0){
				Fit(Item, Fitted(Item));
			}
		}
	}

	static void Fit (string Item, int Product) {
		string TheValue = Value(Item, Product);
		VehicleChassis Chassis = Vehicles.CurrentVehicleChassis;
		switch(Item){
			case "Engine":
				Vehicles.CurrentVehicleEngine.torqueCurve = Spare("Engines/", TheValue).GetComponent<SpareEngine>().torqueCurve;
				break;
			case "Transmission":
				Vehicles.CurrentVehicleEngine.gearRatios = Spare("GearBoxes/", TheValue).GetComponent<SpareGearbox>().gearRatios;
				break;
			case "Suspension":
				Chassis.frontSuspensionDistance = float.Parse(TheValue);
				Chassis.rearSuspensionDistance = float.Parse(TheValue);
				break;
			case "Front Spring": Chassis.frontSpring = float.Parse(TheValue); break;
			case "Rear Spring": Chassis.rearSpring = float.Parse(TheValue); break;
			case "Front Damper": Chassis.frontDamper = float.Parse(TheValue); break;
			case "Rear Damper": Chassis.rearDamper = float.Parse(TheValue); break;
			case "Front Wheel Radius": Chassis.frontWheelRadius = float.Parse(TheValue); break;
			case "Rear Wheel Radius": Chassis.rearWheelRadius = float.Parse(TheValue); break;
		}
	}

	static GameObject Spare (string Folder, string Number) {
		return Resources.Load("VehiclePrefabs/" + Folder + Vehicles.CurrentVehicle.VehicleName + Number) as GameObject;
	}

}
