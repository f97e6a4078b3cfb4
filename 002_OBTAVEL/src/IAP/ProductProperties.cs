/*
 * Describes a purchasable product by name, SKU, type and an ads-related flag. Equality, hashing
 * and all == operators look only at the product name. The enum overloads compare against the
 * enum's ToString, so a product matches an enum member of the same name whatever its SKU or type.
 */
using UnityEngine.Serialization;

namespace OBTAVEL.IAP
{
	//<summary>
	// Unity class ProductDefinition wrapper
	//</summary>
	[System.Serializable]
	public struct ProductProperties
	{
		public const string admob_product_name = "SKU_ADMOB";
		public const string empty_product_name = "Empty";

		/// <summary>
		/// Data previously serialized under the name "product" is read into this int field, leaving
		/// "product" free for the string name; the constructor sets it to -10.
		/// </summary>
		[FormerlySerializedAs("product")]
		[UnityEngine.SerializeField]
		private int productObsolete;
		public string product;
		public string sku;
		public ProductType type;
		public bool ads_related;

		public ProductProperties(string name, string sku, ProductType type, bool ads_related)
		{
			product = name;
			this.sku = sku;
			this.type = type;
			this.productObsolete = -10;
			this.ads_related = ads_related;
		}

		/// <summary>
		/// Return empty ProductProperties
		/// </summary>
		public static ProductProperties empty
		{ 
			get
			{ 
				return new ProductProperties(empty_product_name, string.Empty, ProductType.NonConsumable, false);
			} 
		}

		public override string ToString()
		{
			return product + " - " + sku + " [" + type + "]";
		}

		public override bool Equals(object obj) 
		{
			if(!(obj is ProductProperties))
				return false;
			
			var other = (ProductProperties)obj;
			return product == other.product;
		}

		public override int GetHashCode() 
		{
			// Hashes the name only, which keeps it consistent with Equals.
			return product.GetHashCode();
		}

		#region operators
		public static bool operator ==(ProductProperties prop1, ProductProperties prop2)
		{
			return prop1.product == prop2.product;
		}

		public static bool operator !=(ProductProperties prop1, ProductProperties prop2)
		{
			return prop1.product != prop2.product;
		}

		public static bool operator ==(ProductProperties prop, System.Enum productEnum)
		{
			return prop.product == productEnum.ToString();
		}

		public static bool operator !=(ProductProperties prop, System.Enum productEnum)
		{
			return prop.product != productEnum.ToString();
		}

		public static bool operator ==(System.Enum productEnum, ProductProperties prop)
		{
			return prop.product == productEnum.ToString();
		}

		public static bool operator !=(System.Enum productEnum, ProductProperties prop)
		{
			return prop.product != productEnum.ToString();
		}
		#endregion
    }
}
