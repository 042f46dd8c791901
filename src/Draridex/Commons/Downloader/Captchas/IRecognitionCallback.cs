namespace Draridex.Commons.Downloader.Captchas
{
    /// <summary>
    /// Lets the requestor steer recognition: the allowed character set, image preprocessing, and
    /// acceptance of a result.
    /// </summary>
    public interface IRecognitionCallback
    {
        char[] GetValidCharacters();
        byte[] Sharpen(byte[] data);
        bool Verify(string text, double confidence);
    }
}
