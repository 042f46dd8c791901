/*
 * Holds one mutable flag that says whether caching is on. An instance made with the public
 * constructor starts disabled.
 */
namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine.Configuration
{
	internal sealed class FilesTubeCacheSettings
	{
		private bool enabled;

		public FilesTubeCacheSettings()
		{
		}

		private FilesTubeCacheSettings(bool enabled)
		{
			this.enabled = enabled;
		}

		public bool IsEnabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}
	}
}
