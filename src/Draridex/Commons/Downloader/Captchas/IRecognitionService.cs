using System;

namespace Draridex.Commons.Downloader.Captchas
{
    /// <summary>
    /// Flags, so All selects both quick and slow recognizers.
    /// </summary>
    [Flags]
    public enum RecognizerType
    { 
        None  = 0x0,
        Quick = 0x1,
        Slow  = 0x2,
        All   = Quick | Slow
    }

    /// <summary>
    /// A single captcha recognition engine registered with the service.
    /// </summary>
    public interface IRecognizer : IRecognizerInfo
    {
        RecognitionResult Recognize(byte[] captcha, string requestor, IRecognitionCallback callback);
    }

    public interface IRecognizerInfo
    {
        Guid Id { get; }
        string Name { get; }
        RecognizerType Type { get; }
    }

    /// <summary>
    /// Manages the recognizer set; disabled recognizers stay registered but can be re-enabled.
    /// </summary>
    public interface IRecognitionService : IRecognitionPerformer
    {
        void AddRecognizer(IRecognizer recognizer);
        void RemoveRecognizer(IRecognizerInfo recognizer);
        void Enable(IRecognizerInfo recognizer);
        void Disable(IRecognizerInfo recognizer);
    }
}
