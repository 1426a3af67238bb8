// Stand-in for the in-app billing plug-in behind the TBucks store: every purchase answers unpaid.
// Only a test's own call to AnswerPaidForTests may make it answer paid: it is internal, seen by the
// test assembly alone.
using UnityEngine;

public class PurchasableItem
{
	public string Id, localizedTitle, localizedDescription, description, localizedPriceString;
	public override string ToString() { return "PurchasableItem " + Id + ": " + localizedTitle; }
}

public static class Billing
{
	static bool answerPaid;

	public static bool Purchase(PurchasableItem item)
	{
		Debug.Log("Billing: " + item.Id + (answerPaid ? " paid" : " not paid"));
		return answerPaid;
	}

	internal static void AnswerPaidForTests(bool paid) { answerPaid = paid; }
}
