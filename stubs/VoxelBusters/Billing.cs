// Stand-in for VoxelBusters Native Plugins billing (VoxelBusters.NativePlugins.Billing,
// BillingProduct, BillingTransaction and their enums): the store knows every product it is asked
// for; a purchase ends FAILED (unpaid) and a restore finds nothing — unless a test has set
// Billing.TestPurchasesPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public delegate void RequestForBillingProductsCompletion(BillingProduct[] products, string error);

    public delegate void BuyProductCompletion(BillingTransaction transaction);

    public delegate void RestorePurchasesCompletion(BillingTransaction[] transactions, string error);

    public enum eBillingTransactionState
    {
        PURCHASED,
        FAILED,
        RESTORED
    }

    public enum eBillingTransactionVerificationState
    {
        NOT_CHECKED,
        SUCCESS,
        FAILED
    }

    public class Billing
    {
        /// Set only by tests; the game and the host never set it. When true, purchases are paid
        /// (they end PURCHASED, verification NOT_CHECKED) and a restore returns the products bought
        /// while it stays set (setting it back forgets them, so one test's purchases don't reach the next).
        public static bool TestPurchasesPaid { get => _paid; set { _paid = value; if (!value) Bought.Clear(); } }
        private static bool _paid;

        private static readonly List<string> Bought = new List<string>();

        public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
        public static event BuyProductCompletion DidFinishProductPurchaseEvent;
        public static event RestorePurchasesCompletion DidFinishRestoringPurchasesEvent;

        /// <summary>
        /// This stub always returns true; the real plugin reports whether billing is available on
        /// the current platform.
        /// </summary>
        public bool IsAvailable() => true;

        public void RequestForBillingProducts(BillingProduct[] products)
        {
            Debug.Log("[Billing] RequestForBillingProducts: " + string.Join(", ", products.Select(p => p.ProductIdentifier)));
            // No store is queried: the requested array comes back as given, carrying only
            // identifiers, with a null error.
            DidFinishRequestForBillingProductsEvent?.Invoke(products, null);
        }

        public bool IsProductPurchased(BillingProduct product) =>
            TestPurchasesPaid && Bought.Contains(product.ProductIdentifier);

        public void BuyProduct(BillingProduct product)
        {
            // No store or payment dialog is involved; unless a test sets TestPurchasesPaid, every
            // purchase fails at once, and the event is raised before this call returns.
            var transaction = TestPurchasesPaid
                ? new BillingTransaction(product.ProductIdentifier, eBillingTransactionState.PURCHASED,
                    eBillingTransactionVerificationState.NOT_CHECKED, null)
                : new BillingTransaction(product.ProductIdentifier, eBillingTransactionState.FAILED,
                    eBillingTransactionVerificationState.NOT_CHECKED, "The purchase was not paid.");
            Debug.Log("[Billing] BuyProduct: " + transaction);
            RaisePurchaseFinished(transaction);
        }

        public void RestorePurchases()
        {
            // Restores come only from this process's recorded purchases, not from a store account.
            var transactions = TestPurchasesPaid
                ? Bought.Select(id => new BillingTransaction(id, eBillingTransactionState.RESTORED,
                    eBillingTransactionVerificationState.SUCCESS, null)).ToArray()
                : Array.Empty<BillingTransaction>();
            Debug.Log("[Billing] RestorePurchases: found " + transactions.Length);
            DidFinishRestoringPurchasesEvent?.Invoke(transactions, null);
        }

        internal static void RaisePurchaseFinished(BillingTransaction transaction)
        {
            if (transaction.TransactionState == eBillingTransactionState.PURCHASED &&
                transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS &&
                !Bought.Contains(transaction.ProductIdentifier))
                Bought.Add(transaction.ProductIdentifier);
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }
    }

    public class BillingProduct
    {
        internal BillingProduct(string productIdentifier)
        {
            ProductIdentifier = productIdentifier;
        }

        public string ProductIdentifier { get; }

        public override string ToString() => "BillingProduct " + ProductIdentifier;
    }

    public class BillingTransaction
    {
        internal BillingTransaction(string productIdentifier, eBillingTransactionState transactionState,
            eBillingTransactionVerificationState verificationState, string error)
        {
            ProductIdentifier = productIdentifier;
            TransactionState = transactionState;
            VerificationState = verificationState;
            Error = error;
        }

        public string ProductIdentifier { get; }
        public eBillingTransactionState TransactionState { get; private set; }
        public eBillingTransactionVerificationState VerificationState { get; private set; }
        public string Error { get; private set; }

        /// The app's own verification result: the transaction is finished with it and reported again.
        public void OnCustomVerificationFinished(eBillingTransactionVerificationState state)
        {
            VerificationState = state;
            if (state == eBillingTransactionVerificationState.FAILED && TransactionState != eBillingTransactionState.FAILED)
            {
                TransactionState = eBillingTransactionState.FAILED;
                Error = "The verification failed.";
            }

            Debug.Log("[Billing] OnCustomVerificationFinished: " + this);
            Billing.RaisePurchaseFinished(this);
        }

        public override string ToString() =>
            "BillingTransaction " + ProductIdentifier + " " + TransactionState + " (verification " + VerificationState +
            (Error != null ? "; error '" + Error + "'" : "") + ")";
    }
}
