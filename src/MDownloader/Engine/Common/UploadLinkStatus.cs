namespace MDownloader.Engine.Common {
	/// <summary>
	/// The state of one uploaded file's link. Nothing sets it yet, so every link reads Unknown.
	/// </summary>
	public enum UploadLinkStatus {
		Unknown = 0
	}
}
