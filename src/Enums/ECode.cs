namespace Emotion_Equalizer.Enums
{
    /// <summary>
    /// The server's answer codes, as numbers in its replies.
    /// </summary>
    public enum ECode
    {
        Ok = 0,
        LoginIsNotCorrect = 1,
        PasswordIsNotCorrect = 2
    }
}
