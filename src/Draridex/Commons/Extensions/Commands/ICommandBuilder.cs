namespace Draridex.Commons.Extensions.Commands
{
	/// <summary>
	/// Builds the items of a submenu from the selection when the submenu opens.
	/// </summary>
	public interface ICommandBuilder<TOwner, TElement>
	{
		bool IsAvailable(object context);

		/// <summary>
		/// True when the items are built once, at the first opening, and kept.
		/// </summary>
		bool IsStatic();

		TElement[] Build(object context, TOwner owner);
	}
}
