/*
 * Exception type that marks a failed FilesTube request; FilesTubeModule.VerifyKey treats it as a
 * rejected key.
 */
using System;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    [Serializable]
    internal sealed class FilesTubeException : ApplicationException
    {
        public FilesTubeException(string message)
            : base(message)
        {
        }
    }
}
