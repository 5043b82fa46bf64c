/*
 * Stand-in for the DataEye analytics SDK: the calls the scripts make, fire-and-forget. Nothing is
 * recorded; the game reads nothing back.
 */
using System;

public static class DCAgent
{
	/// <summary>The device's id: this machine's name.</summary>
	public static string getUID()
	{
		return Environment.MachineName;
	}
}

public static class DCEvent
{
	public static void onEvent(string eventId) { }
}

public static class DCItem
{
	public static void buy(string itemId, string itemType, int itemCount, int virtualCurrency, string currencyType, string consumePoint) { }
	public static void get(string itemId, string itemType, int itemCount, string reason) { }
	public static void consume(string itemId, string itemType, int itemCount, string reason) { }
}

public static class DCCoin
{
	public static void gain(string reason, string coinType, int amount, int balance) { }
	public static void lost(string reason, string coinType, int amount, int balance) { }
}
