namespace Draridex.Commons.Downloader.Exceptions
{
  using System;

  /// <summary>
  /// Base exception for the downloader framework.
  /// </summary>
  [Serializable]
  public abstract class DownloaderException : ApplicationException
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the DownloaderException class.
    /// </summary>
    protected DownloaderException()
    {
    }

    #endregion Constructors
  }
}
