namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine.Configuration
{
    /// <summary>
    /// Represents methods used when accessing FilesTube service.
    /// </summary>
    internal enum FilesTubeAuthenticationMethod
    {
        /// <summary>
        /// Do not provide any authentication.
        /// </summary>
        Anonymous = 0,

        /// <summary>
        /// Acquire and use private key.
        /// </summary>
        PrivateKey = 1,

        /// <summary>
        /// Default authentication.
        /// </summary>
        Default = Anonymous
    }
}
