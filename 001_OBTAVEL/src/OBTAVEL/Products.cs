// The game's product names, as OBTAVELSettings.products_SKU lists them.
namespace OBTAVEL
{
	public static class Products
	{
		public const string SKU_ADMOB = IAP.ProductProperties.admob_product_name;
	}
}
