/*
 * Holds a car's price, purchase id, score multiplier and price label as inspector data, without
 * behaviour.
 */
using UnityEngine;

public class CarPurchaseInfo : MonoBehaviour {

	public int CarPrice;
	public string IAPId;
	public int ScoreMultiplier;
	public GameObject PriceTextModel;

}
