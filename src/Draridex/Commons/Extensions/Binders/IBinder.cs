namespace Draridex.Commons.Extensions.Binders
{
	/// <summary>
	/// Ties commands to a UI element; Enable attaches its event handlers, Disable detaches them.
	/// </summary>
	public interface IBinder
	{
		void Enable();

		void Disable();
	}
}
