/*
 * Base for store providers. TryInit registers a provider with BillingManagerBase, and the static
 * helpers pass each store result to BillingManagerBase through NextFrameCall.Add rather than
 * calling it directly. Subclasses implement the two preparation calls that BillingManagerBase
 * makes on the registered provider.
 */
using UnityEngine;

namespace OBTAVEL.IAP
{
    public abstract class IAPProviderBase : IIAPProvider
    {
        /// <summary>
        /// Compared by TrySubscribeProvaider: the higher value wins, and a tie goes to the later
        /// registration.
        /// </summary>
        public abstract byte priority { get; }

        protected static bool TryInit(IIAPProvider new_provider)
        {
            return BillingManagerBase.TrySubscribeProvaider(new_provider);
        }

        #region Callbacks
        protected static void PurchaseSucceded(string sku)
        {
            // The lambda captures sku, so BillingManagerBase receives the value passed to this
            // call.
            NextFrameCall.Add(() => BillingManagerBase.PurchaseSucceded(sku));
        }

        protected static void PurchaseCancelled(string sku)
        {
            NextFrameCall.Add(() => BillingManagerBase.PurchaseCancelled(sku));
        }

        protected static void PurchaseFailed()
        {
            NextFrameCall.Add(BillingManagerBase.PurchaseFailed);
        }

        protected static void ResultProductsRestore(bool success)
        {
            NextFrameCall.Add(() => BillingManagerBase.ResultProductsRestore(success));
        }
        #endregion

        #region Debug
        protected static void DebugLog(string s, bool error = false)
        {
            BillingManagerBase.DebugLog(s, error);
        }
        #endregion

        #region IIAPProvider interface
        public abstract void OnPreparationProductsRestore();

        public abstract void OnPreparationPurchase(ProductProperties prop);
        #endregion
    }
}
