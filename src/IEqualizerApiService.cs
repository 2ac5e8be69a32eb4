/*
 * Declares the server calls for signing in, noting a payment with its UTC time, and fetching past
 * purchases. Each call wraps its reply in an AOResult whose status is a nullable EApiError.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Emotion_Equalizer.Enums;
using Emotion_Equalizer.Models.Response;

namespace Emotion_Equalizer
{
    public interface IEqualizerApiService
    {
        Task<AOResult<AuthResponce, EApiError?>> AuthAsync(string login, string password);
        Task<AOResult<RestorePurchasesResponceItem, EApiError?>> NotePaymentAsync(EPurchases purchase, DateTime utcNow);
        Task<AOResult<List<RestorePurchasesResponceItem>, EApiError?>> RestorePurchasesAsync();
    }
}
