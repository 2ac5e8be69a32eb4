/*
 * Pairs a store product ID with its item type for billing calls.
 */
using Plugin.InAppBilling.Abstractions;

namespace Emotion_Equalizer.Models
{
    public sealed class PurchaseModel
    {
        public string Id { get; set; }
        public ItemType Type { get; set; }
    }
}
