namespace Draridex.Commons.Aspects.WinForms.Asynchronousity {
	/// <summary>
	/// Zero-valued Real is what an unset field holds.
	/// </summary>
	public enum AsynchronousMode {
		Real    = 0,
		Virtual = 1,
		/// <summary>
		/// The worker is a background thread, so it does not keep the process alive.
		/// </summary>
		Background = 2,
		/// <summary>
		/// Progress is shown by the host's own <see cref="IAsynchronous"/> members; the worker runs as in Real.
		/// </summary>
		InjectComponent = 3
	}
}
