// Stand-in for Plugin.InAppBilling and the Play Store behind it: the store connects and answers every
// purchase unpaid, through the activity's result as the store's own screen would. Only a test's own call
// to PayNextPurchase makes the next purchase answer paid.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseError
    {
        BillingUnavailable, AppStoreUnavailable, ServiceUnavailable, UserCancelled, AlreadyOwned, PaymentNotAllowed
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType);
        Task DisconnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        const int PurchaseRequestCode = 1001;
        static TaskCompletionSource<InAppBillingPurchase> _pending;
        static bool _payNext;

        /// <summary>For tests only: the store answers the next purchase paid.</summary>
        public static void PayNextPurchase() => _payNext = true;

        /// <summary>
        /// Always reports a connection for either item type, whereas the real plugin connects to
        /// the Play billing service and can report failure.
        /// </summary>
        public Task<bool> ConnectAsync(ItemType itemType) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>
        /// Ignores the product, item type and payload. The answer comes back synchronously through
        /// the current activity's OnActivityResult, which must hand it to HandleActivityResult, or
        /// the task never completes.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            var pending = _pending = new TaskCompletionSource<InAppBillingPurchase>();
            bool paid = _payNext;
            _payNext = false;
            ((Activity)Xamarin.Forms.Forms.Context).DeliverResult(PurchaseRequestCode, paid ? Result.Ok : Result.Canceled, null);
            return pending.Task;
        }

        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            var pending = _pending;
            if (requestCode != PurchaseRequestCode || pending == null)
                return;
            _pending = null;
            if (resultCode == Result.Ok)
                pending.TrySetResult(new InAppBillingPurchase { Id = Guid.NewGuid().ToString() });
            else
                pending.TrySetException(new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed));
        }
    }
}
