namespace Draridex.Commons.Extensions.Commands
{
	/// <summary>
	/// An action bound to a menu item or button; the context is what the data selector returns.
	/// </summary>
	public interface ICommand
	{
		bool CanExecute(object context);

		void Execute(object context);
	}
}
