// Stand-in for the PartyTrack attribution SDK (Partytrack), which src/DalneRio/SWPartyTrackWrapper finds by name
// and calls by reflection. Only those members. Plain: it keeps the app it was started with and records payments.
// EngineLoop.Reset() clears it.
using System.Collections.Generic;
using UnityEngine;

public static class Partytrack
{
	public class TestPayment
	{
		public string itemName;
		public int itemNum;
		public string currency;
		public double price;
	}

	// Stand-in only: what the game sent, for tests to read.
	public static int TestAppId { get; private set; }
	public static string TestAppKey { get; private set; }
	public static bool TestDebugInfoOpened { get; private set; }
	public static readonly List<TestPayment> TestPayments = new List<TestPayment>();

	static Partytrack()
	{
		EngineLoop.OnReset += () => { TestAppId = 0; TestAppKey = null; TestDebugInfoOpened = false; TestPayments.Clear(); };
	}

	public static void start(int appId, string appKey)
	{
		TestAppId = appId;
		TestAppKey = appKey;
		Debug.Log("Partytrack start: " + appId);
	}

	public static void openDebugInfo() { TestDebugInfoOpened = true; }

	public static void sendPayment(string itemName, int itemNum, string currency, double price)
	{
		TestPayments.Add(new TestPayment { itemName = itemName, itemNum = itemNum, currency = currency, price = price });
		Debug.Log("Partytrack sendPayment: " + itemName + " " + price + " " + currency);
	}
}
