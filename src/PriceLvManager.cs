/*
 * Scene singleton that holds the price-level table and resolves a level to its price.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class PriceLvManager : MonoBehaviour {
	private static PriceLvManager _instance;
	List<PriceLevelClass> _priceLevelList;

	/// <summary>
	/// Assigned in Awake, so it is null before this component wakes.
	/// </summary>
	public static PriceLvManager Instance {
		get {
			return _instance;
		}
	}

	void  Awake()
	{
		_instance = this;
	}

	public List<PriceLevelClass> PriceLevelList {
		get {
			if (_priceLevelList == null) {
				_priceLevelList = new List<PriceLevelClass> ();
			}
			return _priceLevelList;
		}
	}

	/// <summary>
	/// Linear search that returns the first entry with a matching level; an unknown level, or an
	/// empty list, gives 0.
	/// </summary>
	public float getPrice(int priceLv){
		for (int i = 0; i < PriceLevelList.Count; i++) {
			if (priceLv == PriceLevelList [i].PriceLevel) {
				return PriceLevelList [i].Price;
			}
		}
		return 0f;
	}
}
