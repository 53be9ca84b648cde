// Stand-in for the F.O.X (Force Operation X) analytics SDK's FoxPlugin: sends nothing.
public static class FoxPlugin
{
	public static void sendStartSession()
	{
	}

	public static void sendConversion(string url)
	{
	}

	public static void sendLtv(int ltvId)
	{
	}

	public static void addParameter(string name, string value)
	{
	}

	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
	{
	}
}
