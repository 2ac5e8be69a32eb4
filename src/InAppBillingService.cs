/*
 * Buys products through the in-app billing plugin and records each store purchase with the app's
 * API. The API's reply is cached in local storage under the purchase name, and access checks read
 * only that cache. Restoring fetches the records from the API and overwrites the cache entry for
 * each purchase type. A seven-day free period is counted from a DateTime stored under "date".
 */
using Emotion_Equalizer.Enums;
using Emotion_Equalizer.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Emotion_Equalizer.Models.Response;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using EPurchases = Emotion_Equalizer.Enums.EPurchases;

namespace Emotion_Equalizer
{
    public sealed class InAppBillingService : IInAppBillingService
    {
        private readonly Dictionary<ItemType, IEnumerable<InAppBillingPurchase>> _purchacesDictionary = new Dictionary<ItemType, IEnumerable<InAppBillingPurchase>>()
        {
        };

        /// <summary>
        /// Returns null on success, and also when the store returns no item or the API call fails.
        /// Only a failed store connection or a billing exception yields an error value.
        /// </summary>
        public async Task<PurchaseError?> MakePurchaseAsync(EPurchases purchase)
        {
            PurchaseModel itemPurchase = Adapters.PurchasesFactory.CreatePurchase(purchase);
            try
            {
                bool connected = await CrossInAppBilling.Current.ConnectAsync(ItemType.InAppPurchase);
                if (!connected)
                {
                    return PurchaseError.AppStoreUnavailable;
                }

                InAppBillingPurchase purchasedItem = await CrossInAppBilling.Current.PurchaseAsync(itemPurchase.Id, itemPurchase.Type, "apppayload");

                if (purchasedItem != null)
                {
                    // The cached record is the server's reply, not the store item, so the access
                    // end date comes from the API.
                    AOResult<RestorePurchasesResponceItem, EApiError?> resultAOResult = await App.EqualizerApiService.NotePaymentAsync(purchase, DateTime.UtcNow);

                    if (resultAOResult.IsSuccess)
                    {
                        App.LocalStorageService.Save(purchase.ToString(), resultAOResult.Result);
                    }
                }
            }
            catch (InAppBillingPurchaseException e)
            {
                return e.PurchaseError;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed connect.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            return default(PurchaseError?);
        }

        public bool HasAnyProductBeenPurchasedOrFreePeriod()
        {
            return IsFreePeriod() || 
            IsBuyedPurchasesLocal(Enums.EPurchases.UnlimitedPurchase) ||
            IsBuyedPurchasesLocal(Enums.EPurchases.MonthSubscribe) ||
            IsBuyedPurchasesLocal(Enums.EPurchases.YearSubscribe);
        }

        public bool IsBuyedPurchasesLocal(EPurchases purchase)
        {
            RestorePurchasesResponceItem responseItem = App.LocalStorageService.Load<RestorePurchasesResponceItem>(purchase.ToString());
            if(responseItem == null)
            {
                return false;
            }
            // A purchase counts only while its cached end date is still in the future, so a record
            // lapses without any further call.
            return responseItem.EndDatePurchase > DateTime.UtcNow;
        }

        public async Task<EApiError?> RestorePurchasesAsync()
        {
            AOResult<List<RestorePurchasesResponceItem>, EApiError?> resultAOResult = await App.EqualizerApiService.RestorePurchasesAsync();
            if (!resultAOResult.IsSuccess)
            {
                return resultAOResult.Status;
            }
            foreach (RestorePurchasesResponceItem responseItem in resultAOResult.Result)
            {
                // The entry is keyed by the name of PurchaseType. IsBuyedPurchasesLocal finds it
                // only when that name matches the EPurchases name it looks up.
                App.LocalStorageService.Save(responseItem.PurchaseType.ToString(), responseItem);
            }
            return default(EApiError?);
        }

        private bool IsFreePeriod()
        {
            DateTime startTime = App.LocalStorageService.Load<DateTime>("date");
            // An unset start date is treated as being inside the free period.
            if(startTime == default(DateTime))
            {
                return true;
            }
            // For example, a start six days ago is free and one eight days ago is not. Exactly
            // seven days still counts as free.
            return (DateTime.UtcNow - startTime) <= TimeSpan.FromDays(7);
        }
    }
}
