/*
 * One purchase record from the server: which product it is and when it ends.
 */
using System;
using Emotion_Equalizer.Enums;

namespace Emotion_Equalizer.Models.Response
{
    public sealed class RestorePurchasesResponceItem
    {
        public EPurchases PurchaseType { get; set; }
        public DateTime EndDatePurchase { get; set; }
    }
}
