using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The TBucks store (Menu's StorekitScript). ShowProducts hides the menu and shows one button per
/// product of the settings block "Store Products", then a button that closes the store.
/// </summary>
public class DisplayProducts : MonoBehaviour {

	public GameObject ProductButtonPrefab;
	public GameObject CloseButtonPrefab;
	// The product buttons in order, the close button last.
	public static List<GameObject> AllButtons = new List<GameObject>();
	private static List<PurchasableItem> AllProducts = new List<PurchasableItem>();

	void ShowProducts () {
		Menu.ModeBeforeStore = Menu.MenuMode;
		Menu.Hide();
		RemoveButtons();
		foreach(string Row in Regex.Split(GameEngine.GetSettingBlock("Store Products"), "\n")){
			PurchasableItem Product = new PurchasableItem();
			Product.Id = Regex.Split(Row, ",")[0];
			Product.localizedTitle = GameEngine.GetSettingField("Store Products", Product.Id, "Title");
			Product.localizedDescription = GameEngine.GetSettingField("Store Products", Product.Id, "Description");
			Product.description = Product.localizedDescription;
			Product.localizedPriceString = GameEngine.GetSettingField("Store Products", Product.Id, "Price");
			AllProducts.Add(Product);
			AddButton(ProductButtonPrefab).GetComponent<ProductToDisplay>().SetValues(Product);
		}
		AddButton(CloseButtonPrefab);
	}

	GameObject AddButton (GameObject Prefab) {
		GameObject Button = Instantiate(Prefab) as GameObject;
		Button.transform.parent = transform;
		Button.transform.localPosition = new Vector3(0, -AllButtons.Count * ProductButtonPrefab.GetComponent<ProductToDisplay>().Height, 0);
		AllButtons.Add(Button);
		return Button;
	}

	void CloseButtonPressed () {
		RemoveButtons();
		Menu.Show();
	}

	void RemoveButtons () {
		foreach(GameObject Button in AllButtons){
			Destroy(Button);
		}
		AllButtons.Clear();
		AllProducts.Clear();
	}

	// TBucks are added only when the store answers that the product was paid.
	public static void BuyButtonPressed (int Index) {
		PurchasableItem Product = AllProducts[Index];
		if(Billing.Purchase(Product)){
			Coins.AddCoins(int.Parse(GameEngine.GetSettingField("Store Products", Product.Id, "TBucks")));
			GameEngine.DisplayClientMessage("Thank you!", Product.localizedTitle + " added.", true);
		} else {
			GameEngine.DisplayClientMessage("Store", "The purchase was not completed.", true);
		}
	}

}
