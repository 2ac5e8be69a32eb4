/*
 * Turns a product choice into the store ID and item type for billing. Month and year map to
 * subscriptions, and everything else maps to the one-time unlimited purchase.
 */
using Emotion_Equalizer.Enums;
using Emotion_Equalizer.Models;
using Plugin.InAppBilling.Abstractions;

namespace Emotion_Equalizer.Adapters
{
    public static class PurchasesFactory
    {
        public static PurchaseModel CreatePurchase(EPurchases purchase)
        {
            switch (purchase)
            {
                case EPurchases.MonthSubscribe:
                    return new PurchaseModel { Id = Constants.PurchasesIDs.MONTH_SUBSCRIBE, Type = ItemType.Subscription };
                case EPurchases.YearSubscribe:
                    return new PurchaseModel { Id = Constants.PurchasesIDs.YEAR_SUBSCRIBE, Type = ItemType.Subscription };
                // This branch takes UnlimitedPurchase and also any undefined enum value, such as
                // (EPurchases)7.
                default:
                    return new PurchaseModel { Id = Constants.PurchasesIDs.UNLIMITED_PURCHASE, Type = ItemType.InAppPurchase };
            }
        }
    }
}
