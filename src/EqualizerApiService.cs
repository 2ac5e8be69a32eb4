/*
 * Wraps the Equalizer REST API for sign-in and purchase records, and returns each outcome as an
 * AOResult that carries either the data or an EApiError. AuthAsync stores the login and password
 * locally only when sign-in succeeds. NotePaymentAsync and RestorePurchasesAsync read those
 * credentials back and send them with every request, so they throw unless credentials were saved
 * first. Every call goes through MakeApiCallAsync, which builds a new RestClient for each request
 * and turns the HTTP status and the server's ok/code envelope into a success or a specific error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Emotion_Equalizer.Enums;
using Emotion_Equalizer.Models.Response;
using Newtonsoft.Json;
using RestSharp;

namespace Emotion_Equalizer
{
    public sealed class EqualizerApiService : IEqualizerApiService
    {
        public async Task<AOResult<AuthResponce, EApiError?>> AuthAsync(string login, string password)
        {
            // The anonymous object is serialized as a JSON body with the keys login and password.
            var authResult = await MakeApiCallAsync<AuthResponce>("User", Method.POST, new { login = login, password = password });

            if (authResult.IsSuccess)
            {
                // Credentials are stored only after a successful call, so a failed attempt keeps
                // any previously saved pair.
                App.LocalStorageService.Save("login", login);
                App.LocalStorageService.Save("password", password);
            }

            return authResult;
        }

        public Task<AOResult<RestorePurchasesResponceItem, EApiError?>> NotePaymentAsync(EPurchases purchase, DateTime utcNow)
        {
            // Throws InvalidOperationException before any network call when no credentials are
            // stored.
            ValidateAuth();

            return MakeApiCallAsync<RestorePurchasesResponceItem>("Purchase", Method.POST, new
            {
                dateTime = DateTime.UtcNow,
                purchase = purchase,
                login = App.LocalStorageService.Load<string>("login"),
                password = App.LocalStorageService.Load<string>("password")
            });
        }

        public Task<AOResult<List<RestorePurchasesResponceItem>, EApiError?>> RestorePurchasesAsync()
        {
            ValidateAuth();

            // Credentials travel in the query string, so they are escaped; for example, a password
            // of a&b becomes a%26b and cannot split the query.
            return MakeApiCallAsync<List<RestorePurchasesResponceItem>>($"Purchase?login={Uri.EscapeDataString(App.LocalStorageService.Load<string>("login"))}&password={Uri.EscapeDataString(App.LocalStorageService.Load<string>("password"))}", Method.GET);
        }

        #region Helper Methods

        private void ValidateAuth()
        {
            if (App.LocalStorageService.Load<string>("login") == null)
                throw new InvalidOperationException("login is not set");

            if (App.LocalStorageService.Load<string>("password") == null)
                throw new InvalidOperationException("password is not set");
        }

        private async Task<AOResult<TResult, EApiError?>> MakeApiCallAsync<TResult>(string apiMethod, Method methodType, object body = null)
        {
            var client = new RestClient(Constants.EQUALIZER_API_URL);
            var request = new RestRequest(apiMethod, methodType);

            request.AddHeader("User-Agent", "Mobile");
            request.AddHeader("Accept", "application/json");

            if (body != null)
                request.AddJsonBody(body);

            var response = await client.ExecuteTaskAsync<ServerResponse<TResult>>(request);

            var result = new AOResult<TResult, EApiError?>();

            // Integer division gives the status class: 404/100 is 4 and 503/100 is 5, while a
            // status of 0 gives 0 and is reported as no connection. The 1xx, 2xx and 3xx statuses
            // fall to the default branch.
            switch ((int)response.StatusCode / 100)
            {
                case 4:
                case 5:
                    result.SetFailure(EApiError.ServerBroken);
                    return result;

                case 0:
                    result.SetFailure(EApiError.NoInternent);
                    return result;

                default:
                    var data = response.Data;

                    // A missing deserialized envelope counts as a server failure rather than an
                    // empty success.
                    if (data == null)
                    {
                        result.SetFailure(EApiError.ServerBroken);
                        return result;
                    }

                    if (!data.Ok)
                    {
                        // Only the two credential codes map to their own errors; any other server
                        // code becomes ServerBroken.
                        switch (data.Code)
                        {
                            case ECode.LoginIsNotCorrect:
                                result.SetFailure(EApiError.LoginInvalid);
                                break;
                            case ECode.PasswordIsNotCorrect:
                                result.SetFailure(EApiError.PasswordInvalid);
                                break;
                            default:
                                result.SetFailure(EApiError.ServerBroken);
                                break;
                        }

                        return result;
                    }

                    // Unwraps the payload from the server envelope on success.
                    result.SetSuccess(response.Data.Result);
                    return result;
            }
        }

        #endregion
    }
}
