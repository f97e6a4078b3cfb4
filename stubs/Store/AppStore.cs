// A plain stand-in of the app store behind the game's IAPProviderBase (built into the game by Game.csproj,
// since it derives from a game type). It registers at start as a store plugin does and answers every
// purchase unpaid (failed) and every restore with nothing owned, unless a test sets `paid`.
using OBTAVEL.IAP;
using UnityEngine;

public class AppStore : IAPProviderBase
{
	public static bool paid;

	public override byte priority { get { return 0; } }

	[RuntimeInitializeOnLoadMethod]
	static void Register()
	{
		TryInit(new AppStore());
		BillingManagerBase.OnPreparationPurchase += prop => Debug.Log("Store: buying " + prop.sku);
	}

	public override void OnPreparationPurchase(ProductProperties prop)
	{
		if (paid) PurchaseSucceded(prop.sku);
		else PurchaseFailed();
	}

	public override void OnPreparationProductsRestore()
	{
		foreach (ProductProperties prop in BillingManagerBase.Products_SKU)
		{
			if (paid) PurchaseSucceded(prop.sku);
			else PurchaseCancelled(prop.sku);
		}
		ResultProductsRestore(true);
	}
}
