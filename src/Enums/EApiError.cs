/*
 * Lists the ways an API call can fail, carried as AOResult status.
 */
namespace Emotion_Equalizer.Enums
{
    public enum EApiError
    {
        LoginInvalid,
        PasswordInvalid,
        NoInternent,
        ServerBroken
    }
}
