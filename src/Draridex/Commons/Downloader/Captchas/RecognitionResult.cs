namespace Draridex.Commons.Downloader.Captchas
{
    /// <summary>
    /// The outcome of a recognition; no caller reads it yet.
    /// </summary>
    public sealed class RecognitionResult
    {
    }
}
