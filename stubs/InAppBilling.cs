// Stand-in for Plugin.InAppBilling, the app store's billing service, which no registry here serves.
// It answers for a user who has paid nothing: it connects, has no purchase on record and declines
// every purchase. Only a test's own call may put a purchase on record, let a purchase go through,
// cut the connection or make the store fail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBilling
    {
        /// <summary>Purchases on record with the store.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();
        /// <summary>Whether the next purchase goes through; the user declines it otherwise.</summary>
        public bool ApprovesPurchase { get; set; }
        public bool Reachable { get; set; } = true;
        /// <summary>Thrown by every call that talks to the store while set.</summary>
        public Exception Failure { get; set; }

        public Task<bool> ConnectAsync()
        {
            Check();
            return Task.FromResult(Reachable);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            Check();
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            Check();
            if (!ApprovesPurchase)
            {
                return Task.FromResult<InAppBillingPurchase>(null);
            }

            ApprovesPurchase = false;
            var purchase = new InAppBillingPurchase { ProductId = productId, PurchaseToken = Guid.NewGuid().ToString() };
            Purchases.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            Check();
            return Task.FromResult(Purchases.Any(p => p.PurchaseToken == purchaseToken));
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        void Check()
        {
            if (Failure != null)
            {
                throw Failure;
            }
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBilling Current { get; } = new InAppBilling();
    }
}
