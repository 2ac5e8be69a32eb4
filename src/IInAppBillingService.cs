/*
 * Declares the billing calls: buying a product, checking purchases or the free period, and
 * restoring purchases. LoginPage uses the check to choose its next page.
 */
using System.Threading.Tasks;
using Emotion_Equalizer.Enums;
using Plugin.InAppBilling.Abstractions;

namespace Emotion_Equalizer
{
    public interface IInAppBillingService
    {
        Task<PurchaseError?> MakePurchaseAsync(EPurchases purchase);
        bool HasAnyProductBeenPurchasedOrFreePeriod();
        bool IsBuyedPurchasesLocal(EPurchases purchase);
        Task<EApiError?> RestorePurchasesAsync();
    }
}
