/*
 * Static purchase coordinator shared by the IAP providers. The highest-priority provider registers
 * through TrySubscribeProvaider. Game code then calls Purchase or RestoreProducts, which notify
 * local subscribers before handing off to that provider. The provider reports back through
 * PurchaseSucceded, PurchaseCancelled, PurchaseFailed and ResultProductsRestore. Products are
 * looked up in the settings' products_SKU array by product name or by SKU. Purchase state is
 * stored in PlayerPrefs as an int per product name, with 1 meaning bought, and ads-related
 * products toggle ads through AdsInterop.EnableAds.
 */
using System;
using UnityEngine;

namespace OBTAVEL.IAP
{
    public abstract class BillingManagerBase
    {
        /// <summary>
        /// Only one provider is kept; a later registration replaces it unless the current one has a
        /// strictly higher priority.
        /// </summary>
        static IIAPProvider provider;
        /// <summary>
        /// Prefix of the PlayerPrefs key for each product: product "Coins" is stored under
        /// "BillingManager:Product:Coins".
        /// </summary>
        const string product_pref = "BillingManager:Product:";

        static SafeEvent<PurchaseCallback> preparationPurchase;
        static SafeEvent<PurchaseCallback> purchaseSucceded;
        static SafeEvent<Action> purchaseFailure;
        static SafeEvent<PurchaseCallback> purchaseCanceled;
        static SafeEvent<Action> preparationProductsRestore;
        static SafeEvent<Action<bool>> resultProductsRestore;

        /// <summary>
        /// These public events only add or remove handlers on the private SafeEvent fields, so
        /// outside code cannot raise them; the internal methods below do.
        /// </summary>
        public static event PurchaseCallback OnPreparationPurchase
        {
            add { preparationPurchase += value; }
            remove { preparationPurchase -= value; }
        }

        public static event PurchaseCallback OnPurchaseSucceded
        {
            add { purchaseSucceded += value; }
            remove { purchaseSucceded -= value; }
        }

        public static event Action OnPurchaseFailure
        {
            add { purchaseFailure += value; }
            remove { purchaseFailure -= value; }
        }

        public static event PurchaseCallback OnPurchaseCanceled
        {
            add { purchaseCanceled += value; }
            remove { purchaseCanceled -= value; }
        }

        public static event Action OnPreparationProductsRestore
        {
            add { preparationProductsRestore += value; }
            remove { preparationProductsRestore -= value; }
        }

        public static event Action<bool> OnResultProductsRestore
        {
            add { resultProductsRestore += value; }
            remove { resultProductsRestore -= value; }
        }

        /// <summary>
        /// Kept for older callers; subscriptions go straight to AdsInterop.OnAdsEnabled.
        /// </summary>
        [Obsolete("Use ManagerGoogle.OnAdsEnabled instead.")]
        public static event Action<bool> OnAdsEnabled
        {
            add { ADS.AdsInterop.OnAdsEnabled += value; }
            remove { ADS.AdsInterop.OnAdsEnabled -= value; }
        }

        [Obsolete("Use ManagerGoogle.OnAdsEnabled instead.")]
        public static event Action<bool> OnToggleADS
        {
            add { ADS.AdsInterop.OnAdsEnabled += value; }
            remove { ADS.AdsInterop.OnAdsEnabled -= value; }
        }

        public static ProductProperties[] Products_SKU
        { get { return OBTAVELSettings.settings.products_SKU; } }

        /// <summary>
        /// The true flag on Obsolete makes any use of this member a compile error.
        /// </summary>
        [Obsolete("Check this param in ProductProperties instead.", true)]
        public static string[] ads_related_products
        { get { return null; } }

        #region Products Helpers
        /// <summary>
        /// Linear search by product name in which the first match wins. A miss logs an error and
        /// returns ProductProperties.empty instead of null.
        /// </summary>
        public static ProductProperties GetPropertyByName(string product_name)
        {

            foreach (var prop in Products_SKU)
            {
                if (prop.product == product_name)
                    return prop;
            }

            DebugLog("Purchase " + product_name + " failed - no identifier found", true);
            return ProductProperties.empty;
        }

        [Obsolete("Renamed to GetPropertyBySku().")]
        public static ProductProperties GetProperty(string sku_alias)
        {
            return GetPropertyBySku(sku_alias);
        }

        /// <summary>
        /// Same lookup keyed on sku, with the same error log and ProductProperties.empty on a miss.
        /// </summary>
        public static ProductProperties GetPropertyBySku(string sku_alias)
        {
            foreach (var prop in Products_SKU)
            {
                if (prop.sku.Equals(sku_alias))
                    return prop;
            }

            DebugLog("Purchase " + sku_alias + " failed - no identifier found", true);
            return ProductProperties.empty;
        }

        /// <summary>
        /// For an unknown SKU this logs the error and returns the type of ProductProperties.empty.
        /// </summary>
        public static ProductType GetProductType(string sku_alias)
        {
            return GetPropertyBySku(sku_alias).type;
        }
        #endregion

        #region Purchases
        /// <summary>
        /// Local OnPreparationPurchase subscribers are invoked before the provider starts the
        /// purchase. An empty or "Empty" product, a missing provider or no preparation subscriber
        /// all end in PurchaseFailed, which raises OnPurchaseFailure at once.
        /// </summary>
        public static void Purchase(string product_name)
        {
            DebugLog("Trying to purchase " + product_name);

            ProductProperties prop = GetPropertyByName(product_name);
            if (!String.IsNullOrEmpty(prop.product) && prop.product != "Empty")
            {
                if (preparationPurchase == null || provider == null)
                {
                    DebugLog(product_name + " purchase failed because there are no purchasing providers.", true);
                    PurchaseFailed();
                    return;
                }

                DebugLog("Purchase " + prop);

                preparationPurchase.Invoke(prop);
                provider.OnPreparationPurchase(prop);
            }
            else
            {
                DebugLog("Attempt to buy an empty product.", true);
                PurchaseFailed();
            }
        }

        /// <summary>
        /// Provide restore preparation callback! Restore purchase availility follows via RestoreStatusCallback registered in the respected provider class.
        /// </summary>
        public static void RestoreProducts()
        {
            // Without a provider nothing happens, and no restore result is ever raised.
            if (provider == null) return;

            if (preparationProductsRestore != null)
                preparationProductsRestore.Invoke();

            provider.OnPreparationProductsRestore();
        }

        /// <summary>
        /// Reads only the local PlayerPrefs flag; any value other than 1, including a missing key,
        /// counts as not purchased.
        /// </summary>
        public static bool IsProductPurchased(string product_name)
        {
            string pref = GetProductPref(product_name);

            bool purchased = PlayerPrefs.GetInt(pref, 0) == 1;

            DebugLog("IsProductPurchased: " + pref + " - " + purchased);

            return purchased;
        }

        /// <summary>
        /// An unknown SKU resolves to ProductProperties.empty, so the answer comes from whatever
        /// flag is stored under that empty product's name.
        /// </summary>
        public static bool IsSKUPurchased(string sku)
        {
            return IsProductPurchased(GetPropertyBySku(sku).product);
        }
        #endregion

        /// <summary>
        /// The priority comparison is strict, so an equal-priority provider replaces the current
        /// one. For example, current 3 and new 3 means replaced, while current 3 and new 2 means
        /// skipped and false returned. A null provider is rejected.
        /// </summary>
        protected internal static bool TrySubscribeProvaider(IIAPProvider new_provider)
        {
            if (new_provider == null)
                return false;

            if (provider != null)
            {
                if (provider.priority > new_provider.priority)
                {
                    if (OBTAVELSettings.settings.billing_manager_debug)
                        DebugLog("TrySubscribeProvaider: Skip " + new_provider.GetType().Name + " priority " + new_provider.priority);
                    return false;
                }

                if (OBTAVELSettings.settings.billing_manager_debug)
                    DebugLog("TrySubscribeProvaider: Remove " + provider.GetType().Name + " priority " + provider.priority);
            }

            if (OBTAVELSettings.settings.billing_manager_debug)
                DebugLog("TrySubscribeProvaider: New " + new_provider.GetType().Name + " priority " + new_provider.priority);
            provider = new_provider;
            return true;
        }

        /// <summary>
        /// A lookup that yields the product name "Empty" stops here before any state change.
        /// Otherwise the flag is saved first, ads are turned off for ads-related products, and only
        /// then are OnPurchaseSucceded subscribers notified.
        /// </summary>
        protected internal static void PurchaseSucceded(string sku)
        {
            DebugLog("purchaseSuccededEvent: '" + sku + "'");
            ProductProperties prop = GetPropertyBySku(sku);

            if (prop.product == "Empty") return;

            SavePurchaseState(prop.product, true);

            if (prop.ads_related) ADS.AdsInterop.EnableAds(false);

            if (purchaseSucceded != null)
                purchaseSucceded.Invoke(prop);
        }

        /// <summary>
        /// Acts only on products currently recorded as bought; any other cancellation is only
        /// logged. The flag is cleared, and ads come back only when no other ads-related product is
        /// still owned.
        /// </summary>
        protected internal static void PurchaseCancelled(string sku)
        {
            ProductProperties prop = GetPropertyBySku(sku);

            if (prop.product == "Empty") return;

            string product_name = prop.product;

            DebugLog("purchaseCanceledEvent: '" + product_name + "'");

            if (IsProductPurchased(product_name))
            {
                DebugLog("purchaseCancellation: '" + product_name + "' was purchased");
                SavePurchaseState(product_name, false);

                if (prop.ads_related && ShouldCancelAdmob(product_name)) ADS.AdsInterop.EnableAds(true);

                if (purchaseCanceled != null)
                    purchaseCanceled.Invoke(prop);
            }
        }

        protected internal static void PurchaseFailed()
        {
            if (purchaseFailure != null)
                purchaseFailure.Invoke();
        }

        #region Internal
        /// <summary>
        /// PlayerPrefs.Save runs on every change, so the flag is written immediately rather than
        /// when the application quits.
        /// </summary>
        internal static void SavePurchaseState(string product_name, bool purchased)
        {
            DebugLog("SavePurchaseState: " + product_name + " - " + purchased);

            PlayerPrefs.SetInt(GetProductPref(product_name), purchased ? 1 : 0);
            PlayerPrefs.Save();
        }

        static string GetProductPref(string product_name)
        {
            return product_pref + product_name;
        }

        /// <summary>
        /// Logs the outcome and passes the success flag to OnResultProductsRestore subscribers.
        /// </summary>
        protected internal static void ResultProductsRestore(bool success)
        {
            string log = "RestorePurchases continuing: " + success + ". If no further messages, no purchases available to restore.";
            DebugLog(log);

            if (resultProductsRestore != null)
                resultProductsRestore.Invoke(success);
        }

        /// <summary>
        /// Returns false as soon as any other ads-related product is recorded as bought. For
        /// example, with ads-related products A and B both owned, cancelling A finds B owned and
        /// returns false, so ads stay off.
        /// </summary>
        static public bool ShouldCancelAdmob(string product_name)
        {
            foreach (var prop in OBTAVELSettings.settings.products_SKU)
                if (prop.ads_related && prop.product != product_name && IsProductPurchased(prop.product)) return false;

            return true;
        }
        #endregion

        #region Debug
        /// <summary>
        /// Errors are always logged through Debug.LogError; other messages are logged only when
        /// billing_manager_debug is on in settings.
        /// </summary>
        internal static protected void DebugLog(string s, bool error = false)
        {
            string log = "BillingManager: " + s;
            if (error == true)
                Debug.LogError(log);
            else
            {
                if (OBTAVELSettings.settings.billing_manager_debug)
                    Debug.Log(log);
            }
        }
        #endregion
    }
}
