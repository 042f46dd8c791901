namespace MDownloader.Extensibility.Modules.FilesTubeSearcher {
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The module's images, read from the embedded MDownloader.Extensibility.Modules.FilesTubeSearcher.Resources.resources.
    /// </summary>
    internal class Resources {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceManager == null) {
                    resourceManager = new ResourceManager("MDownloader.Extensibility.Modules.FilesTubeSearcher.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static Bitmap filestube_16 {
            get {
                return (Bitmap) ResourceManager.GetObject("filestube_16");
            }
        }
    }
}
