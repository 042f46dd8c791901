namespace Draridex.Commons.Downloader.Captchas
{
    public interface IRecognitionPerformer
    {
        /// <summary>
        /// The type may combine flags to select which recognizers take part.
        /// </summary>
        RecognitionResult Recognize(RecognizerType type, byte[] captcha, string requestor, IRecognitionCallback callback);
    }
}
