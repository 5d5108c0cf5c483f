/*
 * Drives the native billing plugin for purchases and restores, reporting each outcome through one
 * stored completion handler and announcing each applied product id through OnApplyPurchase.
 * Product details load lazily: the first restore or purchase requests them, and
 * OnDidFinishProductsRequest resumes the pending purchase when _processingSku is set, or a restore
 * otherwise. Enabling the component on the kept Context starts a restore with no handler, so owned
 * products are applied at startup. A transaction that has not been checked is marked verified
 * locally, while one that is already checked and purchased is applied and reported.
 */
using System;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Debug = UnityEngine.Debug;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class PremPurchaseHelper : MonoBehaviour
    {
        /// <summary>
        /// Null until the first successful product request; whether it is null decides if an
        /// operation must load products first.
        /// </summary>
        private BillingProduct[] _loadedProducts;
        /// <summary>
        /// Only one handler is held, so a new restore or purchase replaces the handler of one still
        /// running.
        /// </summary>
        private OperationCompletedHandler _operationCompletedHandler;
        /// <summary>
        /// Sku waiting for products to load before its purchase can start.
        /// </summary>
        private string _processingSku;

        public event ApplyPurchaseHandler OnApplyPurchase;

        private void Awake()
        {
            Debug.Log("[PremPurchaseHelper] Awake: ");
        }

        private void OnEnable()
        {
            // Skipped on a duplicate Context so the billing events are not subscribed twice.
            if (GetComponent<Context>().Redundant) return;

            Debug.Log("[PremPurchaseHelper] OnEnable: ");

            // Listen to events.
            Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;

            // With a null handler, results of this startup restore are not reported to anyone.
            RestoreCompletedTransactions(null);
        }

        private void OnDisable()
        {
            if (GetComponent<Context>().Redundant) return;

            Debug.Log("[PremPurchaseHelper] OnDisable: ");

            // Remove listeners.
            Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
        }

        private void LoadProducts()
        {
            if (NPBinding.Billing.IsAvailable())
            {
                Debug.Log("[PremPurchaseHelper] LoadProducts: c=" + NPSettings.Billing.Products.Length);
                NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
            }
        }

        public void RestoreCompletedTransactions(OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PremPurchaseHelper] RestoreCompletedTransactions: ");

            if (!NPBinding.Billing.IsAvailable())
            {
                // The handler may be null here; failure is reported as a message string.
                completeHandler?.Invoke("Billing is not available.");
                return;
            }

            _operationCompletedHandler = completeHandler;

            if (_loadedProducts == null)
            {
                // The restore continues from OnDidFinishProductsRequest once the products arrive.
                LoadProducts();
                return;
            }

            NPBinding.Billing.RestorePurchases();
        }

        public void MakePurchase(string sku, OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PremPurchaseHelper] MakePurchase: " + sku);

            // Check if billing is available.
            if (!NPBinding.Billing.IsAvailable())
            {
                // The handler is invoked directly here, so callers must pass a non-null one.
                completeHandler("Billing is not available.");
                return;
            }

            _operationCompletedHandler = completeHandler;

            if (_loadedProducts == null)
            {
                // Remembered so that OnDidFinishProductsRequest can restart this purchase after
                // loading.
                _processingSku = sku;
                LoadProducts();
                return;
            }

            var product = _loadedProducts.FirstOrDefault(tmpProduct => sku.Equals(tmpProduct.ProductIdentifier));
            // An sku missing from the loaded products throws instead of being reported through the
            // handler.
            if (product == null) throw new SystemException("No BillingProduct found for Purchase '" + sku + "'.");

            Debug.Log("[PremPurchaseHelper] MakePurchase: " + product);

            // Buy selected product.
            if (!NPBinding.Billing.IsProductPurchased(product))
                NPBinding.Billing.BuyProduct(product);
            else
                completeHandler("Already purchased.");
        }

        private void OnDidFinishProductsRequest(BillingProduct[] regProducts, string error)
        {
            Debug.Log("[PremPurchaseHelper] OnDidFinishProductsRequest: success=" + (error == null) +
                      "; error='" + error + "'; count=" + (regProducts != null ? regProducts.Length : 0));

            if (error != null || regProducts == null)
            {
                // On failure the pending sku is dropped, so a later product load will not start a
                // stale purchase.
                _processingSku = null;
                _operationCompletedHandler?.Invoke(error);
                return;
            }

            foreach (var product in regProducts)
                Debug.Log("[PremPurchaseHelper] OnDidFinishProductsRequest product: " + product);

            _loadedProducts = regProducts;

            // Tracing MakePurchase("x", h) with no products: "x" is stored and products are
            // requested; here products are now set, so MakePurchase("x", h) runs again, finds the
            // product and buys it, and then the sku is cleared.
            if (_processingSku == null)
                RestoreCompletedTransactions(_operationCompletedHandler);
            else
            {
                MakePurchase(_processingSku, _operationCompletedHandler);
                _processingSku = null;
            }
        }


        private void OnDidFinishTransaction(BillingTransaction transaction)
        {
            Debug.Log("[PremPurchaseHelper] OnDidFinishTransaction: " + transaction);
            if (transaction != null)
            {
                // A transaction not yet checked is marked successful locally; one already checked
                // and purchased is applied and reported.
                if (transaction.VerificationState ==
                    eBillingTransactionVerificationState.NOT_CHECKED)
                    transaction.OnCustomVerificationFinished(eBillingTransactionVerificationState.SUCCESS);
                else if (transaction.TransactionState ==
                         eBillingTransactionState.PURCHASED)
                {
                    ApplyPurchase(transaction);
                    // The transaction's error is passed on as the outcome of the purchase.
                    _operationCompletedHandler?.Invoke(transaction.Error);
                }
            }
        }

        private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error)
        {
            Debug.Log("[PremPurchaseHelper] OnDidFinishRestoringPurchases: count = " + transactions.Length + "; sucess = " +
                      (error == null) + "; " + error);
            if (error == null)
            {
                // A restore can list several transactions for one product; with [a, a, b] the
                // purchase is applied once for a and once for b.
                var processedSkus = new System.Collections.Generic.List<string>();
                foreach (var transaction in transactions)
                    if (!processedSkus.Contains(transaction.ProductIdentifier))
                    {
                        Debug.Log("[PremPurchaseHelper] OnDidFinishRestoringPurchases transaction: " + transaction);
                        ApplyPurchase(transaction);
                        processedSkus.Add(transaction.ProductIdentifier);
                    }
            }

            // The handler is called with the error on both success and failure.
            _operationCompletedHandler?.Invoke(error);
        }

        private void ApplyPurchase(BillingTransaction transaction)
        {
            Debug.Log("[PremPurchaseHelper] ApplyPurchase: " + transaction);
            // Raises the event that Context routes into its OnApplyPurchase hook.
            OnApplyPurchase(transaction.ProductIdentifier);
        }

        /// <summary>
        /// A null error means success; otherwise the string describes the failure.
        /// </summary>
        public delegate void OperationCompletedHandler(string error);

        public delegate void ApplyPurchaseHandler(string sku);
    }
}
