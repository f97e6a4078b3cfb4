/*
 * Serializable kinds of purchasable product: consumable, non-consumable or subscription.
 */
using System;

namespace OBTAVEL.IAP
{
	[Serializable]
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
