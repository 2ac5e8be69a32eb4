/*
 * Wraps a server reply: a success flag, an ECode and the payload.
 */
using Emotion_Equalizer.Enums;

namespace Emotion_Equalizer.Models.Response
{
    public sealed class ServerResponse<T>
    {
        public bool Ok { get; set; }
        public ECode Code { get; set; }
        public T Result { get; set; }
    }
}
