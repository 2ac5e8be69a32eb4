/*
 * Names the three products; PurchasesFactory maps each one to a store ID.
 */
namespace Emotion_Equalizer.Enums
{
    public enum EPurchases
    {
        MonthSubscribe,
        YearSubscribe,
        UnlimitedPurchase
    }
}
