namespace MDownloader.Extensibility.Modules.ReleaseDatabase {
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The module's images, read from the embedded MDownloader.Extensibility.Modules.ReleaseDatabase.Resources.resources.
    /// </summary>
    internal class Resources {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceManager == null) {
                    resourceManager = new ResourceManager("MDownloader.Extensibility.Modules.ReleaseDatabase.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        internal static Bitmap database_32 {
            get {
                return (Bitmap) ResourceManager.GetObject("database_32");
            }
        }
    }
}
