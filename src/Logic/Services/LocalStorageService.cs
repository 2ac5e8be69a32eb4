using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Emotion_Equalizer.Logic.Services
{
    /// <summary>
    /// Keeps each value as JSON under its key; a missing key loads as the type's default.
    /// </summary>
    public sealed class LocalStorageService : ILocalStorageService
    {
        private readonly ISettings _settings;

        public LocalStorageService(ISettings settings)
        {
            _settings = settings;
        }

        public void Save(string key, object value)
        {
            _settings.AddOrUpdateValue(key, JsonConvert.SerializeObject(value));
        }

        public T Load<T>(string key)
        {
            string json = _settings.GetValueOrDefault(key, null);
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
