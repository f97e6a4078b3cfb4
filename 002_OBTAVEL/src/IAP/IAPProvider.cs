/*
 * A purchase callback type, plus prioritised providers notified before purchases and restores.
 */
namespace OBTAVEL.IAP
{
	public delegate void PurchaseCallback(ProductProperties prop);

	public interface IIAPProvider
	{
		byte priority { get; }

		void OnPreparationPurchase(ProductProperties prop);
		void OnPreparationProductsRestore();
	}
}
