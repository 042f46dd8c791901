namespace Html.Downloader.Engine.Tasks
{
	/// <summary>
	/// Stage a task has reached.
	/// </summary>
	internal enum TaskPoint
	{
		Waiting,
		Initializing,
		Downloading
	}
}
