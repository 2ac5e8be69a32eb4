// Stand-in for the remote hosts that the app names (Constants.BASE_URL, Constants.EQUALIZER_API_URL): on
// 127.0.0.1 it serves the audio files under /audio/ and the sign-in and purchase API under /api/v1/, by
// path whatever the host, so the app reaches it through an HTTP proxy setting. Accounts come from
// accounts.json in its data folder; purchases are kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace StandInServer
{
    public static class Server
    {
        // The app's ECode numbers.
        const int LoginIsNotCorrect = 1, PasswordIsNotCorrect = 2;

        public record Credentials(string Login, string Password);
        public record PurchaseRequest(DateTime DateTime, int Purchase, string Login, string Password);
        public record Purchase(int PurchaseType, DateTime EndDatePurchase);

        public static void Main(string[] args) => Build(args, AppContext.BaseDirectory).Run();

        public static WebApplication Build(string[] args, string dataFolder)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var purchases = new Dictionary<string, List<Purchase>>();

            int Check(string login, string password)
            {
                var accounts = JsonSerializer.Deserialize<Credentials[]>(File.ReadAllText(Path.Combine(dataFolder, "accounts.json")),
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                var account = accounts.FirstOrDefault(a => a.Login == login);
                return account == null ? LoginIsNotCorrect : account.Password != password ? PasswordIsNotCorrect : 0;
            }

            IResult Reply(int code, object result) => Results.Json(new { Ok = code == 0, Code = code, Result = code == 0 ? result : null });

            app.MapGet("/audio/{name}", (string name) =>
            {
                string path = Path.Combine(dataFolder, "audio", Path.GetFileName(name));
                return File.Exists(path) ? Results.File(path, "audio/mpeg") : Results.NotFound();
            });
            app.MapPost("/api/v1/User", (Credentials c) => Reply(Check(c.Login, c.Password), new { c.Login }));
            app.MapPost("/api/v1/Purchase", (PurchaseRequest p) =>
            {
                int code = Check(p.Login, p.Password);
                if (code != 0) return Reply(code, null);
                // MonthSubscribe, YearSubscribe, and UnlimitedPurchase, which never ends.
                var end = p.Purchase == 0 ? p.DateTime.AddMonths(1) : p.Purchase == 1 ? p.DateTime.AddYears(1) : DateTime.MaxValue;
                var purchase = new Purchase(p.Purchase, end);
                lock (purchases)
                {
                    if (!purchases.ContainsKey(p.Login)) purchases[p.Login] = new List<Purchase>();
                    purchases[p.Login].Add(purchase);
                }
                return Reply(0, purchase);
            });
            app.MapGet("/api/v1/Purchase", (string login, string password) =>
            {
                int code = Check(login, password);
                lock (purchases)
                    return Reply(code, purchases.TryGetValue(login, out var list) ? list.ToList() : new List<Purchase>());
            });
            return app;
        }
    }
}
