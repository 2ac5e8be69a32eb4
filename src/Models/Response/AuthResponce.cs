/*
 * Holds the sign-in reply, which carries no fields.
 */
namespace Emotion_Equalizer.Models.Response
{
    public sealed class AuthResponce
    {
    }
}
