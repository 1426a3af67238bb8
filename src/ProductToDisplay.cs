/*
 * Copies a store product's id, title, description and price into public fields, and into whichever
 * SpriteText labels are assigned.
 */
using UnityEngine;

public class ProductToDisplay : MonoBehaviour {
 public SpriteText nameText; // the product title
 public SpriteText  descriptionText; // the product description
 public SpriteText  priceText; // the product price
 public string productIdentifier; // our product identifier
 public string name;
 public string description;
 public string price;
 public float Height = 1f;
	
 public void SetValues(PurchasableItem theProduct) {
  Debug.Log(theProduct.ToString());
  productIdentifier=theProduct.Id;
  // Unity treats an unassigned or destroyed component as false, so each label is optional and any
  // missing one is skipped.
  if(nameText) {
   nameText.Text = theProduct.localizedTitle;
  }
  name = theProduct.localizedTitle;
  if(descriptionText) {
   descriptionText.Text = theProduct.localizedDescription;
  }
  description = theProduct.description;
  if(priceText) {
   priceText.Text = theProduct.localizedPriceString;
  }
  Debug.Log("Price:"+theProduct.localizedPriceString);
  price = theProduct.localizedPriceString;
 }

}
