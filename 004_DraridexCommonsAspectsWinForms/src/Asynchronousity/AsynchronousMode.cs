namespace Draridex.Commons.Aspects.WinForms.Asynchronousity {
	/// <summary>
	/// Zero-valued Real is what an unset field holds.
	/// </summary>
	public enum AsynchronousMode {
		Real    = 0,
		Virtual = 1
	}
}
