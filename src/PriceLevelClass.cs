/*
 * Immutable pair linking a price level number to its price, looked up by PriceLvManager.
 */
using UnityEngine;


public class PriceLevelClass{
	int priceLevel;
	float price;
	public PriceLevelClass(int level,float price){
		this.priceLevel = level;
		this.price = price;
	}

	public int PriceLevel {
		get {
			return this.priceLevel;
		}
	}

	public float Price {
		get {
			return this.price;
		}
	}
}
