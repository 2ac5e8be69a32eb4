/*
 * Stores values under string keys and loads them back as a requested type.
 */
namespace Emotion_Equalizer.Logic.Services
{
    public interface ILocalStorageService
    {
        void Save(string key, object value);
        T Load<T>(string key);
    }
}
