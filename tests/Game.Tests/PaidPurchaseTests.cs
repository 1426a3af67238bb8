/*
 * Buys the only product of a one-item list, injected into DisplayProducts' private static field by
 * reflection, with billing told to answer paid, and checks that the TBucks pref gets the 5000
 * named in the product title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PaidPurchaseTests
{
	[Fact]
	public void APaidPurchaseAddsTheProductsTBucks()
	{
		GameEngine.GameSettings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameSettings.txt"));
		typeof(DisplayProducts).GetField("AllProducts", BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(null, new List<PurchasableItem> { new PurchasableItem { Id = "tbucks.medium", localizedTitle = "5000 TBucks" } });
		Billing.AnswerPaidForTests(true);
		DisplayProducts.BuyButtonPressed(0);
		Assert.Equal(5000, PlayerPrefs.GetInt("TBucks"));
	}
}
