/*
 * Holds either a result or an error status. A new instance has IsSuccess false with both values at
 * their defaults, and SetFailure leaves any earlier Result in place.
 */
namespace Emotion_Equalizer.Models.Response
{
    public sealed class AOResult<TResult, TError>
    {
        public bool IsSuccess { get; private set; }
        public TResult Result { get; private set; }
        public TError Status { get; private set; }

        public void SetSuccess(TResult result)
        {
            IsSuccess = true;
            Result = result;
        }

        public void SetFailure(TError status)
        {
            IsSuccess = false;
            Status = status;
        }
    }
}
