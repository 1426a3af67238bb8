using UnityEngine;
using System.Collections;

/// <summary>
/// The TBucks wallet, kept in PlayerPrefs. On a counter (CounterText set) it shows the balance;
/// on a coin in a level (tagged "Coin") it is collected when the car touches it.
/// </summary>
public class Coins : MonoBehaviour {

	public SpriteText CounterText;
	private bool Collected;

	public static int Balance {
		get { return PlayerPrefs.GetInt("TBucks"); }
	}

	public static void AddCoins (int Amount) {
		PlayerPrefs.SetInt("TBucks", Balance + Amount);
	}

	// Takes the price only when the balance covers it.
	public static bool Purchase (int Price) {
		if(Price > Balance){
			return false;
		}
		PlayerPrefs.SetInt("TBucks", Balance - Price);
		return true;
	}

	public static void ShakeCoins () {
		foreach(Coins Counter in FindObjectsOfType(typeof(Coins)) as Coins[]){
			if(Counter.CounterText){
				Counter.StartCoroutine(Counter.Shake());
			}
		}
	}

	IEnumerator Shake () {
		Vector3 StartPosition = transform.localPosition;
		for(int i = 0; i < 6; i++){
			Vector3 Temp = StartPosition;
			Temp.x += (i % 2 == 0) ? 0.1f : -0.1f;
			transform.localPosition = Temp;
			yield return new WaitForSeconds(0.05f);
		}
		transform.localPosition = StartPosition;
	}

	void Update () {
		if(CounterText){
			CounterText.Text = Balance.ToString();
		}
	}

	void OnTriggerEnter (Collider other) {
		if(Collected || gameObject.tag != "Coin" || Vehicles.CurrentVehicleGO == null || other.transform.root.gameObject != Vehicles.CurrentVehicleGO){
			return;
		}
		Collected = true;
		AddCoins(1);
		Levels.CurrentLevel.Coins++;
		Destroy(gameObject);
	}

}
